// Part of the plain stand-in for Unity's engine (UnityEngine), written for this project from the
// documented behaviour; it is not Unity's code. PlayerPrefs written through to a text file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>Values by key, written through to a text file (one "type TAB key TAB value" a line, escaped),
    /// so they last from one run to the next.</summary>
    public static class PlayerPrefs
    {
        static string _path = "PlayerPrefs.txt";
        static Dictionary<string, object> data;

        /// <summary>Host-set file (default PlayerPrefs.txt in the working folder); setting it reloads from that file.</summary>
        public static string path { get { return _path; } set { _path = value; Reload(); } }

        static Dictionary<string, object> Data { get { if (data == null) Reload(); return data; } }

        internal static void Reload()
        {
            data = new Dictionary<string, object>();
            try
            {
                if (!File.Exists(_path)) return;
                foreach (string line in File.ReadAllLines(_path, Encoding.UTF8))
                {
                    string[] f = line.Split('\t');
                    if (f.Length != 3) continue;
                    string key = Unescape(f[1]), v = Unescape(f[2]);
                    if (f[0] == "i") { int i; if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) data[key] = i; }
                    else if (f[0] == "f") { float x; if (float.TryParse(v, NumberStyles.Float, CultureInfo.InvariantCulture, out x)) data[key] = x; }
                    else if (f[0] == "s") data[key] = v;
                }
            }
            catch (Exception e) { Engine.Report("PlayerPrefs: cannot read " + _path + ": " + e.Message); }
        }
        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, object> kv in Data)
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture)
                         : kv.Value is int ? ((int)kv.Value).ToString(CultureInfo.InvariantCulture) : (string)kv.Value;
                sb.Append(type).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            try { File.WriteAllText(_path, sb.ToString(), new UTF8Encoding(false)); }
            catch (Exception e) { Engine.Report("PlayerPrefs: cannot write " + _path + ": " + e.Message); }
        }
        static string Escape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t");
        }
        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n == 'n' ? '\n' : n == 'r' ? '\r' : n == 't' ? '\t' : n);
            }
            return sb.ToString();
        }
        /// <summary>
        /// Each set rewrites the whole file at once, whereas Unity keeps changes in memory and
        /// writes them to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = value; Save(); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return Data.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static void SetInt(string key, int value) { Set(key, value); }
        public static float GetFloat(string key) { object v; return Data.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
        public static void SetFloat(string key, float value) { Set(key, value); }
        public static string GetString(string key) { object v; return Data.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        /// <summary>
        /// A removed key likewise rewrites the file at once, unlike Unity, which holds the deletion
        /// until it saves.
        /// </summary>
        public static void DeleteKey(string key) { if (Data.Remove(key)) Save(); }
    }
}
