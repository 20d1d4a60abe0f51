/*
 * Routes scene changes through one cached Fade. checkObject finds an existing Fade(Clone) object
 * or instantiates the submit/Prefabs/Fade resource, then caches its child Fade. Both overloads
 * pass the request on and return that Fade.
 */
using UnityEngine;

namespace submit{
/// <summary>
/// フェードを挟んでシーンを切り替えたりする処理
/// </summary>
public static class SceneManager {
	private static Fade mFade = null;
	
	/// <summary>
	/// フェードしながらシーンを変更する
	/// </summary>
	/// <returns>フェードスクリプト</returns>
	/// <param name="sceneName">Scene name.</param>
	public static Fade SceneChange(string sceneName){
		checkObject();
		mFade.ChangeFadeScene(sceneName);
		return mFade;
	}
	public static Fade SceneChange(AsyncOperation asyncOperation){
		checkObject();
		mFade.ChangeFadeScene(asyncOperation);
		return mFade;
	}
	
	
	private static void checkObject(){
		// Unity's null check treats a Fade that has destroyed itself as null, so the next call
		// finds or creates a new one.
		if(mFade == null){
			GameObject gobj = GameObject.Find("Fade(Clone)");
			// 何も外部から取得していなければ生成検証を行う.
			if( gobj == null ){
				
				// プレハブがなければ生成する.
				gobj = GameObject.Instantiate(Resources.Load("submit/Prefabs/Fade")) as GameObject;
			}
			mFade = gobj.GetComponentInChildren<Fade>();
		}
	}
}
}
