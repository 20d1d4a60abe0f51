using UnityEngine;
using System;

/// <summary>
/// サウンド全体を管理する
/// </summary>
public class SoundManager : Singleton<SoundManager>{
	//---変数---
	//サウンドオブジェクト参照用

	/// <summary>
	/// BGMマネージャ
	/// </summary>
	public BGMManager bgmManager;
	
	/// <summary>
	/// SEマネージャ
	/// </summary>
	public SEManager seManager;

	//---開発用変数---
	/// <summary>
	/// サウンドボリューム
	/// </summary>
	[Range(0, 1)]
	public float SoundVolume = 1;
	
	//---関数---
	/// <summary>
	/// 初期化確認用メソッド
	/// Initが行われたか確認するため
	/// </summary>
	public void setStart(){
		// Binds the managers by the exact child names. Any other name leaves the field as it was.
		// StopAllSound dereferences both fields.
		for(int i = 0; i < transform.childCount; i++){
			var child = transform.GetChild(i).gameObject;
			if(child.name == "BGMManager"){
				bgmManager = child.GetComponent<BGMManager>();
			}
			if(child.name == "SEManager"){
				seManager = child.GetComponent<SEManager>();
			}
		}
	}
    //---各関数---
	
	/// <summary>
	/// 初期化
	/// </summary>
	public void Awake(){
		// シーン上に本クラスのインスタンスがない場合はこのオブジェククトが唯一のインスタンスになる
		if(this != Singleton<SoundManager>.Instance){
			Debug.Log("SoundManager.cs Awake() : SoundManager is already instantiated.");
			// Destroys only this component, leaving the duplicate GameObject alive. The instance
			// found by Instance is the one kept.
			Destroy(this); //コンポーネントの破棄
			return;
		}
		//シーン遷移時にこのGameObjectを削除しない
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	/// <summary>
	/// 毎フレーム進行ごと
	/// </summary>
	public void Update () {
	}
	
	
	//---サウンドコントロール系---
	/// <summary>
	/// 全てのサウンドを止める
	/// シーンの切り替わり時などで発生させたい処理
	/// </summary>
	public void StopAllSound(){
		bgmManager.stopAllBGM();
		seManager.stopAllSE();
	}
	
	
}//SoundManagerクラスの終わり
