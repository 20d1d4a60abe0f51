/*
 * Runs the result screen shown after a play. When the object is enabled, Init fills the score,
 * treasure and best-score widgets for the current play mode and saves records, and Update then
 * steps a small state machine. APEAR slides guiWindow in over m_Apear_Time and WAIT polls the
 * buttons. OUT slides the window back out and, once any fade has gone black or is idle, resets the
 * stage or challenge managers according to m_Select and passes m_NextGameState to
 * GameStateManager. The last-answer button goes through WINOUT and ANSWERWAIT instead, which end
 * back in APEAR, and disabling the object clears the number widgets and hides ResultGUI.
 */
using UnityEngine;
using submit;

namespace zalreren {
	public class ResultManager : SingletonMonoBehaviour<ResultManager> {
		/// <summary>
		/// States of the machine run by Update; each handler sets the state that follows it.
		/// </summary>
		enum RESULT_STATE : int{// 状態
			APEAR,
			WAIT,
			OUT,
			WINOUT,
			ANSWERWAIT,
		};
		[SerializeField]
		private float m_Apear_Time = 0.2f; // 二画面の移動時間
		/// <summary>
		/// Scale of the share icon while held, as a factor of its default size: (1,1,1) becomes
		/// (0.8,0.8,0.8).
		/// </summary>
		private const float twitterPushedSizeRate = 0.8f;

		[SerializeField]
		private Color nextDisableColor;

		public GameObject ResultGUI;
		public GameObject guiWindow;
		public GameObject guiRetry;
		public GameObject guiTitle;
		public GameObject guiRanking;
		public GameObject guiScore;
		public GameObject guiTreasure;
		public GameObject guiBestScore;
		public GameObject guiBestTreasure;
		public GameObject guiStageSelect;
		public GameObject guiLastAnswer;
		public GameObject guiTwitter;
		public GameObject guiNext;

		[SerializeField]
		private RESULT_STATE m_NowState;
		private float m_StateTimer; // 各状態の経過時間
		/// <summary>
		/// Window position taken at Init and used as the hidden start point; its y sets the slide
		/// distance, and OUT and WINOUT snap back to it.
		/// </summary>
		private Vector3 m_OutPos;
		private GameStateManager.GAME_STATE m_NextGameState;

		[SerializeField]
		private GameObject Ranking; // RankingManager用

		/// <summary>
		/// Action picked in WAIT and read by the switch in OUT: 0 is retry or next, 1 is title, 2
		/// is stage select or last answer, and -1 resets nothing.
		/// </summary>
		private int m_Select;
		/// <summary>
		/// Stays true until WINOUT or OnDisable clears it; it limits the score sound to the first
		/// slide-in after gameplay.
		/// </summary>
		private bool isFirst = true;
		/// <summary>
		/// Set by the Next button so that OUT moves on to the following stage after the same reset
		/// a retry does.
		/// </summary>
		private bool isSelectedNext = false;

		/// <summary>
		/// Tracks a press on the share icon that has not yet been released.
		/// </summary>
		private bool isPushedTwitterIcon = false;

		private Vector3 twitterDefaultSize;
		// ここからゲーム実体

		void Awake(){
			// Singleton guard: any second instance destroys its own object, and the first one
			// survives scene loads.
			if (this != Instance) {
				Destroy( this.gameObject );
				return;
			}
			
			DontDestroyOnLoad( this.gameObject );

			// Read once here so that Init and the release handling can restore the icon after it
			// shrinks.
			twitterDefaultSize = guiTwitter.transform.localScale;
		}
	
		// Use this for initialization
		void Start () {
		
		}
	
		// Update is called once per frame
		void Update () {
			
			// Runs exactly one state handler per frame.
			switch( m_NowState ) {
			case RESULT_STATE.APEAR:
				Apear();
				break;
			case RESULT_STATE.WAIT:
				Wait();
				break;
			case RESULT_STATE.OUT:
				Out();
				break;
			case RESULT_STATE.WINOUT:
				WinOut();
				break;
			case RESULT_STATE.ANSWERWAIT:
				AnswerWait();
				break;
			}
		}

		/// <summary>
		/// Called from OnEnable. It resets the slide and selection state first, then fills the
		/// widgets for the play mode.
		/// </summary>
		public void Init() {
			isFirst = true;

			m_Select = -1;
			
			// The window must be at its hidden position when this runs, because that position
			// becomes the slide start point and target.
			m_OutPos = guiWindow.transform.position;

			m_NowState = RESULT_STATE.APEAR;
			
			m_StateTimer = 0.0f;

			isSelectedNext = false;

			isPushedTwitterIcon = false;
			guiTwitter.transform.localScale = twitterDefaultSize;

			// Coming back from the ranking screen skips all recomputing and saving; OnDisable
			// leaves the numbers alone when leaving for ranking, so the old values still show.
			if( SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() == GameStateManager.GAME_STATE.RANKING ) {
				ResultGUI.SetActive(true);
				return;
			}
			if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS ) {

				PopupWindow.Instance.DisplayPopupWindow();

				// This runs before setBestScore below, so the high-score popup compares against
				// the previous best rather than the new one.
				if( (int)SingletonMonoBehaviour<Player>.Instance.score > Ranking.GetComponent<GameData>().getMyBestScore() ) {
					PopupWindow.Instance.DisplayPopupWindowHighScore();
				}

				guiLastAnswer.SetActive(true);
				guiRanking.SetActive(true);
				guiBestTreasure.SetActive(true);
				guiStageSelect.SetActive(false);

				guiNext.SetActive(false); // エンドレスのときは無条件に消す

				guiTwitter.SetActive(true);

				guiTreasure.GetComponent<GUINumber>().SetScore(SingletonMonoBehaviour<StageManager>.Instance.totalRoomCount);
				// The best values are stored first, so the two best widgets below read back the
				// updated record.
				Ranking.GetComponent<GameData>().setBestScore((int)SingletonMonoBehaviour<Player>.Instance.score,SingletonMonoBehaviour<StageManager>.Instance.totalRoomCount);
				guiBestScore.GetComponent<GUINumber>().SetScore(Ranking.GetComponent<GameData>().getMyBestScore());
				guiBestTreasure.GetComponent<GUINumber>().SetScore(Ranking.GetComponent<GameData>().getMyBestTreasure());
				Ranking.GetComponent<GameData>().setRank((int)SingletonMonoBehaviour<Player>.Instance.score);

				guiTreasure.GetComponent<GUINumber>().SetScore(SingletonMonoBehaviour<StageManager>.Instance.totalRoomCount);

			}else if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {

				guiRanking.SetActive(false);
				guiBestTreasure.SetActive(false);
				guiStageSelect.SetActive(true);

				guiTwitter.SetActive(false);

				// ステージクリアの場合
				Debug.Log( SingletonMonoBehaviour<ChallengeManager>.Instance.nowRoom + " " + SingletonMonoBehaviour<ChallengeManager>.Instance.roomToClear );
				// nowRoom - 1 is taken as rooms finished, and fewer than roomToClear means not
				// cleared. With nowRoom 3 and roomToClear 5, 2 < 5, so the last answer shows and
				// Next is greyed and untouchable.
				if( SingletonMonoBehaviour<ChallengeManager>.Instance.nowRoom - 1 < SingletonMonoBehaviour<ChallengeManager>.Instance.roomToClear ) { // ステージ格納済み
					guiLastAnswer.SetActive(true);
					guiNext.SetActive(true);
					guiNext.GetComponent<SpriteRenderer>().color = nextDisableColor;
					guiNext.GetComponent<Collider>().enabled = false;
				}else { // ステージクリア
					guiLastAnswer.SetActive(false);
					// Next is enabled only while the selected stage number is below the count of
					// configured levels. With 5 levels, 4 enables it and 5 disables it, which
					// keeps OUT's index stageNum - 1 within the array after the increment.
					if( SingletonMonoBehaviour<StageSelectManager>.Instance.selectedStageNum < SingletonMonoBehaviour<StageSelectManager>.Instance.challengLevelAdjuster.GetComponent<sub_ChallengeLevelAdjuster>().stageLevel.Length ) { // 次のステージあり
						guiNext.SetActive(true);
						guiNext.GetComponent<SpriteRenderer>().color = Color.white;
						guiNext.GetComponent<Collider>().enabled = true;
					}else { // 次のステージなし（ゲーム全体クリア時
						guiNext.SetActive(true);
						guiNext.GetComponent<SpriteRenderer>().color = nextDisableColor;
						guiNext.GetComponent<Collider>().enabled = false;
					}
				}

				// Progress is saved only on a clear, and only when nowStage + 1 exceeds the stored
				// clear count. For example, stored 2 and nowStage 2 gives 3 > 2, so it saves
				// Max(2, 2) = 2 and 3.
				if( SingletonMonoBehaviour<ChallengeManager>.Instance.nowRoom - 1 >= SingletonMonoBehaviour<ChallengeManager>.Instance.roomToClear && SingletonMonoBehaviour<ChallengeManager>.Instance.nowStage+1 > 
						SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getClearStageNum()) {
					int clearStageNum = SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getClearStageNum();
					SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().SaveClearStageNum( Mathf.Max( SingletonMonoBehaviour<ChallengeManager>.Instance.nowStage, clearStageNum ), SingletonMonoBehaviour<ChallengeManager>.Instance.nowStage+1 );
				}
				// The score is stored under key nowStage + 1 whether or not the stage was cleared;
				// the best-score widget below reads the same key.
				SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().setChallengeScore( (int)SingletonMonoBehaviour<Player>.Instance.score, SingletonMonoBehaviour<ChallengeManager>.Instance.nowStage+1 );
				
				guiTreasure.GetComponent<GUINumber>().SetScore(SingletonMonoBehaviour<ChallengeManager>.Instance.totalRoomCount);
				guiBestScore.GetComponent<GUINumber>().SetScore(Ranking.GetComponent<GameData>().getChallengeScore(SingletonMonoBehaviour<ChallengeManager>.Instance.nowStage+1));
			}
			
			ResultGUI.SetActive(true);

			return;
		}
		
		/// <summary>
		/// Moves the window by m_OutPos.y / m_Apear_Time per second, so it covers m_OutPos.y in
		/// m_Apear_Time. With y 10 and 0.2 s, that is 50 units a second downward.
		/// </summary>
		private void Apear(){
			m_StateTimer += Time.deltaTime;

			Vector3 pos;
			pos = guiWindow.transform.position;
			
			pos.y -= m_OutPos.y / m_Apear_Time * Time.deltaTime;
			
			// Snapping y to 0 removes the overshoot from the last frame step before the score is
			// shown and WAIT begins.
			if( m_StateTimer > m_Apear_Time ){
				pos.y = 0.0f;
				m_StateTimer = 0.0f;
				m_NowState = RESULT_STATE.WAIT;
				guiScore.GetComponent<GUINumber>().SetScore(SingletonMonoBehaviour<Player>.Instance.score);

				if( isFirst && SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() == GameStateManager.GAME_STATE.GAME && SingletonMonoBehaviour<Player>.Instance.score > 0 ) {
					Sound.SE.playSE("ui_telop_result_score_my_d_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SCORE);
				}
			}
			
			guiWindow.transform.position = pos;
		}

		private void Wait() {
			// All button input is ignored while a popup is showing.
			if( PopupWindow.Instance.IsPopupWindow() ) return;
			
			// Each button block sets m_Select, the next game state and OUT. Retry, title, stage
			// select and next also start a fade and reset the last gimmick of the active mode.
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiRetry ) {
				Sound.SE.playSE("ui_touch_enter_my_f_01");
				
				m_Select = 0;

				SingletonMonoBehaviour<FadeManager>.Instance.Fade();
				SingletonMonoBehaviour<GameStateManager>.Instance.setisRetry(true);
				
				if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
					SingletonMonoBehaviour<ChallengeManager>.Instance.InitLastGimmick();
				}else {
					SingletonMonoBehaviour<StageManager>.Instance.InitLastGimmick();
				}
				
				m_NowState = RESULT_STATE.OUT;
				m_NextGameState = GameStateManager.GAME_STATE.GAME;

				PopupWindow.Instance.StopPopupWindow();
			}

			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiTitle ) {
				if( PopupWindow.Instance ) {
					if( PopupWindow.Instance.IsPopupWindow() ) return;
					PopupWindow.Instance.StopPopupWindow();
				}
				
				Sound.SE.playSE("ui_touch_enter_my_f_01");
				Sound.BGM.stopBGM("m01_stage_arabian_intro_loop_sus");

				m_Select = 1;
				
				SingletonMonoBehaviour<FadeManager>.Instance.Fade();
				
				if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
					SingletonMonoBehaviour<ChallengeManager>.Instance.InitLastGimmick();
				}else {
					SingletonMonoBehaviour<StageManager>.Instance.InitLastGimmick();
				}

				m_NowState = RESULT_STATE.OUT;
				m_NextGameState = GameStateManager.GAME_STATE.TITLE;

				PopupWindow.Instance.StopPopupWindow();
			}

			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiStageSelect ) {
				if( PopupWindow.Instance ) {
					if( PopupWindow.Instance.IsPopupWindow() ) return;
					PopupWindow.Instance.StopPopupWindow();
				}
				
				SingletonMonoBehaviour<FadeManager>.Instance.Fade();
				m_Select = 2;

				Sound.SE.playSE("ui_touch_enter_my_f_01");

				m_NowState = RESULT_STATE.OUT;
				
				if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
					SingletonMonoBehaviour<ChallengeManager>.Instance.InitLastGimmick();
				}else {
					SingletonMonoBehaviour<StageManager>.Instance.InitLastGimmick();
				}

				m_NextGameState = GameStateManager.GAME_STATE.STAGE_SELECT;

				PopupWindow.Instance.StopPopupWindow();
			}

			// The last-answer button starts no fade and sets no next game state. WINOUT only moves
			// the window away so the answer can be seen.
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiLastAnswer ) {
				if( PopupWindow.Instance ) {
					if( PopupWindow.Instance.IsPopupWindow() ) return;
					PopupWindow.Instance.StopPopupWindow();
				}
				
				m_Select = 2;
				if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
					SingletonMonoBehaviour<ChallengeManager>.Instance.ShowLastAnswer();
				}else {
					SingletonMonoBehaviour<StageManager>.Instance.ShowLastAnswer();
				}
				Sound.SE.playSE("ui_touch_enter_my_f_01"); // AnswerWaitからAPEARに戻ったときのみキャンセルSEを再生
				m_NowState = RESULT_STATE.WINOUT;

				PopupWindow.Instance.StopPopupWindow();
			}

			// The ranking button leaves m_Select at -1, so OUT resets nothing, and it starts no
			// fade, so OUT can move on as soon as its timer runs out.
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiRanking ) {
				if( PopupWindow.Instance ) {
					if( PopupWindow.Instance.IsPopupWindow() ) return;
					PopupWindow.Instance.StopPopupWindow();
				}
				
				m_Select = -1;
				Sound.SE.playSE("ui_touch_enter_my_f_01");
				m_NowState = RESULT_STATE.OUT;
				m_NextGameState = GameStateManager.GAME_STATE.RANKING;

				PopupWindow.Instance.StopPopupWindow();
			}

			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiNext ) {
				if( PopupWindow.Instance ) {
					if( PopupWindow.Instance.IsPopupWindow() ) return;
					PopupWindow.Instance.StopPopupWindow();
				}

				Sound.SE.playSE("ui_touch_enter_my_f_01");

				m_Select = 0;

				SingletonMonoBehaviour<FadeManager>.Instance.Fade();
				SingletonMonoBehaviour<GameStateManager>.Instance.setisRetry(true);
				
				if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
					SingletonMonoBehaviour<ChallengeManager>.Instance.InitLastGimmick();
				}else {
					SingletonMonoBehaviour<StageManager>.Instance.InitLastGimmick();
				}
				
				m_NowState = RESULT_STATE.OUT;
				m_NextGameState = GameStateManager.GAME_STATE.GAME;
				isSelectedNext = true;

				PopupWindow.Instance.StopPopupWindow();
			}

			// A press shrinks the icon. Moving off the icon while holding (the last branch)
			// restores it without sending, and a TouchUp while still pressed sends the message.
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiTwitter && !isPushedTwitterIcon) {
				isPushedTwitterIcon = true;
				guiTwitter.transform.localScale = twitterPushedSizeRate * twitterDefaultSize;
			}else if( SingletonMonoBehaviour<InputManager>.Instance.TouchUp && isPushedTwitterIcon) {
				string p1 = "無料アプリ「アルザケラ　-記憶の迷宮-」エンドレスモード：スコア";
				string p2 = "点を獲得！\nあなたの記憶力はどこまで続きますか？\n公式→http://official.example/ #つくれん #アルザケラ #FENNEFEN";
				// The message is the two fixed parts with the score, cut to an integer, between
				// them.
				string message = p1+((int)SingletonMonoBehaviour<Player>.Instance.score).ToString()+p2;
				
				Debug.Log("Tweet\n" + message);
				TwitterUtility.tweet(message);
				
				isPushedTwitterIcon = false;
				guiTwitter.transform.localScale = twitterDefaultSize;

				PopupWindow.Instance.StopPopupWindow();
			}else if( isPushedTwitterIcon && SingletonMonoBehaviour<InputManager>.Instance.CurrentTouchPosObject() != guiTwitter ) {
				isPushedTwitterIcon = false;
				guiTwitter.transform.localScale = twitterDefaultSize;
			}
		}
		
		/// <summary>
		/// Mirrors Apear, moving up. The hand-off waits both for the timer and for the fade to be
		/// black or not running, so the resets happen out of view; until then the window keeps
		/// moving and the timer keeps counting.
		/// </summary>
		private void Out(){
			m_StateTimer += Time.deltaTime;

			Vector3 pos;
			pos = guiWindow.transform.position;
			
			pos.y += m_OutPos.y / m_Apear_Time * Time.deltaTime;
			
			if( m_StateTimer > m_Apear_Time ){
				if( SingletonMonoBehaviour<FadeManager>.Instance.isBlackout() || !SingletonMonoBehaviour<FadeManager>.Instance.isFade() ) {
					// m_Select picks which managers are reset before the state change.
					switch( m_Select ){
					case 0:
						Sound.SE.fadeOutPrepare("ui_telop_result_bad_my_b_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SE_RESULT_FAIL,0.0f,0.3f);
						Sound.SE.fadeOutPrepare("ui_telop_result_good_my_b_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SE_RESULT_CLEAR,0.0f,0.3f);
						SingletonMonoBehaviour<GameStateManager>.Instance.ResetPauseCounter();
						if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS ) {
							SingletonMonoBehaviour<StageManager>.Instance.InitAllGimmick();
							SingletonMonoBehaviour<StageManager>.Instance.ResetThis();
						}else if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
							SingletonMonoBehaviour<ChallengeManager>.Instance.InitAllGimmick();
							SingletonMonoBehaviour<ChallengeManager>.Instance.Retry();
						}
						SingletonMonoBehaviour<GameStateManager>.Instance.setisRetry(true);

						if( isSelectedNext ) { // その次のステージ
							isSelectedNext = false;
							
							if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
								// Pre-increments the shared selected stage, then indexes from
								// zero: selectedStageNum 2 becomes 3, which loads stageLevel[2]
								// and calls setStage with 2.
								int stageNum = ++SingletonMonoBehaviour<StageSelectManager>.Instance.selectedStageNum;
								sub_StageLevel lv = SingletonMonoBehaviour<StageSelectManager>.Instance.challengLevelAdjuster.GetComponent<sub_ChallengeLevelAdjuster>().stageLevel[stageNum-1];
								
								SingletonMonoBehaviour<ChallengeManager>.Instance.setStage( lv, stageNum-1 );
								
							}
						}
						break;
					case 1:
						Sound.SE.fadeOutPrepare("ui_telop_result_bad_my_b_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SE_RESULT_FAIL,0.0f,0.3f);
						Sound.SE.fadeOutPrepare("ui_telop_result_good_my_b_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SE_RESULT_CLEAR,0.0f,0.3f);
						SingletonMonoBehaviour<GameStateManager>.Instance.ResetPauseCounter();
						if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS ) {
							SingletonMonoBehaviour<StageManager>.Instance.InitAllGimmick();
							SingletonMonoBehaviour<StageManager>.Instance.ResetThis();
						}else if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
							SingletonMonoBehaviour<ChallengeManager>.Instance.InitAllGimmick();
							SingletonMonoBehaviour<ChallengeManager>.Instance.ResetThis();						
						}
						break;
					// Case 2 always resets ChallengeManager, even in endless mode.
					case 2:
						Sound.SE.fadeOutPrepare("ui_telop_result_bad_my_b_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SE_RESULT_FAIL,0.0f,0.3f);
						Sound.SE.fadeOutPrepare("ui_telop_result_good_my_b_01",SingletonMonoBehaviour<SystemManager>.Instance.VOL_SE_RESULT_CLEAR,0.0f,0.3f);
						SingletonMonoBehaviour<GameStateManager>.Instance.ResetPauseCounter();
						SingletonMonoBehaviour<ChallengeManager>.Instance.InitAllGimmick();
						SingletonMonoBehaviour<ChallengeManager>.Instance.ResetThis();
						break;
					}
					
					// After snapping back to the hidden position, m_NowState stays OUT; the next
					// Init sets it to APEAR again.
					pos = m_OutPos;
					m_StateTimer = 0.0f;
					SingletonMonoBehaviour<GameStateManager>.Instance.setGameState( m_NextGameState );
				}
			}
			
			guiWindow.transform.position = pos;
		}
		
		/// <summary>
		/// Same slide as Out but with no fade wait; it ends in ANSWERWAIT and clears isFirst so the
		/// score sound does not replay when APEAR runs again.
		/// </summary>
		private void WinOut(){
			m_StateTimer += Time.deltaTime;

			Vector3 pos;
			pos = guiWindow.transform.position;
			
			pos.y += m_OutPos.y / m_Apear_Time * Time.deltaTime;
			
			if( m_StateTimer > m_Apear_Time ){
				isFirst = false;
				m_NowState = RESULT_STATE.ANSWERWAIT;
				pos = m_OutPos;
				m_StateTimer = 0.0f;
			}
			
			guiWindow.transform.position = pos;
		}
		
		/// <summary>
		/// Any touch hides the answer and restarts APEAR. WinOut reset the timer and left the
		/// window at m_OutPos, so the slide back in starts cleanly.
		/// </summary>
		private void AnswerWait(){
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown ) {
			
				if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE ) {
					SingletonMonoBehaviour<ChallengeManager>.Instance.HideLastAnswer();
				}else {
					SingletonMonoBehaviour<StageManager>.Instance.HideLastAnswer();
				}
				Sound.SE.playSE("ui_touch_cancel_e_my_a_01");
				m_NowState = RESULT_STATE.APEAR;
			}
		}

		/// <summary>
		/// Every enable rebuilds the screen through Init.
		/// </summary>
		void OnEnable() {
			Init();
		}

		void OnDisable() {
			isFirst = false;

			if( ResultGUI != null ) {
				// Numbers are kept when leaving for ranking, because the ranking shortcut in Init
				// shows them again without refilling them.
				if( m_NextGameState != GameStateManager.GAME_STATE.RANKING ) {
					guiTreasure.GetComponent<GUINumber>().ResetThis();
					guiScore.GetComponent<GUINumber>().ResetThis();
				}
				ResultGUI.SetActive(false);
			}
		}

	}
}
