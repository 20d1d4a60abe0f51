using UnityEngine;

//-------------------------------------------------------------------------
/**
@brief サウンド再生管理システム用APIクラス
 Sound.***.***で簡単呼び出し可能
*/
//-------------------------------------------------------------------------
public static class Sound{
	//---アクセサ---
	/// <summary>
	/// マスターサウンドマネージャを取得する
	/// </summary>
	public static SoundManager Master{
		get{
			// The ternary uses Unity's bool conversion, so a destroyed manager comes back as a
			// real null instead of a dead reference.
			return Singleton<SoundManager>.Instance ? Singleton<SoundManager>.Instance : null; 
		}
	}//マスターアクセサ
	
	/// <summary>
	/// BGMマネージャを取得する
	/// </summary>
	public static BGMManager BGM{
		get{
			return Singleton<BGMManager>.Instance ? Singleton<BGMManager>.Instance : null; 
		}
	}//BGMアクセサ
	
	/// <summary>
	/// SEマネージャを取得する
	/// </summary>
	public static SEManager SE{
		get{
			return Singleton<SEManager>.Instance ? Singleton<SEManager>.Instance : null; 
		}
	}//SEアクセサ
}//クラスの終わり
