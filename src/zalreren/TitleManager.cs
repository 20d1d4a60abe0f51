using UnityEngine;

namespace zalreren
{
	/// <summary>
	/// Runs the title screen as a persistent singleton. Start finds the six buttons by name under
	/// guiTitle. After a short start delay, Update waits for a touch on one of them, records the
	/// next play mode and game state, and plays the select sound and animation. After 0.35 s it
	/// enters Out, where StartGame sets the recorded game state. OnEnable calls Init, which resets
	/// to Wait and restarts the title music unless returning from a sub-screen.
	/// </summary>
	public class TitleManager : SingletonMonoBehaviour<TitleManager>
	{
		enum eState {
			Wait = 0,
			Out,
		}

		public GameObject	guiTitle;

		private GameObject	guiEndless;
		private GameObject	guiChallenge;
		private GameObject	guiRanking;
		private GameObject	guiOption;
		private GameObject	guiCredit;
		private GameObject	guiHelp;

		private eState	state;
		private PLAY_MODE nextPlayMode;
		private GameStateManager.GAME_STATE nextState;
		public float fadeOutTime = 1.0f;

		/// <summary>
		/// Input is ignored until this reaches 0; Init doesn't reset it, so only the first entry
		/// waits 0.2 s.
		/// </summary>
		private float timer = 0.2f;

		private void Awake( ) {
			if( this != Instance ) {	//自分が本体(Instanceが持ってるもの)でなければ...
				Destroy( gameObject );	//自分を破壊して終了
				return;
			}
			DontDestroyOnLoad( gameObject );
		}

		void Start( ) {
			guiTitle.SetActive( true );

			// Each name must match a child of guiTitle, or the .gameObject access fails.
			guiEndless	= guiTitle.transform.FindChild("Title_Endless").gameObject;
			guiChallenge= guiTitle.transform.FindChild("Title_Challenge").gameObject;

			guiRanking	= guiTitle.transform.FindChild("Icon_Ranking").gameObject;
			guiOption	= guiTitle.transform.FindChild("Icon_Option").gameObject;
			guiCredit	= guiTitle.transform.FindChild("sub_Icon_Credit").gameObject;
			guiHelp		= guiTitle.transform.FindChild("sub_Icon_Help").gameObject;
		}

		void Update( ) {
			timer -= Time.deltaTime;
			if( timer > 0 )
				return ;

			switch( state ) {
				case eState.Wait:
					if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown ) {
						// Only Endless and Challenge set a play mode; the other buttons keep the
						// mode Init set to UNDECIDE.
						if( SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiEndless ) {
							nextPlayMode = PLAY_MODE.ENDLESS;
							SingletonMonoBehaviour<SystemManager>.Instance.setNowPlayMode( nextPlayMode );
							nextState = GameStateManager.GAME_STATE.GAME;
							SetAnim( guiEndless );
						}
						if( SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiChallenge ) {
							nextPlayMode = PLAY_MODE.CHALLENGE;
							SingletonMonoBehaviour<SystemManager>.Instance.setNowPlayMode( nextPlayMode );
							nextState = GameStateManager.GAME_STATE.STAGE_SELECT;
							SetAnim( guiChallenge );
						}
						if( SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiRanking ) {
							nextState = GameStateManager.GAME_STATE.RANKING;
							SetAnim( guiRanking );
						}
						if( SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiOption ) {
							nextState = GameStateManager.GAME_STATE.OPTION;
							SetAnim( guiOption );
						}
						if( SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiCredit ) {
							nextState = GameStateManager.GAME_STATE.CREDIT;
							SetAnim( guiCredit );
						}
						if( SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiHelp ) {
							nextState = GameStateManager.GAME_STATE.HELP;
							SetAnim( guiHelp );
						}
					}
					break;
				case eState.Out:
					// StartGame repeats on every frame while the state is Out; only Init sets the
					// state back to Wait.
					StartGame();
					break;
			}
		}

		void SetAnim(GameObject gui) {
			Sound.SE.playSE( "ui_touch_enter_my_f_01" );
			gui.GetComponent<Animator>().SetTrigger( "Select" );
			timer = 0.35f;
			state = eState.Out;
		}

		void StartGame( ) {
			// StageManager is prepared only for endless mode; challenge mode goes to stage select
			// instead.
			if (nextPlayMode == PLAY_MODE.ENDLESS)
				SingletonMonoBehaviour<StageManager>.Instance.init();
			SingletonMonoBehaviour<GameStateManager>.Instance.setGameState( nextState );
		}

		public void Init( ) {
			guiTitle.SetActive( true );
			state = eState.Wait;
			nextPlayMode = PLAY_MODE.UNDECIDE;

			// On return from options, ranking, credits, help or stage select the music is left as
			// it is; otherwise the stage music fades out and the title music fades in over
			// fadeOutTime.
			if (SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.OPTION &&
			    SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.RANKING &&
			    SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.CREDIT &&
			    SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.HELP &&
			    SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.STAGE_SELECT) {
				Sound.BGM.fadeOutPrepare("m01_stage_arabian_intro_loop_sus", SingletonMonoBehaviour<SystemManager>.Instance.VOL_BGM_STAGE, 0.0f, fadeOutTime);
				Sound.BGM.fadeInPrepare("m00_title_arabian_intro_loop_sus", 0, SingletonMonoBehaviour<SystemManager>.Instance.VOL_BGM_TITLE, fadeOutTime);
				Sound.BGM.playBGM("m00_title_arabian_intro_loop_sus", false);
			}
		}
		
		void OnEnable() {
			// On first enable this runs before Start; Init uses none of the buttons Start looks
			// up.
			Init();
		}

		void OnDisable() {
			if( guiTitle != null )
				guiTitle.SetActive( false );
		}
	}
}
