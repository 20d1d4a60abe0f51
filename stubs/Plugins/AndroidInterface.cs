// Stand-in for the native Android plug-in AndroidInterface (audio focus bridge).
// It keeps a has-focus flag; Android's own messages come from the host through SendMessage.
using UnityEngine;

public class AndroidInterface : MonoBehaviour {
	public static bool hasFocus = false;
	public bool waiting = false;

	public static void SetAudioForcus() { hasFocus = true; }
	public static void RestoreAudioForcus() { hasFocus = false; }
	public static void DeleteJavaInstatns() { hasFocus = false; }

	// the bridge waits for the next headphone or volume event
	public void StartWait() { waiting = true; }
}
