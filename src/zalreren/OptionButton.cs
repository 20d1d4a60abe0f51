/*
 * Shows an on/off choice with two child sprites: child 0 is the "on" cover and child 1 the "off"
 * cover. Start records each sprite's original colour and selects "on". SetOnFlag keeps the chosen
 * side in its recorded colour and tints the other side with NotSelectedColor. GetOnFlag returns
 * the current choice.
 */
using UnityEngine;

namespace zalreren
{
	/**
	 * @class	OptionButton
	 * @brief	オプション設定の ON/OF F画像が入ったスプライトを管理するクラス
	 */
	public class OptionButton : MonoBehaviour {
		/** オンなのカバー */
		public GameObject onButton;
		/** オフのカバー */
		public GameObject offButton;

		/** 元々のボタンの色 */
		private Color onColor;
		private Color offColor;
		/** 非選択オブジェクトの色 */
		public Color NotSelectedColor = Color.white;
		
		/** オンかオフか */
		public bool onFlag;

		/**
		 * @brief	初期化関数
		 */
		void Start () {
			// オブジェクト取得
			onButton = transform.GetChild(0).gameObject;
			// Child order decides meaning, so swapping the children swaps on and off; these
			// assignments also replace any Inspector values.
			offButton = transform.GetChild(1).gameObject;

			// 元々のボタンの色取得
			onColor = onButton.GetComponent<SpriteRenderer>().color;
			// Colours are captured before the first SetOnFlag recolours anything, so they are the
			// sprites' own colours.
			offColor = offButton.GetComponent<SpriteRenderer>().color;

			// とりあえずオンに設定
			SetOnFlag( true );
		}

		/**
		 * @brief	onFlagのゲッター
		 */
		public bool GetOnFlag() {
			return onFlag;
		}
		/**
		 * @brief	onFlagのセッター
		 */
		public void SetOnFlag ( bool flag ) {
			onFlag = flag;

			// 色を変える
			if (onFlag == true) {
				// オン
				onButton.GetComponent<SpriteRenderer>().color = onColor;
				offButton.GetComponent<SpriteRenderer>().color = NotSelectedColor;
			} else {
				// オフ
				onButton.GetComponent<SpriteRenderer>().color = NotSelectedColor;
				offButton.GetComponent<SpriteRenderer>().color = offColor;
			}
		}
	}
}
