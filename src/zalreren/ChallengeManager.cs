/*
 * Runs the challenge mode as a state machine in Update. Start finds four Room objects, and three
 * of them form a window: the room being played, the room waiting to its right, and the room beyond
 * that. The window slides left as the player advances, and SetupNewRoom rotates it. setStage must
 * be called before play. It copies the stage definition and calls init, which puts the window back
 * at the starting room. Each newly reached room creates a gimmick that is kept in
 * gimmickArrayList, so later runs from the start replay those gimmicks, and clearing a new room
 * sends the player back to the starting room. EndGimmick, SetGameover, Retry and the pause and
 * answer methods are public entry points that change the same state, nowRoom and maxRoom.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// タイムアタックステージ全体を管理するクラス
/// </summary>
namespace zalreren
{
    public class ChallengeManager : SingletonMonoBehaviour<ChallengeManager>
    {
        /// <summary>
        /// アイテム獲得基礎点
        /// </summary>
        public const float treasureScore = 25.0f;

        /// <summary>
        /// ChallengeManager状態
        /// </summary>
        public eChallengeState state;

        /// <summary>
        /// 現在挑戦中の部屋番号
        /// </summary>
        [HideInInspector]
        public int nowRoom;

        /// <summary>
        /// 現在制覇済みの部屋の最大数
        /// </summary>
        [HideInInspector]
        public int maxRoom;

        /// <summary>
        /// 今までに挑戦した部屋の数
        /// </summary>
        [HideInInspector]
        public int totalRoomCount;

        /// <summary>
        /// 現在選択中のステージ
        /// </summary>
        [HideInInspector]
        public int nowStage;

        /// <summary>
        /// 現在選択中のステージの必要なクリア数
        /// </summary>
        [HideInInspector]
        public int roomToClear;

        /// <summary>
        /// The four rooms found by name in Start. Index 0 is the starting room, and indices 1 to 3
        /// are the rooms SetupNewRoom cycles through.
        /// </summary>
        public Room[] roomArray;          // roomArray[4]
        /// <summary>
        /// Null after init and after a newly cleared room. SetupNewRoom sets it to the room being
        /// left, and the Move case and EndGimmick pick their position offsets by whether it is
        /// null.
        /// </summary>
        private Room befRoom;        // 直前の部屋
        /// <summary>
        /// The window of three rooms: [0] is being played, [1] waits one spacing to its right, [2]
        /// waits further right. Every entry is a reference into roomArray.
        /// </summary>
        [HideInInspector]
        public Room[] room = new Room[3];         // room[3]
        /// <summary>
        /// The roomArray index of room[0]. It is 0 only at the starting room; after that,
        /// SetupNewRoom cycles it 1, 2, 3, 1 and so on.
        /// </summary>
        public int roomID;           // 再配置用ポインタ [0]始点
        /// <summary>
        /// Gimmick instances in room order: entry i belongs to room i + 1, so nowRoom - 1 indexes
        /// the current room's gimmick. It grows by one each time a room beyond maxRoom is entered,
        /// and ResetStage empties it.
        /// </summary>
        public ArrayList gimmickArrayList= new ArrayList();

        [SerializeField]
        private GameObject guiPauseLamp;
        [SerializeField]
        private GameObject objCampDeco;

        private GameObject gimmickObjectArray;  // ギミックオブジェクトのまとめ場所
        public GameObject[] gimmicks;           // ギミックオブジェクト保存用
        private eGimmick gimmickKind;           // 部屋のギミックの種類
        private eGimmick oldGimmickKind;        // 同じギミックを連続で出さないために
        /// <summary>
        /// True when the stage lists at most one gimmick kind, so SetRandomGimmick skips its redraw
        /// loop, which could not end with a single kind.
        /// </summary>
        private bool isOneGimmickKind;

        [HideInInspector]
        public GameObject clearObject;          // クリア演出

        public GUINumber treasureCountGUI;      // ゲーム中のカウント

        [HideInInspector]
        public GameObject startStageObject;     // ステージ開始演出
        private bool isFirstStartStage = true;

        /// <summary>
        /// Seconds spent in Play. At the starting room, reaching StageData.stageInitTime ends the
        /// room through EndGimmick.
        /// </summary>
        private float roomInitTimer;    // 関数どおりの意味

        public eLevel levelMin;
        public eLevel levelMax;

        // オプへのオフセット
        private Vector3 playStagePos = Vector3.zero;                      // Stage_1のPosition
        /// <summary>
        /// The x spacing between neighbouring rooms in the window.
        /// </summary>
        private Vector3 waitRightPos = new Vector3(1.9573059f, 0);       // 見えない場所にある次のStage
        /// <summary>
        /// The x spacing between the starting room and the first room after it. It is wider than
        /// waitRightPos.
        /// </summary>
        private Vector3 waitFromCampPos = new Vector3(2.690109f, 0);           // 見えない場所にある前のStage
        private Vector3 sandEffectPos = new Vector3(2.0f, 0, -7.5f);

        /// <summary>
        /// The per-frame offset for the slide states, recomputed every frame from Time.deltaTime.
        /// </summary>
        private Vector3 moveSpeed;

        public sub_StageLevel nowStageLevel;

        /// <summary>
        /// 次のステージへ進むときに出る砂嵐の時間ー
        /// </summary>
        private float sandTimer;

        public ParticleSystem[] sandEffects;
        public GameObject[] effectStageClear = new GameObject[2];

        public GameObject timeUpGUI;

        /// <summary>
        /// The gimmick kinds of the current stage, rebuilt by setStage. SetRandomGimmick draws from
        /// this list.
        /// </summary>
        public List<eGimmick> availableGimmicks = new List<eGimmick>();
        public int levelInterval = 0;

        public bool isAlwaysAnswerDisp = false;

        /// <summary>
        /// Set by ShowLastAnswer and consumed by the GameOver case once room[0]'s balloon is full.
        /// </summary>
        private bool isLastAnswer = false;

        /// <summary>
        /// スタート関数の変わりの初期化関数
        /// </summary>
        void Awake()
        {
            // A second instance destroys itself, so only the singleton survives and persists
            // across scene loads.
            if (this != SingletonMonoBehaviour<ChallengeManager>.Instance)
            {
                Destroy(gameObject);
                return;
            }
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// ChallengeManagerのスタート関数
        /// シーン呼び出し時に1度だけ再生
        /// </summary>
        void Start()
        {
            // Rooms are looked up by the paths Room/Room0 to Room/Room3, so the scene must hold
            // all four, each with a Room component.
            roomArray = new Room[4];
            for (int i = 0; i < roomArray.Length; i++)
            {
                roomArray[i] = GameObject.Find("Room/Room" + i.ToString()).GetComponent<Room>();
            }

            gimmickObjectArray = GameObject.Find("GimmickArray");
            clearObject = GameObject.Find("Room/Clear_GUI");
            startStageObject = GameObject.Find("Room/StartStage_GUI");

            isFirstStartStage = true;
            roomInitTimer = 0;
        }

        /// <summary>
        /// ステージ受け取り
        /// </summary>
        /// <param name="nowSelectStage">選択されたステージ</param>
        public void setStage(sub_StageLevel nowSelectStage, int stageNum)
        {
            // The stage is remembered so Retry can pass it back into setStage.
            nowStageLevel = nowSelectStage;
            roomToClear = nowStageLevel.stageLength;
            availableGimmicks.Clear();

            for (int i = 0; i < nowStageLevel.gimmickKind.Length; i++)
            {
                availableGimmicks.Add(nowStageLevel.gimmickKind[i]);
            }
            // With zero or one kind there is nothing to alternate with.
            if (availableGimmicks.Count <= 1)
            {
                isOneGimmickKind = true;
            }
            else
            {
                isOneGimmickKind = false;
            }

            // Uses integer division and needs at least one gimmick kind: 10 rooms over 3 kinds
            // gives 3.
            levelInterval = roomToClear / availableGimmicks.Count;
            levelMax = nowStageLevel.levelMax;
            levelMin = nowStageLevel.levelMin;

            nowStage = stageNum;

            init();     // 引数を受け取った段階で初期化開始
        }

        /// <summary>
        /// ステージ初期化関数
        /// </summary>
        public void init()
        {
            // 残ったバルーンを初期化
            for (int i = 0; i < roomArray.Length; i++)
            {
                // Only rooms that have a balloon reset it. ResetThis then parks each room and
                // hides its flags and panels.
                if(roomArray[i].nowBalloon != null){
                    roomArray[i].InitBalloon();
                }
                roomArray[i].ResetThis();
            }

            // The window restarts at the starting room, with roomArray[1] and roomArray[2] to its
            // right.
            room[0] = roomArray[0];
            room[1] = roomArray[1];
            room[2] = roomArray[2];

            room[0].transform.position = playStagePos;
            // The starting room sits at x 0, the next room at the camp spacing, and the one after
            // that a further waitRightPos beyond.
            room[1].transform.position = waitFromCampPos;
            room[2].transform.position = waitFromCampPos + waitRightPos;

            // Room numbers are one-based labels.
            room[1].guiRoom.SetScore(1.0f);
            room[2].guiRoom.SetScore(2.0f);

            roomID = 0;
            nowRoom = 0;

            BackManager.Instance.SetFirstPos();

            // Update's Setup case continues from here.
            state = eChallengeState.Setup;

            SystemManager.Instance.isPauseReserv = false;
            befRoom = null;

            // nowRoom is 0 here, so room 1 gets the non-demo flag whenever maxRoom is at least 1.
            if (nowRoom <= maxRoom - 1)
            {
                room[1].SetDemoFlag(false);
            }
        }

        /// <summary>
        /// ChallengeManagerの更新関数
        /// </summary>
        void Update()
        {
            // Update更新を行うゲーム状態
            if (!(GameStateManager.Instance.getNowGameState() == GameStateManager.GAME_STATE.GAME ||
                GameStateManager.Instance.getNowGameState() == GameStateManager.GAME_STATE.RESULT))
            {
                // ゲーム中か結果表示中以外はUpdateの更新を行わない
                return;
            }

            // チャレンジモードでなければ処理を終了する
            if (SystemManager.Instance.getNowPlayMode() != PLAY_MODE.CHALLENGE)
            {
                return;
            }

            // Flow: Setup, then Play, then EndGimmick. After an already cleared room, it goes Move
            // and back to Setup. After a newly cleared room, it goes CharaAnimOut,
            // CharaAnimMovingIn, CharaAnimIn and back to Setup. StageClear and GameOver end the
            // run.
            switch (state)
            {
                case eChallengeState.Setup:
                    // sandTimer holds Setup back. CharaAnimOut sets it to 0.25 s so the sand
                    // effect plays before the room begins.
                    sandTimer -= Time.deltaTime;
                    if (sandTimer > 0)
                    {
                        break;
                    }

                    // On the first pass at the starting room, this starts the start telop and
                    // returns. Later frames wait for the telop in the check below.
                    if (roomID == 0 && isFirstStartStage)
                    {
                        isFirstStartStage = false;
                        Sound.SE.playSE("ui_telop_gamestart_arab_my_a_01");
                        // nowStage is zero-based, so stage 0 is shown as 1.
                        startStageObject.GetComponent<GUIStageStart>().setNum(nowStage + 1, roomToClear);
                        startStageObject.GetComponent<GUIStageStart>().startAnimation();

                        break;
                    }

                    // ステージスタート演出終了待ち
                    if (startStageObject.GetComponent<GUIStageStart>().isAnimation)
                    {
                        break;
                    }

                    // 問題演出表示終了待ち
                    if (roomID != 0)
                    {
                        // Waits until the arriving room's balloon has grown. For the treasure
                        // room, the Move case sets isBalloonScaleMax directly, so this wait does
                        // not block.
                        if (!room[0].isBalloonScaleMax)
                        {
                            break;
                        }

                        // nowRoom still holds the previous room here. With roomToClear 5, this
                        // fires on entering room 5 and turns the room after it into the treasure
                        // room.
                        if (nowRoom + 1 >= roomToClear)
                        {
                            room[1].SetStageClear();
                        }
                    }

                    // nowRoom now holds the one-based number of the room just entered.
                    nowRoom++;

                    // クリア
                    if (roomID != 0 && (nowRoom > roomToClear))
                    {
                        clearObject.GetComponent<GUIStageClear>().isAlphaUp = true;
                        Player.Instance.SetClear();

                        Sound.BGM.fadeOutPrepare("m01_stage_arabian_intro_loop_sus", SystemManager.Instance.VOL_BGM_STAGE, 0.0f, 1.0f);
						Sound.SE.playSE("ui_telop_result_good_my_b_01" , SystemManager.Instance.VOL_SE_RESULT_CLEAR);
						Sound.SE.playSE("j_clear_arabian");

                        for (int i = 0; i < effectStageClear.Length; i++)
                        {
                            effectStageClear[i].SetActive(true);
                        }
                        state = eChallengeState.StageClear;
                        break;
                    }

                    // A room past maxRoom has not been cleared yet. Its gimmick, chosen earlier by
                    // SetNextGimmick, is created now and appended, which keeps it at list index
                    // nowRoom - 1.
                    if (roomID != 0 && (nowRoom > maxRoom))
                    {
                        // The prefab is picked by the eGimmick value, so gimmicks must follow that
                        // enum's order.
                        GameObject instanceObject = Instantiate(gimmicks[(int)gimmickKind]) as GameObject;
                        instanceObject.GetComponent<Gimmick>().setMode(PLAY_MODE.CHALLENGE);
                        instanceObject.transform.parent = gimmickObjectArray.transform;
                        gimmickArrayList.Add(instanceObject);
                    }
                    else if (roomID != 0 && (nowRoom <= maxRoom))
                    {
                        // An already cleared room replays its stored gimmick.
                        GameObject instanceObject = gimmickArrayList[nowRoom - 1] as GameObject;
                        instanceObject.GetComponent<Gimmick>().InitPlay();

                        if (nowRoom <= maxRoom - 1)
                        {
                            room[1].SetDemoFlag(false);
                        }
                    }
                    else
                    {
                        // No room is played at the starting room, so the increment is undone and
                        // nowRoom stays 0.
                        nowRoom--;
                    }

					// Player control, retry state and pausing are set only inside a real room.
					if( roomID != 0 )
					{
						Player.Instance.SetThink();
						GameStateManager.Instance.setisRetry( false );

						guiPauseLamp.GetComponent<GUIPause>().setPossible( true );
					}

                    roomInitTimer = 0.0f;
                    state = eChallengeState.Play;
                    break;

                case eChallengeState.Play:
                    roomInitTimer += Time.deltaTime;
                    // Only the starting room ends on a timer. Every other room ends only when
                    // EndGimmick is called.
                    if (roomInitTimer > StageData.stageInitTime)
                    {
                        if (roomID == 0) EndGimmick();
                    }

                    break;

                case eChallengeState.CharaAnimOut:   // キャラクター待機状態アニメ
                    // Once the player has left after a new clear, the starting room is placed one
                    // camp spacing left of room[0], so the slide below can bring it back to x 0.
                    if (Player.Instance.IsMovedOut())
                    {
                        sandTimer = 0.25f;

                        Instantiate(sandEffects[1], sandEffectPos, sandEffects[1].gameObject.transform.rotation);

                        BackManager.Instance.SetMoveBack();
                        state = eChallengeState.CharaAnimMovingIn;

                        Vector3 movePos = room[0].transform.position;

                        movePos.x -= waitFromCampPos.x;
                        roomArray[0].transform.position = movePos;
                    }

                    break;

                case eChallengeState.CharaAnimMovingIn:      // 移動中

                    // 移動処理
                    float xMove = (roomArray[roomID].transform.position.x - roomArray[0].transform.position.x) / (StageData.stageMoveTime / Time.deltaTime);
                    // The gap between room[roomID] and the starting room is split over
                    // StageData.stageMoveTime / Time.deltaTime frames. Every room moves by the
                    // same step, so the gap and speed stay constant. For example, a gap of 2.69
                    // over 30 frames moves about 0.09 per frame.
                    moveSpeed = new Vector3(xMove, 0, 0);
                    for (int i = 0; i < roomArray.Length; i++)
                    {
                        roomArray[i].transform.position += moveSpeed;
                    }

                    // Once the starting room passes x 0, it is snapped there, and init rebuilds
                    // the window and resets nowRoom and roomID to 0.
                    if (roomArray[0].transform.position.x > playStagePos.x)
                    {
                        BackManager.Instance.SetWait();
                        roomArray[0].transform.position = playStagePos;
                        roomArray[roomID].transform.position = waitFromCampPos;
                        init();
                        state = eChallengeState.CharaAnimIn;
                    }

                    break;

                case eChallengeState.CharaAnimIn:      // キャラクター待機状態アニメ
                    // Setup resumes once the player is waiting again.
                    if (Player.Instance.state == Player.eState.Wait)
                    {
                        state = eChallengeState.Setup;
                    }
                    break;

                case eChallengeState.StageClear:
                    // A touch on the clear screen moves on to GameOver, which then switches the
                    // game to the result state.
                    if (InputManager.Instance.TouchDown)
                    {
                        clearObject.GetComponent<GUIStageClear>().init();
                        state = eChallengeState.GameOver;
                    }
                    break;

                case eChallengeState.Move:      // 移動中

                    // 移動処理
                    float xMoveFwd = (room[0].transform.position.x - room[1].transform.position.x) / (StageData.stageMoveTime / Time.deltaTime);
                    float yMoveFwd = (room[0].transform.position.y - room[1].transform.position.y) / (StageData.stageMoveTime / Time.deltaTime);
                    // The same constant-gap slide as above, here moving left in x and y by the
                    // distance from room[1] to room[0].
                    moveSpeed = new Vector3(xMoveFwd, yMoveFwd, 0);
                    moveStage(moveSpeed);

                    // When room[1] crosses x 0, the window is snapped: room[1] goes to the play
                    // position, room[2] one spacing right and room[0] one spacing left.
                    if (room[1].transform.position.x < playStagePos.x)
                    {
                        BackManager.Instance.SetWait();
                        room[1].transform.position = playStagePos;
                        room[2].transform.position = waitRightPos;
                        state = eChallengeState.Setup;

                        Vector3 movePos = room[1].transform.position;
                        movePos.x -= waitRightPos.x;
                        room[0].transform.position = movePos;

                        movePos = room[1].transform.position;
                        // befRoom is null only on the first move after init, when room[0] is the
                        // starting room. That move places it at the camp spacing, overriding the
                        // spacing set just above. Later moves place it twice that far out.
                        if (befRoom == null)
                        {
                            movePos.x -= waitFromCampPos.x;
                        }
                        else
                        {
                            movePos.x -= 2 * waitFromCampPos.x;
                        }
                        roomArray[0].transform.position = movePos;

                        // After the rotation, room[0] is the room just arrived at, and nowRoom
                        // still holds the previous room's number.
                        SetupNewRoom();

                        if (roomID == 0)
                        {
                            break;
                        }

                        // クリア演出の時間調節
                        if (nowRoom >= roomToClear)
                        {
                            room[0].GetComponent<Room>().isBalloonScaleMax = true;
                        }
                        else
                        {
                            // Otherwise this picks the gimmick, shows its panel and balloon, and
                            // starts growing the balloon, which Setup then waits for.
                            SetNextGimmick();
                            room[0].GetComponent<Room>().SetRoomObjects(gimmickKind);
                            room[0].GetComponent<Room>().isBalloonScaleMax = false;
                            room[0].GetComponent<Room>().state = Room.eState.BalloonSetup;
                        }
                    }
                    break;

                case eChallengeState.GameOver:
                    if (timeUpGUI.GetComponent<GUITimeUp>().isAnimation)
                    {
                        break;
                    }

                    for (int i = 0; i < effectStageClear.Length; i++)
                    {
                        effectStageClear[i].SetActive(false);
                    }

                    // The answer is shown only after ShowLastAnswer has grown room[0]'s balloon to
                    // full size. Clearing the flag makes this run once.
                    if (isLastAnswer && room[0].isBalloonScaleMax)
                    {
                        GameObject instanceObject = gimmickArrayList[nowRoom - 1] as GameObject;
                        instanceObject.GetComponent<Gimmick>().InitOver();
                        instanceObject.GetComponent<Gimmick>().InitPlay();
                        instanceObject.GetComponent<Gimmick>().state = eGimmickState.TimeUp;
                        instanceObject.GetComponent<Gimmick>().ShowLastAnswer();
                        isLastAnswer = false;
                    }
				
					// This repeats every frame in this state, because Update keeps running under
					// RESULT.
					GameStateManager.Instance.setGameState( GameStateManager.GAME_STATE.RESULT );
                break;
                default:
                    break;
            }
        }

        public void ShowLastAnswer()
        {
            // Starts growing room[0]'s balloon. The GameOver case shows the answer once the
            // balloon is full.
            room[0].state = Room.eState.ShowAnswer;
            isLastAnswer = true;
        }

        public void HideLastAnswer()
        {
            // Shrinks the balloon again and hides the current room's answer.
            room[0].state = Room.eState.Gameover;
            isLastAnswer = false;
            GameObject instanceObject = gimmickArrayList[nowRoom - 1] as GameObject;
            instanceObject.GetComponent<Gimmick>().HideLastAnswer();
        }

        public void InitLastGimmick()
        {
            // When the current room's gimmick has not been created yet, there is nothing to reset.
            if (nowRoom > gimmickArrayList.Count)
            {
                return;
            }
            GameObject instanceObject = gimmickArrayList[nowRoom - 1] as GameObject;
            instanceObject.GetComponent<Gimmick>().InitOver();
            instanceObject.GetComponent<Gimmick>().state = eGimmickState.Wait;
        }

        public void OnPause()
        {
            // Only the active room shifts for pause. OnResume shifts it back and also resumes the
            // current room's gimmick.
            room[0].OnPause();
        }

        public void OnResume()
        {
            room[0].OnResume();
            GameObject instanceObject = gimmickArrayList[nowRoom - 1] as GameObject;
            if (instanceObject != null)
            {
                instanceObject.GetComponent<Gimmick>().onResume();
            }
        }

        /// <summary>
        /// 部屋独自で持っているアニメーションコントローラに TreasureIn を伝えて、アニメ再生
        /// </summary>
        public void RoomTreasureIn()
        {
            Sound.SE.playSE("fx_good_treasure_my_a_01");

            // Only room[0] plays the treasure animation, and the camp decoration gains one item
            // per call.
            room[0].SetAnimTrigger("TreasureIn");
            objCampDeco.GetComponent<CampDecoration>().AddDeco();
        }

        public void RoomMiss()
        {
            for (int i = 0; i < room.Length; i++)
            {
                // Every window room plays Miss, and the starting room plays its own subMiss
                // trigger.
                room[i].SetAnimTrigger("Miss");
            }
            roomArray[0].SetAnimTrigger("subMiss");
        }

        /// <summary>
        /// １ギミック終了したときの更新
        /// </summary>
        public void EndGimmick()
        {
            // Pausing stays off until Setup enables it again in the next real room.
            guiPauseLamp.GetComponent<GUIPause>().setPossible(false);
            room[0].state = Room.eState.EndRoom;    // ギミック終了のアニメ再生
            // Taken before either branch. The else branch uses it to choose room[2]'s position.
            Room befIndexRoom = befRoom;           // ポインタ更新 

            // A room beyond maxRoom has just been cleared for the first time: the counters grow
            // and the player returns to the starting room. Otherwise the window slides on to the
            // next room.
            if (roomID != 0 && (nowRoom > maxRoom)) // 未制覇の部屋をクリアした状態
            {
                // カウント ＆ チェック
                maxRoom++;
                treasureCountGUI.SetScore(maxRoom);
                totalRoomCount++;

                // 部屋数に応じたスコアを加算
                float achieveScore = treasureScore * ChallengeManager.Instance.nowRoom;
                // The score grows with the room number: clearing room 3 gives 25 × 3 = 75.
                Player.Instance.AddScore(achieveScore);
                Player.Instance.GrabTreasure();

                Instantiate(sandEffects[0], sandEffectPos, sandEffects[0].gameObject.transform.rotation);

                room[0].SetAnimTrigger("On");
                state = eChallengeState.CharaAnimOut;
                // befRoom is set whenever roomID is nonzero, because only SetupNewRoom makes
                // roomID nonzero, and it assigns befRoom first.
                befRoom.ResetThis();
                befRoom = null;
            }
            else    // 次のステージへ
            {
                room[1].SetAnimTrigger("On");
                Player.Instance.SetMove();
                BackManager.Instance.SetMoveFwd();
                state = eChallengeState.Move;
                room[2].ResetThis();

                // 直前の部屋があるなら、後ろのステージは右側の待機位置の先へ
                if (befIndexRoom != null)
                {
                    // room[2] becomes the room after next. It goes two spacings right (about 3.91)
                    // when befRoom exists, otherwise the camp spacing plus one spacing (about
                    // 4.65).
                    room[2].transform.position = 2 * waitRightPos;
                }
                else                // なければキャンプからの待機位置の先へ
                {
                    room[2].transform.position = waitFromCampPos + waitRightPos;
                }

                // Labels room[2] one room beyond room[1], which shows nowRoom + 2.
                room[2].guiRoom.SetScore(ChallengeManager.Instance.nowRoom + 3);
            }
        }

        public void SetGameover()
        {
			// Blocks pausing, greys all three window rooms and starts the time-up animation. The
			// GameOver case then waits for that animation to finish.
			guiPauseLamp.GetComponent<GUIPause>().setPossible( false );
            for (int i = 0; i < room.Length; i++)
            {
                room[i].StartGameover();
            }

            ChallengeManager.Instance.timeUpGUI.GetComponent<GUITimeUp>().startAnim();
            ChallengeManager.Instance.state = eChallengeState.GameOver;
        }
        
        /// <summary>
        /// リトライ時のリセット
        /// </summary>
        public void Retry()
        {
            // ResetThis clears availableGimmicks and roomToClear, so setStage must rebuild them
            // from the remembered stage.
            ResetThis();
            setStage(nowStageLevel, nowStage);
        }

        /// <summary>
        /// 個別の初期化関数、ステージ失敗時に使用
        /// </summary>
        public void ResetStage()
        {
            // Each created gimmick is turned off and destroyed, so the next run creates fresh
            // ones.
            for (int i = 0; i < gimmickArrayList.Count; i++)
            {
                GameObject instanceObject = gimmickArrayList[i] as GameObject;
                instanceObject.GetComponent<GimmickTime>().Off();
                Destroy(instanceObject);
            }
            gimmickArrayList.Clear();
            // With maxRoom at 0, every room counts as uncleared again, and the start telop plays
            // on the next Setup.
            maxRoom = 0;
            isFirstStartStage = true;

            treasureCountGUI.SetScore(maxRoom);

            Player.Instance.SetWait();

            init();
        }

        public void ResetThis()
        {
            // Beyond ResetStage, this also clears the run totals and resets the background, the
            // player and the camp decoration.
            ResetStage();
            availableGimmicks.Clear();
            totalRoomCount = 0;
            roomInitTimer = 0.0f;
            roomID = 0;
            nowRoom = 0;
            roomToClear = 0;

            BackManager.Instance.ResetThis();
            Player.Instance.ResetThis();
            objCampDeco.GetComponent<CampDecoration>().Init();
        }

        /// <summary>
        /// ランダムにギミックを決める
        /// </summary>
        private void SetRandomGimmick()
        {
            // With several kinds, the loop redraws until the pick differs from oldGimmickKind, so
            // two consecutive random picks differ. A single kind skips the loop.
            if (isOneGimmickKind)
            {
                gimmickKind = availableGimmicks[0];
            }
            else
            {
                do
                {
                    int gimmickIndex = Random.Range(0, availableGimmicks.Count);
                    gimmickKind = availableGimmicks[gimmickIndex];
                } while (gimmickKind == oldGimmickKind);
                oldGimmickKind = gimmickKind;
            }
        }

        private void SetNextGimmick()
        {
            // nowRoom + 1 is the room being entered. Past maxRoom it gets a random kind; otherwise
            // it reuses the kind of its stored gimmick at index nowRoom.
            if (roomID != 0 && (nowRoom + 1 > maxRoom))
            {
                SetRandomGimmick();
            }
            else        // まだクリアしていない問題があったなら同じ問題を流す
            {
                GameObject instanceObject = gimmickArrayList[nowRoom] as GameObject;
                gimmickKind = instanceObject.GetComponent<Gimmick>().gimmickKind;
            }
        }

        /// <summary>
        /// ステージをスムーズに移動する関数
        /// </summary>
        private void moveStage(Vector3 speed)
        {
            // Only the three window rooms move; the starting room is positioned separately.
            for (int i = 0; i < room.Length; i++)
            {
                room[i].transform.position += speed;
            }
        }


        /// <summary>
        /// 全体の部屋の中心にセットされているステージの状態を初期化し
        /// ポインタを更新する
        /// </summary>
        private void SetupNewRoom()
        {
            // Skipped while room[0] is the starting room.
            if(roomID != 0){
                room[0].GetComponent<Room>().InitBalloon();
            }
            // Shifts the window left by one, and befRoom keeps the room being left.
            befRoom = room[0];
            room[0] = room[1];
            room[1] = room[2];

            // ポインタ更新
            int nextID = -1;
			int fwdID = -1;
			int backID = -1;			
			// roomID becomes the index of the new room[0] (the old room[1]). fwdID and backID are
			// the next two in the cycle 1, 2, 3, so roomArray[0] never re-enters here. For
			// example, roomID 2 gives room[0] = roomArray[3], room[1] = roomArray[1] and room[2] =
			// roomArray[2].
			switch(roomID)
			{
			case 0:
				nextID = 1;
				fwdID = 2;
				backID = 3;
				break;
			
			case 1:
				nextID = 2;
				fwdID = 3;
				backID = 1;
				break;
				
			case 2:
				nextID = 3;
				fwdID = 1;
				backID = 2;
				break;
				
			case 3:
				nextID = 1;
				fwdID = 2;
				backID = 3;
				break;
			}

            roomID = nextID;
            room[1] = roomArray[fwdID];                       // 前のステージ
            room[2] = roomArray[backID];                       // 後ろのステージ

            // nowRoom is the room being left, so the room ahead is labelled nowRoom + 2.
            room[1].guiRoom.SetScore(ChallengeManager.Instance.nowRoom + 2);

            // The arriving room, number nowRoom + 1, gets the flagObjects[0] pattern when it lies
            // past the cleared rooms.
            if (nowRoom >= maxRoom)     // 挑戦中のステージが次のステージ（挑戦）ならデモ
            {
                room[0].SetDemoFlag(true);
            }
            else
            {
                room[0].SetDemoFlag(false);
            }
            room[1].transform.position = waitRightPos;
        }
        public void InitAllGimmick()
        {
            // Calls InitOver on every stored gimmick and keeps them all in the list.
            for (int i = 0; i < gimmickArrayList.Count; i++)
            {
                GameObject instanceObject = gimmickArrayList[i] as GameObject;
                instanceObject.GetComponent<Gimmick>().InitOver();
            }
        }
    }
}
