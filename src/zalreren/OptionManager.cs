/*
 * Runs the options window as a three-step state machine driven by Update: the window slides down
 * into view, waits for taps on the sound toggles and the back button, then slides back out and
 * returns to the title. Init, called on every enable, captures the window's starting position and
 * restarts the sequence. Touches are read from the InputManager singleton, and volume and name
 * changes are saved through the SystemManager's gameData.
 */
using UnityEngine;

namespace zalreren
{
	public class OptionManager : SingletonMonoBehaviour<OptionManager> {

		private enum eState{
			Appear,
			Wait,
			Out
		}
		
		public GameObject OptionGUI;
		public OptionWindow guiWindow;
		[SerializeField]
		private eState state;


		private float timer;

		//ゲーム内で移動する時に使用するウィンドウ座標
		private Vector3 outPos;

		/// <summary>
		/// Holds the name that was saved when the window opened; Out falls back to it if the edited
		/// name fails the check.
		/// </summary>
		private string oldName;
		
		[SerializeField]
		private float appearTime = 0.2f;


		void Awake () {
			//シングルトンの宣言
			if( this != SingletonMonoBehaviour<OptionManager>.Instance ){
				Destroy (this.gameObject);
				return;
			}
			
			DontDestroyOnLoad (this.gameObject);
		}

		void Start(){
			//名前設定
			oldName = SingletonMonoBehaviour<SystemManager>.Instance.gameData.getMyName ();
			GetComponent<NameBox> ().SetName ( oldName );
		}


		void Update () {
			switch (state) {
					
			case eState.Appear : 	Appear ();	break;
			case eState.Wait   : 	Wait ();	break; 
			case eState.Out	   : 	Out ();		break;
				
			}

		}

		void Appear(){

			timer += Time.deltaTime;

			Vector3 nowPos = guiWindow.transform.position;

			// The speed is outPos.y / appearTime, so the window covers outPos.y in appearTime
			// seconds; with y 2 and 0.2 s it moves 10 units per second.
			nowPos.y -= ( outPos.y / appearTime ) * Time.deltaTime;
			
			// Once the time is up, y snaps to 0 to absorb the last frame's overshoot, and the
			// saved name and volumes are loaded into the controls before the state moves to Wait.
			if(timer > appearTime){
				//ｚ座標だけは初期から下がっているものを使う
				nowPos.y = 0.0f;
				timer = 0.0f;

				//名前人力置き換える
				oldName = SingletonMonoBehaviour<SystemManager>.Instance.gameData.getMyName ();
				GetComponent<NameBox> ().SetName ( oldName );
								
				//名前入力の配置
				GetComponent<NameBox>().ON();


				//BGMボタン
				if(SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetMyBGM() > 0.0f){
					guiWindow.bgmButton.SetOnFlag(true);
				}else{
					guiWindow.bgmButton.SetOnFlag(false);
				}

				//SEボタン
				if(SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetMySE() > 0.0f){
					guiWindow.seButton.SetOnFlag(true);
				}else{
					guiWindow.seButton.SetOnFlag(false);
				}


				state = eState.Wait;

			}

			guiWindow.transform.position = nowPos;

		}
		
		void Wait(){

			// While the on-screen keyboard is open, taps are ignored so that editing the name
			// cannot toggle the buttons.
			if(TouchScreenKeyboard.visible){
				return;
			}

			//SEオンボタンがタッチされたら
			if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && 
			    SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiWindow .seButton.onButton.gameObject &&
			    !guiWindow.seButton.GetOnFlag()) {
					
				guiWindow.seButton.SetOnFlag(true);

				//セーブする
				SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveSE(1.0f);		

				//SE鳴らす
				Sound.SE.playSE( "ui_touch_enter_my_f_01" );

			}


			//SEオフボタンがタッチされたら(選んでいるものがオフだった時)
			if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && 
			    SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiWindow .seButton.offButton.gameObject
			    ) {
				
				// This toggle has no flag check, so tapping it while already off saves 0 again; no
				// sound plays here.
				guiWindow.seButton.SetOnFlag(false);
				
				//セーブする
				SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveSE(0.0f);
				
				
			}
			


			//BGMオンボタンがタッチされたら(選んでいるものがオフだった時)
			if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && 
			    SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiWindow .bgmButton.onButton.gameObject && 
			    !guiWindow.bgmButton.GetOnFlag()) {
				
				guiWindow.bgmButton.SetOnFlag(true);
				
				//セーブする
				SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveBGM(1.0f);

				//SE鳴らす
				if(guiWindow.seButton.GetOnFlag()){
					// Confirmation sounds for the BGM toggles play only when SE is currently
					// enabled.
					Sound.SE.playSE( "ui_touch_enter_my_f_01" );
				}

			}
			
			
			//BGMオフボタンがタッチされたら(選んでいるものがオフだった時)
			if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && 
			    SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiWindow .bgmButton.offButton.gameObject && 
			    guiWindow.bgmButton.GetOnFlag()) {
				
				guiWindow.bgmButton.SetOnFlag(false);
				
				//セーブする
				SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveBGM(0.0f);
				
				//SE鳴らす
				if(guiWindow.seButton.GetOnFlag()){
					Sound.SE.playSE( "ui_touch_cancel_e_my_a_01" );
				}
				
			}
			
			
			

			//戻るボタンがタッチされたら→ゲームメニューに戻る
			if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiWindow.buttonBack) {
				
				//名前判定：(変だったらエラー表示)
				if( GetComponent<NameBox>().CheckName() ){
					
					//何もいれなかったら、zakeraを入力する
					if(GetComponent<NameBox>().GetName().Length == 0){
						// An empty name that passes the check is replaced with this default before
						// leaving.
						GetComponent<NameBox>().SetName("zakera");
					}
					
					//エラーウィンドウ初期化
					guiWindow.warningText.color = Color.white;
					guiWindow.warningText.text = string.Empty;
					//名前入力ボックス消す
					GetComponent<NameBox>().OFF();

					//SE鳴らす
					Sound.SE.playSE( "ui_touch_cancel_e_my_a_01" );

					// Only a valid name leaves Wait; otherwise the state stays and the warning
					// turns red.
					state = eState.Out;
				}else{
					//名前が変だったら初期化
					guiWindow.warningText.color = Color.red;
					guiWindow.warningText.text = "use a~z only";
				}
			}
		}
		
		void Out(){
			
			timer += Time.deltaTime;
			
			Vector3 nowPos = guiWindow.transform.position;
			
			// Moves up at the same speed Appear used, back toward the position captured in Init.
			nowPos.y += ( outPos.y / appearTime ) * Time.deltaTime;
			
			if(timer > appearTime){

				//名前判定
				if( GetComponent<NameBox>().CheckName() ){
					//OKだったらセット
					SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveName( GetComponent<NameBox>().GetName() );
				}else{
					//ダメだったら元の名前で保存
					SingletonMonoBehaviour<SystemManager>.Instance.gameData.SaveName( oldName );
				}


				// Restores the full starting position, including x and z, after the name has been
				// saved.
				nowPos = outPos;
				timer = 0.0f;
				//タイトルへ戻る
				SingletonMonoBehaviour<GameStateManager>.Instance.setGameState(GameStateManager.GAME_STATE.TITLE);
				
			}
			
			
			guiWindow.transform.position = nowPos;
		}


	
	
		
		/// <summary>
		/// The window's position at enable time becomes outPos, the point the slide starts from and
		/// returns to.
		/// </summary>
		public void Init(){

			//GUI初期化
			outPos = guiWindow.transform.position;
			//初期化
			state = eState.Appear;
			//タイマー初期化
			timer = 0.0f;
			//セレクタ初期化
			OptionGUI.SetActive(true);
			
		}



		void OnEnable(){
			Init ();
		}
		
		void OnDisable () {
			
			if(OptionGUI != null){
				OptionGUI.SetActive(false);
			}
		}

	}

}
