/*
 * Keeps the parent object active until overFindNum reaches 18. Start is a coroutine that checks
 * the count once per frame and then deactivates the parent. Other code is expected to raise
 * overFindNum.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zalreren
{
	/**
	 * @class	GUIStageSelectWindow
	 * @brief	ステージ選択時のGUI群を格納したオブジェクトのクラス
	 */
	public class GUIStageSelectWindow : MonoBehaviour {
		/** 未達成ステージを調べるのに使う（クリアしたステージ数）*/
		public int overFindNum = 0;

		/**
		 * @brief	初期化関数
		 */
		IEnumerator Start () {
			// Yielding null re-checks once per frame; the default challengMaxStage in GameData is
			// also 18.
			while (overFindNum < 18) {
				yield return null;				
			}
			transform.parent.gameObject.SetActive(false);
		}
	}
}
