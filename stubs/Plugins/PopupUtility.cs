// Stand-in for the native dialog plug-in PopupUtility.
// OpenPopupWindow shows the dialog (the host prints it); getResult is NONE until the user answers.
public static class PopupUtility {
	public enum RESULT { NONE, YES, REJECT, CANCEL }

	public static string shown;	// the open dialog's text, null when none is open
	public static RESULT result = RESULT.NONE;

	public static void OpenPopupWindow(string title, string message, string yes, string later, string never) {
		shown = title + " / " + message + " [" + yes + "] [" + later + "] [" + never + "]";
		result = RESULT.NONE;
	}

	// the user's answer, set by the host
	public static void Answer(RESULT answer) {
		result = answer;
		shown = null;
	}

	public static RESULT getResult() { return result; }
}
