/*
 * Runs the stage-select window as a persistent singleton with a per-frame state machine. OnEnable
 * places the scrolling stage list from the cleared-stage count and calls Init, which takes the
 * window's current position as its off-screen point, clears the selection and fills each stage
 * button. Update then dispatches on m_NowState. Apear slides the window down to y 0. Wait reads
 * touches to go back, scroll or start a stage. The two Out states slide the window back up and
 * hand control to GameStateManager.
 */
using UnityEngine;

namespace zalreren
{
	public class StageSelectManager : SingletonMonoBehaviour<StageSelectManager>
	{
		/// <summary>
		/// MOVE is a finger drag of the list and MOVE_HOLD is an arrow being held; both OUT states
		/// end by setting WAIT again.
		/// </summary>
		public enum SELECT_STATE {
			APEAR = 0,		//出現
			WAIT,			//待機
			OUT_TO_GAME,
			OUT_TO_TITLE,
			MOVE,
			MOVE_HOLD,
		}
		private enum eDirect {  // スクロール方向
			NON=0,
			UP,DOWN,
		};

		[SerializeField]
		private SELECT_STATE m_NowState;	//現在の状態
		[SerializeField]
		private float m_Apear_Time = 0.4f;		//出現にかかる時間
		private float m_StateTimer;	//状態用の時間計算

		/// <summary>
		/// Set by Init from the window's position; Apear slides from its y down to 0, and both Out
		/// states slide back and snap to it.
		/// </summary>
		private Vector3 m_OutPos;
		private Vector3 firstPos = new Vector3(0,-0.2f,0);
		public bool isSelectedStage;
		/// <summary>
		/// Stage numbers start at 1, as given to the buttons by Init; -1 means nothing is picked.
		/// </summary>
		public int selectedStageNum;	// チャレンジモードのステージを格納する変数
		public int pushNumM;		// チャレンジモード押したステージ格納変数


		public GameObject challengLevelAdjuster;
		public GameObject SelectObject;			//ボタンが存在するオブジェクト
		public GameObject SelectGUI;
		public GameObject SelectWindow;
		public GameObject SelectUp;
		public GameObject SelectDown;
		public GameObject buttonBack;
		public GameObject FilterUp;
		public GameObject FilterDown;
		private eDirect dir;
		private Vector3 oldPos;
		/// <summary>
		/// Sum of absolute touch movement divided by 200; Wait zeroes it when a drag starts and
		/// Init sets it to 100.
		/// </summary>
		public float moveDist;
		public float moveRange;


		private void Awake( ) {
			if( this != Instance ) {	//自分が本体(Instanceが持ってるもの)でなければ...
				Destroy( gameObject );	//自分を破壊して終了
				return;
			}
			DontDestroyOnLoad( gameObject );
		}
		
		void Start( ) {
		}

		//ステージ解放
		public void ReleaseStage(  ) {
		}

		void Update( ) {
			switch( m_NowState ) {
				case SELECT_STATE.APEAR:
					Apear();
					break;
				case SELECT_STATE.WAIT:
					Wait();
					break;
				case SELECT_STATE.OUT_TO_GAME:
					Out2Game() ;
					break;
				case SELECT_STATE.OUT_TO_TITLE:
					Out2Title();
					break;
				case SELECT_STATE.MOVE:
					Move() ;
					break;
				case SELECT_STATE.MOVE_HOLD:
					MoveHold() ;
					break;
			}
		}

		//Window出現
		public void Apear(  ) {
			m_StateTimer += Time.deltaTime;
		
			Vector3 pos = SelectWindow.transform.position;
			// Speed is m_OutPos.y per m_Apear_Time seconds, so with y 8 and 0.4 s the window moves
			// 20 units a second; the last frame snaps y to exactly 0.
			pos.y -= m_OutPos.y/m_Apear_Time * Time.deltaTime;

			if( m_StateTimer > m_Apear_Time ) {
				pos.y = 0.0f;
				m_StateTimer = 0.0f;
				m_NowState = SELECT_STATE.WAIT;
			}
			SelectWindow.transform.position = pos;
		}

		//待機
		public void Wait(  ) {
			// Checks run in priority order: back, up arrow, down arrow, a picked stage, then any
			// other touch starting a drag. The stage check needs no touch this frame.
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown &&
				SingletonMonoBehaviour<InputManager>.Instance.touchObject == buttonBack ) {

				//SE: キャンセル
				Sound.SE.playSE("ui_touch_cancel_e_my_a_01");

				m_NowState = SELECT_STATE.OUT_TO_TITLE;
			}
			else if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown &&
				SingletonMonoBehaviour<InputManager>.Instance.touchObject == SelectUp ) {
				//オブジェクトを下に移動（＝アップ）
				m_NowState = SELECT_STATE.MOVE_HOLD;
				dir=eDirect.UP;
			}
			else if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown &&
				SingletonMonoBehaviour<InputManager>.Instance.touchObject == SelectDown ) {
				//オブジェクトを上に移動（＝ダウン）
				m_NowState = SELECT_STATE.MOVE_HOLD;
				dir=eDirect.DOWN;
			}
			else if( isSelectedStage && selectedStageNum >= 0 ) {
				// SE: ゲームスタート
				setColliderActive(false);
				Sound.SE.playSE("ui_touch_enter_my_f_01");
				m_NowState = SELECT_STATE.OUT_TO_GAME;
			}
			else if( SingletonMonoBehaviour<InputManager>.Instance.TouchDown ) {
				oldPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchPos();
				moveDist = 0.0f;
				m_NowState = SELECT_STATE.MOVE;
			}
		}

		//Window消える(上に消える)
		public void Out2Game(  ) {
			m_StateTimer += Time.deltaTime;

			Vector3 pos = SelectWindow.transform.position;
			pos.y += m_OutPos.y/m_Apear_Time * Time.deltaTime;

			if( m_StateTimer > m_Apear_Time ) {
				pos = m_OutPos;
				m_StateTimer = 0.0f;
				m_NowState = SELECT_STATE.WAIT;
				SingletonMonoBehaviour<GameStateManager>.Instance.setGameState( GameStateManager.GAME_STATE.GAME );
				// Numbers start at 1, so stage 3 reads stageLevel[2] and passes index 2.
				SingletonMonoBehaviour<ChallengeManager>.Instance.setStage( challengLevelAdjuster.GetComponent<sub_ChallengeLevelAdjuster>().stageLevel[selectedStageNum-1],
				                                                            (selectedStageNum-1) );
			}
			SelectWindow.transform.position = pos;
		}
		//Window消える
		public void Out2Title(  ) {
			m_StateTimer += Time.deltaTime;
			
			Vector3 pos = SelectWindow.transform.position;
			pos.y += m_OutPos.y/m_Apear_Time * Time.deltaTime;
			
			if( m_StateTimer > m_Apear_Time ) {
				pos = m_OutPos;
				m_StateTimer = 0.0f;
				m_NowState = SELECT_STATE.WAIT;
				SingletonMonoBehaviour<GameStateManager>.Instance.setGameState( GameStateManager.GAME_STATE.TITLE );
			}
			SelectWindow.transform.position = pos;
		}

		//UP,DOWN移動
		public void MoveHold( ) {
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchOn ) {
				// Arrow scrolling moves a fixed 0.15 per frame, so its speed follows the frame
				// rate; the touch delta only adds to moveDist.
				float step = 0.15f;
				float thisMoveX = (SingletonMonoBehaviour<InputManager>.Instance.getTouchPos().x - oldPos.x)/200.0f;
				float thisMoveY = (SingletonMonoBehaviour<InputManager>.Instance.getTouchPos().y - oldPos.y)/200.0f;
			
				//抜けてるもの等のためにちゃんと保存
				moveDist += Mathf.Abs(thisMoveX) + Mathf.Abs(thisMoveY);

				if( dir == eDirect.UP ) {
					step *= -1.0f;
				}
			
			
				float moveY = SelectObject.transform.position.y + step;
				//制限
				moveY = Mathf.Clamp( moveY, -0.2f ,4.2f );
			
		
				SelectObject.transform.position = new Vector3( SelectObject.transform.position.x ,moveY ,SelectObject.transform.position.z );
			
				oldPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchPos();
			}
			else {
				m_NowState = SELECT_STATE.WAIT;
			}
		}

		public void Move(  ) {
			// The release frame changes nothing; on the next frame no touch is held and the state
			// returns to WAIT.
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchUp ) {
				return ;
			}
			if( SingletonMonoBehaviour<InputManager>.Instance.TouchOn ) {
				float thisMoveX = (SingletonMonoBehaviour<InputManager>.Instance.getTouchPos().x - oldPos.x)/200.0f;
				float thisMoveY = (SingletonMonoBehaviour<InputManager>.Instance.getTouchPos().y - oldPos.y)/200.0f;
			
				//抜けてるもの等のためにちゃんと保存
				moveDist += Mathf.Abs(thisMoveX) + Mathf.Abs(thisMoveY);
			
			
				// A finger moving 100 units up raises the list by 0.5, and the result is clamped
				// to -0.2..4.2, the same range as arrow scrolling.
				float moveY = SelectObject.transform.position.y + thisMoveY;
				//制限
				moveY = Mathf.Clamp( moveY , -0.2f ,4.2f );
			
				SelectObject.transform.position = new Vector3( SelectObject.transform.position.x ,moveY ,SelectObject.transform.position.z );
			
				oldPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchPos();
			}
			else {
				m_NowState = SELECT_STATE.WAIT;
			}
		}

		public void Init(  ) {

			// The window must already sit off-screen when the screen is enabled; after either Out
			// state it is back at this point.
			m_OutPos = SelectWindow.transform.position;
			m_NowState = SELECT_STATE.APEAR;
			m_StateTimer = 0.0f;

			isSelectedStage = false;
			selectedStageNum = -1;

			moveDist = 100.0f;
			FilterUp.GetComponent<GUIFilter>().setPos();
			FilterDown.GetComponent<GUIFilter>().setPos();

			setColliderActive(true);
			SelectGUI.SetActive(true);
			
			// After a pause the stage music fades out; from any state but the title, the title
			// music fades in and starts.
			if (SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() == GameStateManager.GAME_STATE.PAUSE)
				Sound.BGM.fadeOutPrepare("m01_stage_arabian_intro_loop_sus", SingletonMonoBehaviour<SystemManager>.Instance.VOL_BGM_STAGE, 0.0f, 1.0f);
			
			if (SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState() != GameStateManager.GAME_STATE.TITLE)
			{
				Sound.BGM.fadeInPrepare("m00_title_arabian_intro_loop_sus", 0, SingletonMonoBehaviour<SystemManager>.Instance.VOL_BGM_TITLE, 1.0f);
				Sound.BGM.playBGM("m00_title_arabian_intro_loop_sus", false);
			}

			// Child i is stage i+1 and shows that stage's saved challenge score, so the children
			// must be ordered by stage.
			for( int i=0 ; i<SelectObject.transform.childCount ; i++ ) {
				GUIStageSelect sscript = SelectObject.transform.GetChild( i ).GetComponent<GUIStageSelect>();
				int score = SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getChallengeScore(i+1);
				sscript.setNumber( i+1 ,score );
				sscript.Init();
			}
		}

		public void setColliderActive( bool active ) {
			for( int i=0 ; i<SelectObject.transform.childCount ; i++ ) {
				BoxCollider bc = SelectObject.transform.GetChild( i ).GetComponent<BoxCollider>();
				bc.enabled = active;
			}
		}

		void OnEnable() {
			SelectObject.transform.localPosition = firstPos;
			
			int clearStageNum = SingletonMonoBehaviour<SystemManager>.Instance.gameData.GetComponent<GameData>().getClearStageNum() ;
			// Integer division runs before the float conversion: 7 cleared stages give row 2 and
			// raise the list by 2.2, while 16 gives row 5 and, using one row less, a rise of 4.4.
			float row = (clearStageNum-1)/3;

			if( clearStageNum < 16 ) SelectObject.transform.position -= new Vector3(0,(-1*row)*1.1f,0);
			else SelectObject.transform.position -= new Vector3(0,(-1*(row-1))*1.1f,0);


			Init();
		}

		void OnDisable() {
			if( SelectGUI != null )
				SelectGUI.SetActive( false );
		}

		public SELECT_STATE getState(){ return m_NowState; }
	}
}
