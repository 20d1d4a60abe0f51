using UnityEngine;

namespace submit{
/// <summary>
/// ツイッターボタン
/// </summary>
public class TwitterButton : MonoBehaviour {

	/// <summary>
	/// ボタン押下.
	/// </summary>
	private void OnTap()
	{
		// Private works because callers reach it by name through SendMessage, as GUI_Button does.
		TwitterUtility.tweet ("ツイートする内容");
	}
}
}
