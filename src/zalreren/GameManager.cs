/*
 * Shows the in-game GUI and sets up its pause lamp each time this persistent single instance is
 * enabled, and hides the GUI again when it is disabled. Whether pause is usable depends on the
 * pause count, the retry flag and the previous game state, all read from the game state manager.
 * With no pauses left, the music also crossfades from the title track to the stage track over one
 * second.
 */
using UnityEngine;


namespace zalreren
{
	public class GameManager : SingletonMonoBehaviour<GameManager> {

		public GameObject gameGUI;

		void Awake () {
			//シングルトンの宣言
			if( this != SingletonMonoBehaviour<GameManager>.Instance ){
				Destroy (this.gameObject);
				return;
			}
			
			DontDestroyOnLoad (this.gameObject);
		}

		public void Init () {
			
			//GUIのオンオフを全部行う
			gameGUI.SetActive(true);
			
			//ポーズ数が0だったらポーズボタンにバツ印をつける
			//ゲームスタートでポーズが開いてしまった時は無効にする
			if(SingletonMonoBehaviour<GameStateManager>.Instance.getPauseCount() <= 0){
				gameGUI.transform.FindChild("Pause_Lamp").GetComponent<GUIPause>().setPossible(false);
				
				Sound.BGM.fadeOutPrepare( "m00_title_arabian_intro_loop_sus", SingletonMonoBehaviour<SystemManager>.Instance.VOL_BGM_TITLE, 0f, 1.0f);
				Sound.BGM.fadeInPrepare( "m01_stage_arabian_intro_loop_sus", 0.0f, SingletonMonoBehaviour<SystemManager>.Instance.VOL_BGM_STAGE, 1.0f);
				Sound.BGM.playBGM( "m01_stage_arabian_intro_loop_sus" );
				
			}else{
				//リトライ成功したら
				if(!SingletonMonoBehaviour<GameStateManager>.Instance.getisRetry()){
					GameObject pauseObject = gameGUI.transform.FindChild("Pause_Lamp").gameObject;
					pauseObject.GetComponent<GUIPause>().setPossible(true);
					pauseObject.GetComponent<GUIPause>().Glow();
					
				}
				
			}
			
			
			//ポーズの戻り値がCLOSEの場合Pauseボタンを光らせる
			if(SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.PAUSE){
				
				GameObject pauseObject = gameGUI.transform.FindChild("Pause_Lamp").gameObject;
				pauseObject.GetComponent<GUIPause>().setPossible(false);
				pauseObject.GetComponent<GUIPause>().Glow();
			}
		}



		void OnEnable(){
			Init ();
		}


		void OnDisable () {
			
			if(gameGUI != null){
				gameGUI.transform.FindChild("Pause_Lamp").GetComponent<GUIPause>().setPossible(false);
				gameGUI.SetActive(false);
			}
		}

		//ポーズが使用できるかどうか
		public bool getPausePossible(){
			
			return gameGUI.transform.FindChild("Pause_Lamp").GetComponent<GUIPause>().getPossible();
		}
		
	}
}
