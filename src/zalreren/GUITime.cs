using UnityEngine;

namespace zalreren
{
	/**
	 * @class	GUITime
	 * @brief	時間表記（残り時間を示しているあれのバー）を行うクラス
	 */
	public class GUITime : MonoBehaviour {
		/** 実際に減っていくゲージの入れ物 */
		private GameObject barIn = null;
		/** 子オブジェクト */
		private SpriteRenderer[] childs;

		/** 動いているかどうか */
		bool isPlay = false;
		
		private float curValue = 10.0f; ///< 現在時間.
		private float maxValue = 10.0f; ///< 最大時間.
		private float xValue = 1.0f; ///< x軸拡大値.

		/** アニメーションの再生時間 */
		float animationTime = 0;
		/** アニメーションステートのハッシュ値. */
		int animationStateHash = 0;
		/** アニメーションの切替フラグ. */
		bool animationFlag = false;

		/**
		 * @brief	最大時間のセッター
		 * @param[in] max 最大時間
		 */
		public void SetMaxTime( float max ) {
			maxValue = max;
		}

		/**
		 * @brief	現在時刻のセッター
		 * @param[in] newTime	時間
		 */
		public void SetValue( float newTime ) {
			//現在時刻取得.
			curValue = newTime;
			//倍率計算
			xValue = curValue / maxValue;
			// Only negative values are clamped. For example, 2.5 of 10 gives 0.25, while 12 of 10
			// gives 1.2 and is left as is.
			if(xValue < 0){
				xValue = 0;
			}
			//BarInの拡大率を変更.
			GetComponent<Animator>().SetFloat("ColorValue", xValue);
		}
		
		/**
		 * @brief	初期化関数
		 */
		void Start () {
			barIn = transform.FindChild ("Bar_In").gameObject;
			childs = transform.GetComponentsInChildren<SpriteRenderer> ();

			// とりあえず倍率を1に設定
			xValue = 1.0f;
			GetComponent<Animator>().SetFloat ("ColorValue", xValue);
		}

		/**
		 * @brief	更新処理
		 */
		void Update () {
			// While stopped, Bar_In keeps its last scale even if SetValue keeps changing xValue.
			if (isPlay == false) {
				return;
			}

			// バーを前後に移動
			barIn.transform.localScale = new Vector3 ( xValue, 1.0f, 1.0f );
		}

		/**
		 * @brief	時間表記を行う関数。
		 */
		public void On () {
			isPlay = true;

			// 子オブジェクトも処理
			for (int i = 0; i < childs.Length; ++i) {
				childs[i].enabled = true;
			}
		}

		/**
		 * @brief	時間表記を行わなくする関数。
		 */
		public void Off () {
			isPlay = false;
			
			// 子オブジェクトも処理
			for (int i = 0; i < childs.Length; ++i) {
				childs[i].enabled = false;
			}
		}

		/**
		 * @brief	時間を止める関数。
		 */
		public void StopTime() {
			// Unlike Off, this freezes the bar but leaves the sprites visible.
			isPlay = false;
		}

		/**
		 * @brief	ゲームから離れたら発動する関数。
		 */
		void OnDisable() {
			// 再生時間とステートハッシュを記憶しておく.
			animationTime = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime;
			// Saves the layer 0 state and its normalized time so that OnEnable can resume from the
			// same point.
			animationStateHash = GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).nameHash;
			animationFlag = true;
		}
		
		/**
		 * @brief	復帰したら発動する関数。
		 */
		void OnEnable() {
			// Skipped on the first enable, because no state has been stored until an OnDisable has
			// run.
			if(animationFlag == true){
				// 取得しておいた再生時間からアニメーションを再生
				GetComponent<Animator>().Play(animationStateHash, -1, animationTime);
			}
		}

	}
}
