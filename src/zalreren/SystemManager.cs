/*
 * Holds global game settings as a persistent singleton: level, play mode, cached sound volumes and
 * the GameData reference. Start reads the default BGM and SE volumes so other screens can fade
 * back to them. When the app pauses or loses focus, pause() sets Time.timeScale to 0. During play
 * it either switches to PAUSE at once or, when GameManager says pausing is not possible, sets a
 * reservation. LateUpdate carries out a reserved pause once it becomes possible.
 */
using UnityEngine;

namespace zalreren {
	public class SystemManager : SingletonMonoBehaviour<SystemManager>
	{
		// Inspector
		[SerializeField] private int	m_NowGameLevel;		// 現在のゲームレベル
		[SerializeField] private bool	m_isPauseReserv;	// ポーズ予約
		[SerializeField] private PLAY_MODE	m_NowPlayMode;		// 現在のゲームモード
		[SerializeField] private GameObject m_Lamp;
		public GameData gameData;
		public float VOL_BGM_TITLE;
		public float VOL_BGM_STAGE;
		public float VOL_SCORE;
		public float VOL_SE_RESULT_FAIL;
		public float VOL_SE_RESULT_CLEAR;
		SoundEnvInterface mSoundEnvInterface;

		// Inspector 起動中アクセスなし
		[SerializeField] private bool	m_isActive				= true;	// アクティブ中か
		[SerializeField] private int	m_StartGameLevel		= 1;	// ゲームスタート時のレベル

		/// <summary>
		/// Write-only, so other code can set or clear a pause reservation.
		/// </summary>
		public bool isPauseReserv {
			set { m_isPauseReserv = value; }
		}

		void Awake()
		{
			if( this != Instance ) {	// 自分が本体(Instanceが持ってるもの)でなければ...
				Destroy( gameObject );	// 自分を破壊して終了
				return;
			}
			DontDestroyOnLoad( gameObject );
		}

		void Start( )
		{
			// These are the sounds' default volumes, used as fade targets by the title and
			// stage-select screens.
			VOL_SE_RESULT_FAIL = Sound.SE.getVolume("ui_telop_result_bad_my_b_01");
			VOL_SE_RESULT_CLEAR = Sound.SE.getVolume("ui_telop_result_good_my_b_01");
			VOL_SCORE = Sound.SE.getVolume("ui_telop_result_score_my_d_01");

			VOL_BGM_STAGE = Sound.BGM.getVolume("m01_stage_arabian_intro_loop_sus");
			VOL_BGM_TITLE = Sound.BGM.getVolume("m00_title_arabian_intro_loop_sus");

			gameData = GameObject.Find("GameData").GetComponent<GameData>();

			// 初期化
			Init( );
			// Looked up after Init; OnApplicationPause repeats this lookup if the field is still
			// unset.
			mSoundEnvInterface = GameObject.Find("SoundEnvInterface").GetComponent<SoundEnvInterface>();
		}

		private void Init( ) {
			m_NowPlayMode = PLAY_MODE.UNDECIDE;
			m_NowGameLevel = m_StartGameLevel;
			m_isPauseReserv = false;
		}

		// Update is called once per frame
		void LateUpdate( ) {
			// アイテム使用時のポーズ予約時にポーズを行うことが可能かを判断
			// (予約かつ、ゲームのアップデート済みの場合はほぼリアルタイムでポーズ出来ない事の判断が出来る)
			if( SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() 
				== GameStateManager.GAME_STATE.GAME &&
				m_isPauseReserv &&
				SingletonMonoBehaviour<GameManager>.Instance.GetComponent<GameManager>().getPausePossible() ) {
				// Same steps as the immediate branch of pause(); the reservation is cleared so the
				// pause happens once, and timeScale was already set to 0 when it was reserved.
				m_Lamp.GetComponent<GUIPause>().setPossible(false);
				Sound.SE.playSE("fx_smoke_my_a_01");
				m_isPauseReserv = false;
				SingletonMonoBehaviour<GameStateManager>.Instance.setGameState( GameStateManager.GAME_STATE.PAUSE );
			}
		}

		void OnApplicationQuit() {
		}

		void OnApplicationPause( bool pauseStatus ) {
			// Looked up again when unset, so this handler doesn't depend on Start having run.
			if (!mSoundEnvInterface) {
				mSoundEnvInterface = GameObject.Find("SoundEnvInterface").GetComponent<SoundEnvInterface>();
			}
			mSoundEnvInterface.OnApplicationPauseAdd (pauseStatus);
			if( pauseStatus ) {
				pause( );
			}else{
				resume( );
			}
		}

		void OnApplicationFocus( bool focusStatus ) {
			// Losing focus pauses just as OnApplicationPause does, and m_isActive records it for
			// isActive.
			if( !focusStatus ){
				m_isActive = false;
				pause( );
			}else{
				m_isActive = true;
				resume( );
			}
		}

		void OnGUI( ) {

		}

		private void pause( ) {
			if( SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() 
				== GameStateManager.GAME_STATE.GAME ) {
				if( SingletonMonoBehaviour<GameManager>.Instance.GetComponent<GameManager>().getPausePossible() ) {
					m_Lamp.GetComponent<GUIPause>().setPossible(false);
					Sound.SE.playSE("fx_smoke_my_a_01");
					SingletonMonoBehaviour<GameStateManager>.Instance.setGameState( GameStateManager.GAME_STATE.PAUSE );
				}
				else {
					m_isPauseReserv = true;
				}
			}
			// Set in every game state, so timed logic elsewhere stops too until resume sets it
			// back to 1.
			Time.timeScale = 0.0f;
		}

		private void resume( ) {
			Time.timeScale = 1.0f;
		}

		public void AddGameLevel( int value ) {
			m_NowGameLevel += value;
		}
		/// <summary>
		/// アクティブ中かどうかを返す
		/// </summary>
		/// <returns>The active.</returns>

		public bool isActive( ) {
			if( m_isActive ){
				return true;			
			}
			return false;
		}
		/// <summary>
		/// ゲームレベルを返す
		/// </summary>
		/// <returns>The now game level.</returns>

		public int getNowGameLevel() { return m_NowGameLevel; }
		/// <summary>
		/// 今のゲームモードを返す
		/// </summary>
		/// <returns>The now play mode.</returns>

		public PLAY_MODE getNowPlayMode() { return m_NowPlayMode; }
		public void setNowGameLevel(int value) { m_NowGameLevel = value; }
		/// <summary>
		/// 現在のプレイモードを変える
		/// </summary>
		/// <param name="set">Set.</param>
		public void setNowPlayMode( PLAY_MODE set ) { m_NowPlayMode = set; }
	}
}
