/*
 * Covers an asynchronous scene load with a full-screen fade. ChangeFadeScene starts the sequence
 * only from NONE. FADE_IN raises the image alpha over fadeTime and shows the loading object past
 * the halfway point. Once the fade is full and the load reaches 0.9 progress, FADE_IN destroys
 * every object outside this fade's parent and lets the scene activate. FADE_OUT waits for the load
 * to finish, lowers the alpha, and then enters NONE, where the next Update destroys the parent
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using System.Collections;
namespace submit{
	public class Fade : MonoBehaviour {
		// 状態.
		public enum STATE{
			NONE,
			FADE_IN,
			LOAD_WAIT,
			FADE_OUT,
		}
		
		public Color fadeColor = Color.black;
		public float fadeTime = 0.5f;
		private STATE mState;
		private STATE mPreState;
		private Color mColor;
		private GameTimer mFadeTimer;
		private	AsyncOperation	mAsync;
		
		private Image mImage;
		public GameObject loadingObj;
		void Start () {
			// シーンを跨いでも消しません.
			DontDestroyOnLoad(gameObject.transform.parent.gameObject);
			// GameTimer
			mFadeTimer = new GameTimer(fadeTime);
			// 黒画像で初期化.
			mColor = fadeColor;
			// The image starts fully transparent, so nothing is covered before FADE_IN.
			mColor.a = 0;

			mImage = GetComponentInChildren<Image>();
			loadingObj.SetActive(false);
		}
		
		void Update () {
			if(mState != mPreState)
			{
				mPreState = mState;

			}
			switch(mState){
			// NONE is also the default state, so ChangeFadeScene must run before the first Update
			// or the object removes itself.
			case STATE.NONE:
				// 線画が消えたフレームで破壊
				Destroy(transform.parent.gameObject);
				break;
			case STATE.FADE_IN:
				mFadeTimer.Update();
				mColor.a = Mathf.Lerp (0.0f, 1.0f, mFadeTimer.timeRate);
				mImage.color = mColor;
				if(mFadeTimer.timeRate > 0.5f && !loadingObj.activeSelf)
				{
					loadingObj.SetActive (true);
				}
				// シーンの初期化.
				if( mFadeTimer.IsTimeUp() && mAsync.progress >= 0.9f) {
					// Unity's progress stops at 0.9 while activation is held. Old scene objects
					// are cleared before activation is allowed.
					DestroyAll();
					System.GC.Collect();
					mState = STATE.FADE_OUT;
					mFadeTimer.Reset();
					mAsync.allowSceneActivation = true;
				}
				break;
			case STATE.FADE_OUT:
				// シーンが切り替わったら実行.
				if(mAsync.isDone)
				{
					mFadeTimer.Update();
					loadingObj.SetActive(false);
					mColor.a = Mathf.Lerp (1.0f, 0.0f, mFadeTimer.timeRate);
					mImage.color = mColor;
					// フェードが終わったら削除
					if(mFadeTimer.IsTimeUp()) {
						mState = STATE.NONE;
						mFadeTimer.Reset();
					}
				}
				break;
			default:
				break;
			}
		}
		
		/// <summary>
		/// フェード済みでシーンを遷移させる
		/// </summary>
		/// <param name="sceneName">Scene name.</param>
		public void ChangeFadeScene(string sceneName){
			if( mState == STATE.NONE ) {
				mAsync = Application.LoadLevelAsync(sceneName);
				// シーンの有効化を行わないように設定.
				mAsync.allowSceneActivation = false;
				mState = STATE.FADE_IN;
			}
		}
		
		/// <summary>
		/// Unlike the string overload, this one leaves allowSceneActivation as the caller set it.
		/// </summary>
		public void ChangeFadeScene(AsyncOperation asyncOperation){
			if( mState == STATE.NONE ) {
				mAsync = asyncOperation;
				mState = STATE.FADE_IN;
			}
		}
		
		IEnumerator LoadAsync (string nextScene){
			mAsync = Application.LoadLevelAsync(nextScene);
			// シーンの有効化を行わないように設定.
			mAsync.allowSceneActivation = false;
			
			while(mAsync.progress < 0.9f){
				Debug.Log("mAsync.isDone");
				yield return new WaitForEndOfFrame();
			}
			yield return mAsync;     
		}
		
		/// <summary>
		/// ステージよいしょー
		/// </summary>
		private void DestroyAll(){
			GameObject[] gos = (GameObject[])FindObjectsOfType(typeof(GameObject));
			for(int i=0; i<gos.Length;i++){
				// IsChildOf is true for the parent itself and its children, so the fade image and
				// loading object survive.
				if(!gos[i].transform.IsChildOf(gameObject.transform.parent)){
					Destroy(gos[i]);
				}
			}
		}
		
		public float getRate(){
			// Before Start creates the timer, the rate reads as 0.
			if( mFadeTimer == null ){
				return 0;
			}
			return mFadeTimer.timeRate;
		}
		
		public STATE getState(){
			return mState;
		}

		public void playStartSE()
		{
		}
	}
}
