/*
 * Shows a stage number and a treasure count and plays a "Fall" or "Wait" animation. Start caches
 * the Animator and finds the "StageNumber" and "Treasure/Count" children. setNum, startAnimation
 * and stopAnimation therefore work only after Start has run. setNum stores both values and passes
 * each to that child's GUINumber.SetScore. isAnimation is true from startAnimation until
 * stopAnimation.
 */
using UnityEngine;

namespace zalreren
{
	public class GUIStageStart : MonoBehaviour
	{
		// アニメーター用
		private Animator anime;

		/** フェードアウト中フラグ */
		public bool isAnimation = false;

		/** カウント用ステージ数 */
		public int stageNum = 1;
		/** ステージ番号の表示に使うオブジェクト */
		public GameObject stageNumber = null;

		/** お宝総数 */
		public int treasureNum = 0;
		/** お宝数の表示に使うオブジェクト */
		public GameObject treasureNumber = null;

		/**
		 * @brief	初期化関数
		 */
		void Start () {
			// アニメーター取得
			anime = GetComponent<Animator>();

			// These lookups replace any objects assigned in the Inspector; a missing child makes
			// .gameObject fail on a null Transform.
			stageNumber = transform.FindChild("StageNumber").gameObject;
			treasureNumber = transform.FindChild("Treasure/Count").gameObject;
		}

		/**
		 * @brief	更新処理
		 */
		void Update () {
		}
		
		/**
		 * @brief	お宝とステージ数のセッター
		 * @param[in] stage		ステージ数
		 * @param[in] treasure	お宝数
		 */
		public void setNum( int stage, int treasure ) {
			stageNum = stage;
			treasureNum = treasure;
			// Both children must carry a GUINumber component, or these calls fail.
			stageNumber.GetComponent<GUINumber>().SetScore( stage );
			treasureNumber.GetComponent<GUINumber>().SetScore ( treasure );
		}
		
		/**
		 * @brief	演出用の流れ落ちるアニメーション発動関数
		 */
		public void startAnimation () {
			isAnimation = true;
			anime.SetTrigger ("Fall");
		}
		/**
		 * @brief	演出用の流れ動くアニメーションをストップする関数
		 */
		public void stopAnimation () {
			isAnimation = false;
			anime.SetTrigger ("Wait");
			
		}
	}
}
