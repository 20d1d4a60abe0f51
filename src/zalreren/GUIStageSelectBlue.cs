/*
 * Drives one stage-select button and its clear effect. Start gathers the ParticleSystem from each
 * child of clearEffectObject into clearEffect. startEffect moves those systems to the button's
 * position and plays them, and endEffect stops them. startAnimation and endAnimation fire the
 * Animator's "Start" and "End" triggers. endAnimation also sets isOverClearPerform on the parent's
 * GUIStageSelect and switches the sprite to entityMaterial. Start must run before either effect
 * method, because both index clearEffect up to the child count.
 */
using UnityEngine;

namespace zalreren
{
	/**
	 * @class	GUIStageSelectBlue
	 * @brief	ステージ選択画面の「青ボタン」のクラス
	 */
	public class GUIStageSelectBlue : MonoBehaviour {
		/** 通常マテリアル */
		public Material normalMaterial;
		/** エンティティマテリアル */
		public Material entityMaterial;
		/** クリアエフェクトオブジェクト */
		public GameObject clearEffectObject = null;
		/** クリアエフェクト */
		private ParticleSystem[] clearEffect = null;


		/**
		 * @brief	初期化関数
		 */
		void Start () {
			// クリアエフェクト設定
			clearEffect = new ParticleSystem[clearEffectObject.transform.childCount];
			for (var i = 0; i < clearEffectObject.transform.childCount; ++i ) {
				// Each slot holds the particle system of the child at the same index, so the array
				// order follows the hierarchy order under clearEffectObject.
				clearEffect[i] = clearEffectObject.transform.GetChild (i).gameObject.GetComponent<ParticleSystem>();
			}
		}

		/**
		 * @brief アニメーション開始
		 */
		public void startAnimation() {
			gameObject.GetComponent<Animator>().SetTrigger("Start");
		}
		/**
		 * @brief	演出用アニメーション終了関数
		 */
		public void endAnimation() {
			gameObject.GetComponent<Animator>().SetTrigger("End");
			// The parent object must carry a GUIStageSelect component.
			transform.parent.GetComponent<GUIStageSelect>().isOverClearPerform = true;
			setMaterialBlue( entityMaterial );
		}
		
		/**
		 * @brief	ステージ選択画面　青ボタンにマテリアルをセットする。
		 * @param[in] m	セットしたいマテリアル
		 */
		public void setMaterialBlue ( Material m ) {
			gameObject.GetComponent<SpriteRenderer>().material = m;
		}
		
		/**
		 * @brief	エフェクト開始
		 */
		public void startEffect() {
			// 現在の座標に発生させる
			for (var i = 0; i < clearEffectObject.transform.childCount; ++i ) {
				// Each system is moved before Play, so the burst appears where the button is now
				// rather than where the effect last played.
				clearEffect[i].gameObject.transform.position = gameObject.transform.position;
				clearEffect[i].GetComponent<ParticleSystem>().Play();
			}
		}

		/**
		 * @brief	エフェクト終了
		 */
		public void endEffect() {
			for (var i = 0; i < clearEffectObject.transform.childCount; ++i ) {
				clearEffect[i].GetComponent<ParticleSystem>().Stop();
			}
		}
	}
}
