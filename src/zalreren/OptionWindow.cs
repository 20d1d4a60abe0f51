/*
 * Collects the option screen's parts by child name in Start: "Button_Back", the "WarningText"
 * GUIText, and the "Option_SE" and "Option_BGM" OptionButtons. This replaces anything assigned in
 * the Inspector; the class has no other behaviour.
 */
using UnityEngine;

namespace zalreren
{
	/**
	 * @class	OptionWindow
	 * @brief	オプション設定画面を表示するクラス
	 */
	public class OptionWindow : MonoBehaviour {
		/** カバー */
		public GameObject buttonBack;
		/** SEボタンOn・Off */
		public OptionButton seButton;
		/** BGMボタンOn・Off */
		public OptionButton bgmButton;
		/** 警告テキスト */
		public GUIText warningText;

		/**
		 * @brief	初期化関数
		 */
		void Start () {
			// オブジェクト取得
			buttonBack = transform.FindChild ("Button_Back").gameObject;
			// A missing child makes FindChild return null, and the following member access then
			// fails.
			warningText = transform.FindChild("WarningText").GetComponent<GUIText>();
			seButton = transform.FindChild("Option_SE").GetComponent<OptionButton>();
			bgmButton = transform.FindChild ("Option_BGM").GetComponent<OptionButton>();

		}
	}
}
