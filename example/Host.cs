// The example host: starts the game as a phone does and plays the player's part, one command line at a
// time (the README's commands), printing the device lines and one status line after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using zalreren;

public static class Host
{
	/// <summary>
	/// One frame of simulated time; Wait turns seconds into frames at 60 a second, so "wait 0.5"
	/// runs 30 frames.
	/// </summary>
	public const float Step = 1f / 60f;
	/// <summary>Frames run after a tap or flick lets go, so what it started (a reel step, a lever) settles first.</summary>
	public const int Settle = 4;
	/// <summary>
	/// Numbers are parsed and printed with the invariant culture, so "0.5" reads and prints with a
	/// dot whatever the machine's locale.
	/// </summary>
	static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

	/// <summary>
	/// Count of TwitterUtility.tweets entries already printed; Device prints only the entries past
	/// it.
	/// </summary>
	static int tweetsSeen;
	/// <summary>
	/// Count of Application.openedURLs entries already printed, used the same way as tweetsSeen.
	/// </summary>
	static int urlsSeen;
	/// <summary>
	/// The popup text reported last, so a popup that stays up is printed once; answering clears it,
	/// so the same text shown again is printed again.
	/// </summary>
	static string popupSeen;
	/// <summary>
	/// The open keyboard already reported, so each keyboard object is printed once while it stays
	/// active.
	/// </summary>
	static TouchScreenKeyboard keyboardSeen;
	/// <summary>
	/// The audio-focus value last reported; it is compared and updated only while the platform is
	/// Android.
	/// </summary>
	static bool focusSeen;

	public static void Start(string prefsPath = null)
	{
		Engine.Reset();
		if (prefsPath != null) PlayerPrefs.path = prefsPath;
		// Device defaults for a fresh run: headphones in, full OS volume, no other music, no audio
		// focus, no popup and no answer.
		MusicPlayerInterface.headPhonePlugged = true;
		MusicPlayerInterface.osVolume = 1f;
		MusicPlayerInterface.musicPlaying = false;
		AndroidInterface.hasFocus = false;
		PopupUtility.shown = null;
		PopupUtility.result = PopupUtility.RESULT.NONE;
		TwitterUtility.tweets.Clear();
		// The counters go back to zero together with the lists cleared above and by Engine.Reset;
		// otherwise Device would skip new entries or index past the end.
		tweetsSeen = 0; urlsSeen = 0; popupSeen = null; keyboardSeen = null; focusSeen = false;
		Scenes.Register();
		Engine.LoadScene(Scenes.Logo);
	}

	public static void Quit()
	{
		// Null means the message is called without an argument, so OnApplicationQuit reaches every
		// MonoBehaviour on an active object.
		Engine.SendToAll("OnApplicationQuit", null);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n; i++)
		{
			// AudioSource.started collects the clip names of sounds started; the count before the
			// tick marks where this frame's entries begin.
			int before = AudioSource.started.Count;
			Engine.Tick(Step);
			// an SE started while the SE manager is system-muted (headphones out ...) or at volume 0 (SE off) is not heard
			if (AudioSource.started.Count > before)
			{
				SEManager se = Find<SEManager>();
				// Only the entries added during this tick are removed, so sounds from earlier
				// frames that Se has not read yet stay.
				if (se != null && (se.GetSystemMute() || se.SEVolume <= 0f)) AudioSource.started.RemoveRange(before, AudioSource.started.Count - before);
			}
		}
	}

	public static void Wait(float seconds)
	{
		// Rounded to whole frames: 0.01 s gives 0.6, which rounds to 1 frame, and 1 s gives 60
		// frames.
		Frames((int)Math.Round(seconds * 60f));
	}

	// ------------------------------------------------------------------ commands

	public static string Run(string line)
	{
		// Anything after '#' is a comment; a line that is blank once the comment is cut returns ""
		// with no frames run and no status line.
		int hash = line.IndexOf('#');
		if (hash >= 0) line = line.Substring(0, hash);
		line = line.Trim();
		if (line.Length == 0) return "";
		var sb = new StringBuilder();
		// A null separator array splits on any whitespace, and RemoveEmptyEntries drops the gaps
		// between runs of spaces.
		string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		string cmd = w[0].ToLowerInvariant();
		// The text after the command word, with its inner spaces kept, so object names with spaces
		// reach Aim and Show whole.
		string rest = line.Substring(w[0].Length).Trim();
		try
		{
			switch (cmd)
			{
				case "wait":
					Wait(F(w, 1, 1f));
					break;
				case "tap":
					// Press and Release only set the held flag; the two held frames let the game
					// see the down edge and a held frame, and the Settle frames then let the up
					// edge and what it started play out.
					if (Aim(rest, sb)) { Press(); Frames(2); Release(); Frames(Settle); }
					break;
				case "press":
					// One frame is run so the game sees the down edge; the pointer stays held
					// until a release command.
					if (Aim(rest, sb)) { Press(); Frames(1); }
					break;
				case "move":
					// Offsets are in pixels from the current pointer position, for example after a
					// press.
					Move(F(w, 1, 0), F(w, 2, 0));
					break;
				case "release":
					Release(); Frames(1);
					break;
				case "flick":
				{
					// The direction is the last word only when there are at least three words;
					// with "flick Lever" it is empty, and the command stops on the direction
					// message below.
					string dir = w.Length > 2 ? w[w.Length - 1].ToLowerInvariant() : "";
					// The name is rest minus the direction's length; lowercasing keeps that
					// length, so "flick Lever0/Arm Up" gives the name "Lever0/Arm".
					string name = rest.Substring(0, rest.Length - dir.Length).Trim();
					Vector3 d = dir == "left" ? Vector3.left : dir == "right" ? Vector3.right : dir == "up" ? Vector3.up : dir == "down" ? Vector3.down : Vector3.zero;
					if (d.x == 0 && d.y == 0) { sb.AppendLine("flick: direction left|right|up|down"); break; }
					GameObject go = FindTarget(name);
					if (go == null) { sb.AppendLine("flick: no active object " + name); break; }
					// Unlike tap, flick does not check whether the point is on screen.
					Vector3 world = AimPoint(go);
					Input.mousePosition = ToScreen(world);
					Press(); Frames(1);
					// Two steps of 0.25 world units, one frame each, move the pointer 0.5 world
					// units in the direction; each step goes through the camera to become pixels.
					for (int i = 1; i <= 2; i++) { Input.mousePosition = ToScreen(world + d * (0.25f * i)); Frames(1); }
					Release(); Frames(Settle);
					break;
				}
				case "drag":
				{
					if (w.Length < 4) { sb.AppendLine("drag: NAME DX DY"); break; }
					// The name is every word between the command and the last two numbers, so
					// "drag Big Lever 0 -100" aims at "Big Lever" and moves 0, -100 pixels.
					string name = string.Join(" ", w, 1, w.Length - 3);
					if (!Aim(name, sb)) break;
					Press(); Frames(1);
					Move(F(w, w.Length - 2, 0), F(w, w.Length - 1, 0));
					// The pointer stays held at its end point for 12 frames before it lets go.
					Frames(12);
					Release(); Frames(1);
					break;
				}
				case "key":
				{
					var kb = TouchScreenKeyboard.current;
					if (kb == null || !kb.active) { sb.AppendLine("key: no keyboard open"); break; }
					// The text is entered and the keyboard is marked done and closed in one step,
					// as a player submitting it would do; the frame after it lets the game read
					// the result.
					kb.text = rest;
					kb.done = true;
					kb.active = false;
					Frames(1);
					break;
				}
				case "popup":
				{
					string a = w.Length > 1 ? w[1].ToLowerInvariant() : "";
					// later maps to REJECT and never to CANCEL; any other word gives NONE, which
					// is refused.
					var r = a == "yes" ? PopupUtility.RESULT.YES : a == "later" ? PopupUtility.RESULT.REJECT : a == "never" ? PopupUtility.RESULT.CANCEL : PopupUtility.RESULT.NONE;
					if (r == PopupUtility.RESULT.NONE) { sb.AppendLine("popup: yes|later|never"); break; }
					PopupUtility.Answer(r);
					popupSeen = null;
					Frames(1);
					break;
				}
				case "platform":
				{
					string p = w.Length > 1 ? w[1].ToLowerInvariant() : "";
					// Any word other than ios or android, or no word, gives the desktop player.
					Application.platform = p == "ios" ? RuntimePlatform.IPhonePlayer : p == "android" ? RuntimePlatform.Android : RuntimePlatform.WindowsPlayer;
					break;
				}
				// the device state: two frames run after it (one for the plug-in poll, one for the volumes), so the status shows the game's answer
				case "headphones":
					// Any word but "in", or no word, unplugs the headphones.
					MusicPlayerInterface.headPhonePlugged = w.Length > 1 && w[1].ToLowerInvariant() == "in";
					Frames(2);
					break;
				case "music":
					// Any word but "on", or no word, stops the other music.
					MusicPlayerInterface.musicPlaying = w.Length > 1 && w[1].ToLowerInvariant() == "on";
					Frames(2);
					break;
				case "osvolume":
					// A missing or unreadable volume gives 1.
					MusicPlayerInterface.osVolume = F(w, 1, 1f);
					Frames(2);
					break;
				case "android":
				{
					GameObject env = GameObject.Find("SoundEnvInterface");
					if (env == null) sb.AppendLine("android: no SoundEnvInterface");
					else if (w.Length > 1) { env.SendMessage(w[1]); Frames(1); }
					break;
				}
				case "app":
				{
					string a = w.Length > 1 ? w[1].ToLowerInvariant() : "";
					// These messages are delivered at once and no frame runs, so anything the game
					// leaves to Update shows only after a later command runs frames.
					if (a == "pause") Engine.SendToAll("OnApplicationPause", true);
					else if (a == "resume") Engine.SendToAll("OnApplicationPause", false);
					else if (a == "blur") Engine.SendToAll("OnApplicationFocus", false);
					else if (a == "focus") Engine.SendToAll("OnApplicationFocus", true);
					else sb.AppendLine("app: pause|resume|blur|focus");
					break;
				}
				case "show":
					Show(rest, sb);
					break;
				case "screen":	// screen W H: the device's screen size
					// The values default to 640 by 960, and the cast drops any fraction.
					UnityEngine.Screen.width = (int)F(w, 1, 640); UnityEngine.Screen.height = (int)F(w, 2, 960);
					break;
				default:
					sb.AppendLine("unknown command: " + cmd);
					break;
			}
		}
		catch (Exception e)
		{
			// The error is printed as one line, and the device lines and status still follow.
			sb.AppendLine("error: " + e.GetType().Name + ": " + e.Message);
		}
		// Device lines come before the status line, and Status also empties the sound list that Se
		// reads.
		Device(sb);
		sb.Append(Status());
		return sb.ToString();
	}

	static float F(string[] w, int i, float def)
	{
		float f;
		// A missing word or a word that does not parse gives the default.
		return i < w.Length && float.TryParse(w[i], NumberStyles.Float, Inv, out f) ? f : def;
	}

	static void Press() { Input.mouseHeld = true; }
	static void Release() { Input.mouseHeld = false; }

	static void Move(float dx, float dy)
	{
		// Each step moves at most 10 pixels, with at least 3 steps, each taking one frame: "move 0
		// -100" takes 10 steps of -10, and "move 5 5" takes 3.
		int n = Math.Max(3, (int)Math.Ceiling(Math.Max(Math.Abs(dx), Math.Abs(dy)) / 10f));
		Vector3 start = Input.mousePosition;
		for (int i = 1; i <= n; i++)
		{
			// Each position is computed from the start rather than added up step by step, so the
			// last step lands exactly on start plus the offset.
			Input.mousePosition = new Vector3(start.x + dx * i / n, start.y + dy * i / n, 0);
			Frames(1);
		}
	}

	static Vector3 ToScreen(Vector3 world)
	{
		Camera cam = Camera.main;
		// With no main camera the centre of the screen is used; z is dropped in both cases.
		Vector3 s = cam != null ? cam.WorldToScreenPoint(world) : new Vector3(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f, 0);
		return new Vector3(s.x, s.y, 0);
	}

	static bool Aim(string name, StringBuilder sb)
	{
		// the name box is an OnGUI field, not an object: aim at its rectangle (GUI y runs from the top)
		if (name == "NameBox")
		{
			NameBox nb = UnityEngine.Object.FindObjectOfType<NameBox>();
			if (nb == null) { sb.AppendLine("tap: no name box"); return false; }
			// GUI y counts from the top and the pointer's y from the bottom, so with a height of
			// 960 a box at y 100 is aimed at pointer y 860.
			Input.mousePosition = new Vector3(nb.position.x, UnityEngine.Screen.height - nb.position.y, 0);
			return true;
		}
		GameObject go = FindTarget(name);
		if (go == null) { sb.AppendLine("no active object " + name); return false; }
		Vector3 at = ToScreen(AimPoint(go));
		// The edges count as on screen; a point outside the pixel range is refused so no press is
		// sent.
		if (at.x < 0 || at.y < 0 || at.x > UnityEngine.Screen.width || at.y > UnityEngine.Screen.height) { sb.AppendLine(name + " is off-screen"); return false; }
		Input.mousePosition = at;
		return true;
	}

	static Vector3 AimPoint(GameObject go)
	{
		BoxCollider bc = go.GetComponent<BoxCollider>();
		// The collider's centre offset is added directly to the world position.
		return bc != null ? go.transform.position + bc.center : go.transform.position;
	}

	// ------------------------------------------------------------------ finding

	/// <summary>An active object by name or by path (a path may be a tail: "Lever0/Arm").</summary>
	public static GameObject FindTarget(string path)
	{
		if (string.IsNullOrEmpty(path)) return null;
		// Leading and trailing slashes are ignored; "Lever0/Arm" becomes ["Lever0", "Arm"].
		string[] parts = path.Trim('/').Split('/');
		// Roots come in creation order and the search is depth-first with the parent before its
		// children, so the first match in that order wins.
		foreach (GameObject root in Engine.Roots())
		{
			GameObject g = Search(root, parts);
			if (g != null) return g;
		}
		return null;
	}

	static GameObject Search(GameObject g, string[] parts)
	{
		// An inactive object hides its whole subtree, even children that are active themselves.
		if (!g.activeSelf) return null;
		if (g.name == parts[parts.Length - 1] && Matches(g, parts)) return g;
		for (int i = 0; i < g.transform.childCount; i++)
		{
			GameObject r = Search(g.transform.GetChild(i).gameObject, parts);
			if (r != null) return r;
		}
		return null;
	}

	static bool Matches(GameObject g, string[] parts)
	{
		Transform t = g.transform;
		// The names are checked from the last part up through the parents, so "Lever0/Arm" matches
		// Stage/Lever0/Arm but not an Arm whose parent has another name.
		for (int i = parts.Length - 1; i >= 0; i--)
		{
			if (t == null || t.gameObject.name != parts[i]) return false;
			t = t.parent;
		}
		return true;
	}

	static string PathOf(GameObject g)
	{
		var names = new List<string>();
		for (Transform t = g.transform; t != null; t = t.parent) names.Add(t.gameObject.name);
		names.Reverse();
		return string.Join("/", names);
	}

	// ------------------------------------------------------------------ what the player sees and hears

	static void Device(StringBuilder sb)
	{
		var tweets = TwitterUtility.tweets;
		// Prints the tweets added since the last call; the list itself is cleared only in Start.
		for (; tweetsSeen < tweets.Count; tweetsSeen++) sb.AppendLine("tweet: " + OneLine(tweets[tweetsSeen]));
		var urls = Application.openedURLs;
		for (; urlsSeen < urls.Count; urlsSeen++) sb.AppendLine("url: " + urls[urlsSeen]);
		if (PopupUtility.shown != null && PopupUtility.shown != popupSeen) sb.AppendLine("popup: " + OneLine(PopupUtility.shown));
		// Updated every call, so once the popup closes (null) the same text can be reported again.
		popupSeen = PopupUtility.shown;
		// Android's audio focus (the AndroidInterface bridge), when it changes on an Android device
		if (Application.platform == RuntimePlatform.Android && AndroidInterface.hasFocus != focusSeen)
			sb.AppendLine("audiofocus: " + (AndroidInterface.hasFocus ? "taken" : "given up"));
		// Off Android the stored value is left alone, so after a platform change the comparison
		// uses the last Android value.
		if (Application.platform == RuntimePlatform.Android) focusSeen = AndroidInterface.hasFocus;
		var kb = TouchScreenKeyboard.current;
		if (kb != null && kb.active && kb != keyboardSeen) sb.AppendLine("keyboard: " + OneLine(kb.text));
		// Cleared when no keyboard is open, so the next keyboard is printed even if it is the same
		// object.
		keyboardSeen = kb != null && kb.active ? kb : null;
	}

	/// <summary>
	/// Carriage returns are dropped and newlines become a literal \n, so each report stays on one
	/// line.
	/// </summary>
	static string OneLine(string s) { return (s ?? "").Replace("\r", "").Replace("\n", "\\n"); }

	static T Find<T>() where T : UnityEngine.Object { return UnityEngine.Object.FindObjectOfType<T>(); }

	public static string Status()
	{
		var sb = new StringBuilder();
		sb.Append("t=").Append(Fmt(Time.time, "0.0"));
		GameStateManager gsm = Find<GameStateManager>();
		// A dash stands for a manager that is absent or inactive, since FindObjectOfType here
		// returns only objects on active GameObjects.
		sb.Append(" screen=").Append(gsm != null ? gsm.getNowGameState().ToString() : "-");
		SystemManager sys = Find<SystemManager>();
		PLAY_MODE mode = sys != null ? sys.getNowPlayMode() : PLAY_MODE.UNDECIDE;
		sb.Append(" mode=").Append(sys != null ? mode.ToString() : "-");
		string room = "-";
		// Challenge mode takes the room from ChallengeManager; every other mode, including no
		// SystemManager (UNDECIDE), takes it from StageManager.
		if (mode == PLAY_MODE.CHALLENGE) { var cm = Find<ChallengeManager>(); if (cm != null) room = cm.nowRoom.ToString(); }
		else { var sm = Find<StageManager>(); if (sm != null) room = sm.nowRoom.ToString(); }
		sb.Append(" room=").Append(room);
		Player player = Find<Player>();
		sb.Append(" score=").Append(player != null && player.guiScore != null ? Dash(Shown(player.guiScore)) : "-");
		GUINumber treasure = null;
		if (mode == PLAY_MODE.CHALLENGE) { var cm = Find<ChallengeManager>(); if (cm != null) treasure = cm.treasureCountGUI; }
		else { var sm = Find<StageManager>(); if (sm != null) treasure = sm.treasureCountGUI; }
		sb.Append(" treasure=").Append(treasure != null ? Dash(Shown(treasure)) : "-");
		sb.Append(" time=").Append(TimeFill());
		sb.Append(" bgm=").Append(Bgm());
		sb.Append(" se=").Append(Se());
		// Engine.Tick clears GUI.drawn at the start of each frame, so this is the alpha of the
		// last draw in the latest frame's OnGUI.
		if (GUI.drawn.Count > 0) sb.Append(" fade=").Append(Fmt(GUI.drawn[GUI.drawn.Count - 1].color.a, "0.00"));
		return sb.ToString();
	}

	static string Fmt(float v, string format)
	{
		string r = v.ToString(format, Inv);
		// Negative zero is shown as zero: -0.001 with "0.00" gives "-0.00", which becomes "0.00",
		// and "-0" becomes "0".
		return r == "-0" ? "0" : r.StartsWith("-0") && r.Trim('-', '0', '.').Length == 0 ? r.Substring(1) : r;
	}

	static string Rgb(Color c) { return Fmt(c.r, "0.##") + "," + Fmt(c.g, "0.##") + "," + Fmt(c.b, "0.##"); }

	static string Dash(string s) { return string.IsNullOrEmpty(s) ? "-" : s; }

	static string TimeFill()
	{
		GUITime gt = null;
		foreach (GameObject root in Engine.Roots())
			if (root.name == "GUI") { Transform t = root.transform.FindChild("Game_GUI/Time"); if (t != null) gt = t.GetComponent<GUITime>(); }
		if (gt == null) return "-";
		Animator a = gt.GetComponent<Animator>();
		return a != null ? Fmt(a.GetFloat("ColorValue"), "0.00") : "-";
	}

	static string Bgm()
	{
		var l = new List<string>();
		BGMManager bgm = Find<BGMManager>();
		// While the device mutes the BGM, "-" is shown even if a source is still playing.
		if (bgm != null && bgm.GetSystemMute()) return "-";	// muted by the device (its volume follows at the next frame)
		foreach (AudioSource a in UnityEngine.Object.FindObjectsOfType<AudioSource>())
			if (a.isPlaying && a.volume > 0.001f && a.clip != null && Array.IndexOf(Scenes.BGMNames, a.clip.name) >= 0 && !l.Contains(a.clip.name)) l.Add(a.clip.name);
		return l.Count == 0 ? "-" : string.Join(",", l);
	}

	static string Se()
	{
		var order = new List<string>();
		var count = new Dictionary<string, int>();
		foreach (string n in AudioSource.started)
		{
			// BGM clips are left out, so only sound effects are listed.
			if (Array.IndexOf(Scenes.BGMNames, n) >= 0) continue;
			if (!count.ContainsKey(n)) { count[n] = 0; order.Add(n); }
			count[n]++;
		}
		// Emptied here, so each status lists the sounds started since the previous Run, and a
		// second Status call would show none.
		AudioSource.started.Clear();
		if (order.Count == 0) return "-";
		// Repeats are counted: started ["click", "click", "coin"] prints "click*2,coin".
		return string.Join(",", order.Select(n => count[n] > 1 ? n + "*" + count[n] : n));
	}

	/// <summary>The number a GUINumber shows: its digit sprites from the most significant, blanks skipped.</summary>
	public static string Shown(GUINumber g)
	{
		var digits = new List<KeyValuePair<float, string>>();
		for (int i = 0; i < g.transform.childCount; i++)
		{
			Transform c = g.transform.GetChild(i);
			if (!c.gameObject.name.StartsWith("number")) continue;
			SpriteRenderer sr = c.GetComponent<SpriteRenderer>();
			if (sr == null || sr.sprite == null || !c.gameObject.activeSelf) continue;
			string n = sr.sprite.name;
			// Only active "number..." children whose sprite name is a single digit count; sorting
			// by local x gives left to right, so "1" at x -0.5 and "2" at x 0 read "12".
			if (n.Length == 1 && char.IsDigit(n[0])) digits.Add(new KeyValuePair<float, string>(c.localPosition.x, n));
		}
		if (digits.Count == 0) return "";
		return string.Concat(digits.OrderBy(d => d.Key).Select(d => d.Value));
	}

	// ------------------------------------------------------------------ show

	/// <summary>The digit in a slot reel's window: the number sprite nearest the reel's centre.</summary>
	public static string ReelDigit(GimmickObjectSlot reel)
	{
		string best = "-";
		float d = float.MaxValue;
		for (int i = 0; i < reel.transform.childCount; i++)
		{
			Transform c = reel.transform.GetChild(i);
			SpriteRenderer sr = c.GetComponent<SpriteRenderer>();
			if (!c.gameObject.name.StartsWith("number") || sr == null || sr.sprite == null) continue;
			// The smallest absolute local y wins, the first child on a tie; active state is not
			// checked, and "-" means there is no number child.
			if (Math.Abs(c.localPosition.y) < d) { d = Math.Abs(c.localPosition.y); best = sr.sprite.name; }
		}
		return best;
	}

	static void Show(string name, StringBuilder sb)
	{
		GameObject go = FindTarget(name);
		if (go == null) { sb.AppendLine("show: no active object " + name); return; }
		ShowTree(go, PathOf(go), 0, sb);
	}

	static bool OnScreen(Vector3 p)
	{
		Camera cam = Camera.main;
		Vector3 c = cam != null ? cam.transform.position : Vector3.zero;
		float h = cam != null ? cam.orthographicSize : Scenes.CameraSize;
		// A square of 1.5 orthographic sizes each way around the camera: with a size of 5 at the
		// origin, |x| and |y| up to 7.5 count as on screen.
		return Math.Abs(p.x - c.x) <= h * 1.5f && Math.Abs(p.y - c.y) <= h * 1.5f;
	}

	static bool AnyOnScreen(GameObject g)
	{
		// True when the object or any active descendant is within that window.
		if (OnScreen(g.transform.position)) return true;
		for (int i = 0; i < g.transform.childCount; i++)
		{
			GameObject c = g.transform.GetChild(i).gameObject;
			if (c.activeSelf && AnyOnScreen(c)) return true;
		}
		return false;
	}

	static void ShowTree(GameObject g, string label, int depth, StringBuilder sb)
	{
		// Two spaces of indent for each level.
		sb.Append(new string(' ', depth * 2)).Append(label);
		Transform t = g.transform;
		Vector3 p = t.position;
		sb.Append(" (").Append(Fmt(p.x, "0.##")).Append(',').Append(Fmt(p.y, "0.##")).Append(',').Append(Fmt(p.z, "0.##")).Append(')');
		if (depth > 0 && !AnyOnScreen(g)) { sb.AppendLine(" off-screen"); return; }
		float rz = t.eulerAngles.z;
		// The z rotation is printed unless it is within 0.01 of 0 or 360.
		if (Math.Abs(rz) > 0.01f && Math.Abs(rz - 360f) > 0.01f) sb.Append(" rot=").Append(Fmt(rz, "0.#"));
		Vector3 s = t.localScale;
		if (s.x != 1f || s.y != 1f) sb.Append(" scale=").Append(Fmt(s.x, "0.##")).Append(',').Append(Fmt(s.y, "0.##"));
		SpriteRenderer sr = g.GetComponent<SpriteRenderer>();
		if (sr != null)
		{
			sb.Append(" sprite=").Append(sr.sprite != null ? sr.sprite.name : "none");
			sb.Append(" a=").Append(Fmt(sr.color.a, "0.##"));
			Color c = sr.color;
			if (c.r != 1f || c.g != 1f || c.b != 1f)
				sb.Append(" rgb=").Append(Rgb(c));
			if (!sr.enabled) sb.Append(" hidden");
		}
		UnityEngine.UI.Image img = g.GetComponent<UnityEngine.UI.Image>();
		if (img != null) sb.Append(" image a=").Append(Fmt(img.color.a, "0.##"));
		GUIText gt = g.GetComponent<GUIText>();
		if (gt != null) sb.Append(" text=\"").Append(OneLine(gt.text)).Append("\" rgb=").Append(Rgb(gt.color)).Append(" material=").Append(Rgb(gt.material.color));
		Camera cam = g.GetComponent<Camera>();
		if (cam != null) sb.Append(" rect=").Append(Fmt(cam.rect.x, "0.###")).Append(',').Append(Fmt(cam.rect.y, "0.###")).Append(',').Append(Fmt(cam.rect.width, "0.###")).Append(',').Append(Fmt(cam.rect.height, "0.###"));
		GUINumber num = g.GetComponent<GUINumber>();
		if (num != null) sb.Append(" number=").Append(Shown(num));
		Animator an = g.GetComponent<Animator>();
		if (an != null)
		{
			var trig = an.Triggers.ToList();
			var bools = an.Bools.ToList();
			if (trig.Count > 0) sb.Append(" triggers=").Append(string.Join(",", trig));
			if (bools.Count > 0) sb.Append(" bools=").Append(string.Join(",", bools));
			if (g.GetComponent<GUITime>() != null) sb.Append(" ColorValue=").Append(Fmt(an.GetFloat("ColorValue"), "0.00"));
			if (!an.enabled) sb.Append(" anim=off");
		}
		BoxCollider bc = g.GetComponent<BoxCollider>();
		if (bc != null && g.layer != 10) sb.Append(" collider=").Append(bc.enabled ? "on" : "off");
		BoxCollider2D bc2 = g.GetComponent<BoxCollider2D>();
		if (bc2 != null) sb.Append(" collider2d=").Append(bc2.enabled ? "on" : "off");
		ParticleSystem ps = g.GetComponent<ParticleSystem>();
		if (ps != null)
		{
			sb.Append(ps.particleCount > 0 ? " particles=on" : " particles=off");
			Color c = ps.startColor;
			// The start colour prints as clear when alpha is 0, white when r, g and b are all 1,
			// black when all are 0, and as numbers otherwise.
			if (c.a > 0 && (c.r != 1f || c.g != 1f || c.b != 1f)) sb.Append(" color=").Append(c.r == 0 && c.g == 0 && c.b == 0 ? "black" : Rgb(c));
			else if (c.a > 0) sb.Append(" color=white");
			else sb.Append(" color=clear");
		}
		GimmickObjectSlot reel = g.GetComponent<GimmickObjectSlot>();
		if (reel != null) sb.Append(" shows=").Append(ReelDigit(reel));
		AudioSource au = g.GetComponent<AudioSource>();
		if (au != null && au.isPlaying) sb.Append(" playing vol=").Append(Fmt(au.volume, "0.##"));
		sb.AppendLine();
		var parked = new List<string>();	// a run of off-screen siblings prints as one line
		// The loop runs once past the last child with c null, to flush a run of off-screen names
		// that ends the list.
		for (int i = 0; i <= t.childCount; i++)
		{
			GameObject c = i < t.childCount ? t.GetChild(i).gameObject : null;
			// Inactive children are skipped, and so are a reel's number sprites, since shows=
			// already gives its digit.
			if (c != null && (!c.activeSelf || (reel != null && c.name.StartsWith("number")))) continue;
			if (c != null && !AnyOnScreen(c)) { parked.Add(c.name); continue; }
			if (parked.Count > 0)
			{
				// A run of several names prints its first and last with the count, so A, B, C
				// gives "A .. C (3) off-screen".
				sb.Append(new string(' ', (depth + 1) * 2)).Append(parked.Count == 1 ? parked[0] : parked[0] + " .. " + parked[parked.Count - 1] + " (" + parked.Count + ")").AppendLine(" off-screen");
				parked.Clear();
			}
			if (c != null) ShowTree(c, c.name, depth + 1, sb);
		}
	}
}
