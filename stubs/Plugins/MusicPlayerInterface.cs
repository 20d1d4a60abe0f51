// Stand-in for the native iOS plug-in MusicPlayerInterface (music player and audio route).
// It answers the device state that the host sets; it is not the plug-in's code.
public static class MusicPlayerInterface {
	public static bool headPhonePlugged = true;
	public static float osVolume = 1.0f;
	public static bool musicPlaying = false;

	public static bool IsHeadPhonePlugged() { return headPhonePlugged; }
	public static float GetOSVolume() { return osVolume; }
	public static bool IsMusicPlaying() { return musicPlaying; }
}
