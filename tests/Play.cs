using System.Linq;
using UnityEngine;
using zalreren;

namespace Tests
{
    /// <summary>Leaves the example's endless kinds (static inspector data) as it found them for the next test.</summary>
    public abstract class Played : System.IDisposable
    {
        /// <summary>
        /// EndlessGimmicks is static, so a test leaving kinds set would restrict every later
        /// endless run.
        /// </summary>
        public void Dispose() { Scenes.EndlessGimmicks = null; }
    }

    // Plays the game as the player does: the example's own scenes and actions, one command line at a time.
    static class Play
    {
        // A fresh run of the app (prefs in a temp file), endless drawing only the given kinds (null = all six).
        public static string Start(params eGimmick[] kinds)
        {
            // No kinds gives null, which lets endless draw all six.
            Scenes.EndlessGimmicks = kinds.Length == 0 ? null : kinds;
            string prefs = Fresh.World();
            Host.Start(prefs);
            return prefs;
        }

        // Title, then endless; back in room 1 once the walk and the demo have started.
        public static string Endless(params eGimmick[] kinds)
        {
            Start(kinds);
            Do("wait 5", "tap Title_Endless", "wait 3");
            return Host.Status();
        }

        /// <summary>Runs the lines; returns everything they printed.</summary>
        public static string Do(params string[] lines)
        {
            return string.Join("\n", lines.Select(Host.Run));
        }

        /// <summary>A field of the last status line in the output (t, screen, mode, room, score, treasure, time, bgm, se).</summary>
        public static string Field(string output, string name)
        {
            // Only the last line starting "t=" is read, so earlier status lines in the same output
            // are ignored. Output without such a line throws.
            string status = output.TrimEnd().Split('\n').Last(l => l.StartsWith("t="));
            foreach (string w in status.Split(' '))
                if (w.StartsWith(name + "=")) return w.Substring(name.Length + 1);
            return null;
        }

        public static float Num(string output, string name)
        {
            return float.Parse(Field(output, name), System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>Every SE started in the output's status lines.</summary>
        public static string Se(string output)
        {
            // One entry per status line, empty where no SE started, so a quiet output is only
            // commas.
            return string.Join(",", output.Split('\n').Where(l => l.StartsWith("t=")).Select(l => Field(l, "se")));
        }

        public static T Find<T>() where T : Object { return Object.FindObjectOfType<T>(); }
        public static GameObject Go(string path) { return Host.FindTarget(path); }
    }
}

namespace Tests
{
    // The room being played and its answer, as the demo showed it.
    static class Room
    {
        public static StageManager Stage { get { return Play.Find<StageManager>(); } }

        /// <summary>
        /// Rooms count from 1 and the list from 0. This only holds while nowRoom is 1 or more and
        /// its gimmick has been added.
        /// </summary>
        public static GameObject Gimmick { get { var sm = Stage; return (GameObject)sm.gimmickArrayList[sm.nowRoom - 1]; } }

        public static T Answer<T>() where T : Component { return Gimmick.GetComponent<T>(); }

        /// <summary>Flicks each lever the way its demo showed (or the other way).</summary>
        public static string Levers(bool right = true)
        {
            var g = Gimmick.GetComponent<Gimmick>();
            var a = Answer<AnswerLever>().answer;
            // A lever goes left when its demo showed left and right is true; right: false flips
            // every lever.
            return Play.Do(Enumerable.Range(0, a.answerMaxID).Select(i =>
                "flick Lever" + i + "/Arm " + ((a.answerDir[i] == eDirection.Left) == right ? "left" : "right")).ToArray())
                + "\n" + (right ? Until(() => g.state != eGimmickState.Play, 1) : Host.Run("wait 0.3"));
        }

        /// <summary>Waits (in tenths of a second, at most max seconds) until the stage is playing a room again.</summary>
        public static string Until(System.Func<bool> done, float max = 15f)
        {
            var sb = new System.Text.StringBuilder();
            // done is checked before each 0.1 s wait, so a condition already true returns "" at
            // once. max 15 allows about 150 waits.
            for (float t = 0; t < max && !done(); t += 0.1f) sb.AppendLine(Host.Run("wait 0.1"));
            return sb.ToString();
        }

        /// <summary>Waits until the player stands in the given room and its gimmick takes answers.</summary>
        public static string Reach(int room)
        {
            // The room and count checks come before Gimmick, which indexes the list with nowRoom −
            // 1.
            return Until(() => Stage.state == eStageState.Play && Stage.nowRoom == room && room > 0 && Stage.gimmickArrayList.Count >= room
                && Gimmick.GetComponent<Gimmick>().state == eGimmickState.Play);
        }
    }
}
