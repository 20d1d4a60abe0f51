/*
 * Runs the time-up screen animation. startAnim enables the Animator and fires "Start". endAnim
 * makes the sprite fully transparent, fires "End" and disables the Animator again. isAnimation is
 * true between the two calls, and Gimmick.timeUp reads it.
 */
using UnityEngine;

namespace zalreren
{
	/**
	 * @class	GUITimeUp
	 * @brief	タイムアップ画面を管理するクラス
	 */
	public class GUITimeUp : MonoBehaviour {
		/** アニメーション最中かどうか */
		public bool isAnimation = false;
	

		/**
		 * @brief	演出用アニメーション開始時の処理を開始する関数
		 */
		public void startAnim() {
			isAnimation = true;
			GetComponent<Animator>().enabled = true;
			GetComponent<Animator>().SetTrigger("Start");
			
		}
		/**
		 * @brief	演出用アニメーション終了時の処理を開始する関数
		 */
		public void endAnim() {
			isAnimation = false;
			// The Animator is disabled right after this, so the sprite keeps this zero alpha until
			// startAnim runs again.
			setAlpha( 0.0f );
			GetComponent<Animator>().SetTrigger("End");
			GetComponent<Animator>().enabled = false;
		}
		
		/**
		 * @brief	スプライトのアルファ値をセットする関数
		 */
		public void setAlpha( float alpha ) {
			// Color is a struct, so the copy has to be written back for the new alpha to take
			// effect.
			Color c = GetComponent<SpriteRenderer>().color;
			c.a = alpha;
			GetComponent<SpriteRenderer>().color = c;
		}
	}
}
