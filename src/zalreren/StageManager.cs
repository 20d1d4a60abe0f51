/*
 * Drives the endless-mode stage as a row of four Room objects that slide across the screen. Room0
 * is entered and left on its own, while Room1 to Room3 rotate through the play, next and following
 * slots of room[]. Gimmick rooms get gimmicks that are instantiated once and kept in
 * gimmickArrayList, so revisited rooms reuse them. Update runs a state machine: Setup prepares the
 * room, Play waits until EndGimmick is called, and EndGimmick either banks a treasure and walks
 * back to Room0 (CharaAnimOut, CharaAnimMovingIn, CharaAnimIn) or scrolls forward (Move).
 * SetGameover leads to GameOver, which switches the game to RESULT. Start must find the rooms and
 * init must fill room[] before Update can use them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace zalreren
{
    /// <summary>
    /// Phases of the stage flow in Update. Setup has value 0, so it is also the default of the
    /// state field.
    /// </summary>
    public enum eStageState
    {
        Setup,
        Play,

        /// <summary>
        /// Scrolling forward until room[1] reaches the play position.
        /// </summary>
        Move,
        /// <summary>
        /// Waiting for the player to walk out after banking a treasure.
        /// </summary>
        CharaAnimOut,
        /// <summary>
        /// Sliding every room right until Room0 is back at the play position.
        /// </summary>
        CharaAnimMovingIn,
        /// <summary>
        /// Waiting for the player to reach Wait before the next Setup.
        /// </summary>
        CharaAnimIn,
        CharaAnimResetIn,
        /// <summary>
        /// Waiting for the time-up animation before switching to RESULT.
        /// </summary>
        GameOver,
    }

    public class StageManager : SingletonMonoBehaviour<StageManager>
    {
        /// <summary>
        /// A treasure is worth this times nowRoom, so the treasure of room 3 adds 150.
        /// </summary>
        public const float treasureScore = 50;

        /// <summary>
        /// 現在のステート
        /// </summary>
        public eStageState state = new eStageState();
        /// <summary>
        /// 現在ルーム
        /// </summary>
        public int nowRoom = 0;
        /// <summary>
        /// 今までに到達した最大の部屋数
        /// </summary>
        [HideInInspector]
        public int maxRoom = 0;
        /// <summary>
        /// 今まで到達してきた部屋数
        /// </summary>
        [HideInInspector]
        public int totalRoomCount = 0;

        /// <summary>
        /// Found in Start as Room/Room0 to Room/Room3. Index 0 is the room with roomID 0.
        /// </summary>
        private Room[] roomArray; // ルームオブジェクト
        /// <summary>
        /// プレイ中、待機中、待機中
        /// </summary>
        [HideInInspector]
        public Room[] room = new Room[3];
        /// <summary>
        /// The room that was in play before the last forward scroll. It is null after init and
        /// after a treasure, and that null decides where rooms are parked.
        /// </summary>
        private Room befRoom;
        /// <summary>
        /// Index into roomArray of the room in play. In room 0 no gimmick is created and the room
        /// ends itself on a timer.
        /// </summary>
        public int roomID;

        /// <summary>
        /// 左上のライトオブジェクト
        /// </summary>
        [SerializeField]
        private GameObject guiPauseLamp;

        /// <summary>
        /// 部屋の背景デコ
        /// </summary>
        [SerializeField]
        private GameObject objCampDeco;
        /// <summary>
        /// ギミックをまとめるゲームオブジェクト
        /// </summary>
        private GameObject gimmickObjectArray;
        /// <summary>
        /// プレイで使用するギミック
        /// </summary>
        public GameObject[] gimmicks;

        //プレイギミック
        private eGimmick gimmickKind;
        /// <summary>
        /// The last kind drawn by the random loop in SetRandomGimmick, which rejects it on the next
        /// draw.
        /// </summary>
        private eGimmick oldGimmickKind;
        /// <summary>
        /// Set when at most one kind is available. SetRandomGimmick then takes availableGimmicks[0]
        /// directly.
        /// </summary>
        private bool isOneGimmickKind; // ギミックの種類が一つかどうか
        //使用できるギミック
        public bool[] canPlayGimmicks;

        /// <summary>
        /// ギミックリスト
        /// </summary>
        public System.Collections.ArrayList gimmickArrayList = new System.Collections.ArrayList();
        /// <summary>
        /// 使用できるギミック配列
        /// </summary>
        public List<eGimmick> availableGimmicks = new List<eGimmick>();

        //レイアウト
        private float roomInitTimer;
        /// <summary>
        /// Per-frame displacement, recomputed every frame in the moving states.
        /// </summary>
        private Vector3 moveSpeed;
        private Vector3 changeScaleSpeed;
        private Vector3 balloonOriginalPos;

        //移動パラメータ
        private Vector3 playStagePos = Vector3.zero;
        /// <summary>
        /// Spacing between adjacent rooms. The next room waits at this offset from the play
        /// position.
        /// </summary>
        private Vector3 waitRightPos = new Vector3(1.9573059f, 0, 0);
        /// <summary>
        /// Gap between Room0's spot and the first room, wider than waitRightPos.
        /// </summary>
        private Vector3 waitFromCampPos = new Vector3(2.690109f, 0, 0);
        /// <summary>
        /// Delay before Setup proceeds. It starts at 0 and is set to 0.25 s after the walk back.
        /// </summary>
        private float sandTimer;
        private Vector3 sandEffectPos = new Vector3(2, 0, -7.5f); // 砂嵐の位置

        public GUINumber treasureCountGUI; // 宝の数字GUI

        //砂エフェクト
        public ParticleSystem[] sandEffects;

        public GameObject timeUpGUI;

        /// <summary>
        /// Indexed like availableGimmicks: how many times each kind has been picked since the last
        /// reset.
        /// </summary>
        [HideInInspector]
        public int[] gimmickSelectedNum; // 登場したギミック配列
        public int maxSelectNum = 2; // 同じギミックが登場できる最大回数

        public bool isAlwaysAnswerDisp; // 常に答えを表示するフラグ
        /// <summary>
        /// Set by ShowLastAnswer and consumed once in the GameOver state.
        /// </summary>
        private bool isLastAnswer; // 最後の一回のみ時間制限なし

        /// <summary>
        /// A duplicate destroys itself before its Start runs, so only one instance persists.
        /// </summary>
        void Awake()
        {
            if (this != SingletonMonoBehaviour<StageManager>.Instance)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
        }

        // Use this for initialization
        void Start()
        {
            // The scene must contain Room/Room0 to Room/Room3, each with a Room component.
            roomArray = new Room[4];
            for (int i = 0; i < roomArray.Length; i++)
            {
                roomArray[i] = GameObject.Find("Room/Room" + i).GetComponent<Room>();
            }

            gimmickObjectArray = GameObject.Find("GimmickArray");

            roomInitTimer = 0;

            // 使用できるギミックをリストに入れる
            for (int i = 0; i < canPlayGimmicks.Length; i++)
            {
                // Index i of canPlayGimmicks maps to the eGimmick whose value is i, so
                // {true,false,true} yields kinds 0 and 2 in enum order.
                if (canPlayGimmicks[i])
                {
                    availableGimmicks.Add((eGimmick)i);
                }
            }

            // 配列のサイズが１かどうか
            if (availableGimmicks.Count <= 1)
            {
                // With one or no kinds the random choice is skipped, and SetRandomGimmick then
                // needs at least one enabled kind.
                isOneGimmickKind = true;
            }

            // Sized to the available kinds, not to the whole enum.
            gimmickSelectedNum = new int[availableGimmicks.Count];
        }

        /// <summary>
        /// Resets all four rooms and lays out the starting row. Room0 is in play, Room1 waits
        /// across the wide gap and Room2 one spacing beyond, labelled 1 and 2. This is called by
        /// ResetStage and when the walk back to Room0 finishes.
        /// </summary>
        public void init()
        {
            for (int i = 0; i < roomArray.Length; i++)
            {

                // Only rooms that currently hold a balloon reset it.
                if (roomArray[i].nowBalloon != null)
                {
                    roomArray[i].InitBalloon();
                }
                roomArray[i].ResetThis();
            }

            state = eStageState.Setup;

            room[0] = roomArray[0];
            room[1] = roomArray[1];
            room[2] = roomArray[2];

            room[0].transform.position = playStagePos;
            room[1].transform.position = waitFromCampPos;
            room[2].transform.position = waitFromCampPos + waitRightPos;

            room[1].guiRoom.SetScore(1);
            room[2].guiRoom.SetScore(2);

            roomID = 0;
            nowRoom = 0;

            SingletonMonoBehaviour<BackManager>.Instance.SetFirstPos();

            SingletonMonoBehaviour<SystemManager>.Instance.isPauseReserv = false;
            befRoom = null;

            // レジャー準備演出
            if (nowRoom <= maxRoom - 1)
            {
                // nowRoom is 0 here, so this clears the demo on the next room once at least one
                // treasure has been banked (maxRoom ≥ 1).
                room[1].SetDemoFlag(false); // 準備演出解除
            }
        }

        // Update is called once per frame
        void Update()
        {
            // Any other game state, PAUSE included, freezes the whole state machine.
            if (SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.GAME && 
                SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.RESULT)
            {
                return;
            }
            // エンドレスモードかどうか
            if (SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() != PLAY_MODE.ENDLESS)
            {
                // Only the endless mode is driven here.
                return;
            }

            switch (state)
            {
                case eStageState.Setup:
                    // Lets the 0.25 s sand effect play before the next room starts.
                    sandTimer -= Time.deltaTime;
                    if (sandTimer > 0)
                    {
                        break;
                    }

                    // In a gimmick room, Setup waits until the room's balloon reports full scale.
                    if (roomID != 0 && !room[0].isBalloonScaleMax)
                    {
                        break;
                    }

                    // nowRoom counts rooms since Room0, so the first gimmick room after it is 1.
                    nowRoom++;

                    // ギミックがなかったら作成
                    if (roomID != 0 && nowRoom > maxRoom)
                    {
                        // A room beyond maxRoom gets a new gimmick of the kind SetNextGimmick
                        // chose during the preceding Move. Appending it gives it list index
                        // nowRoom - 1, because the list already holds maxRoom entries.
                        GameObject gimmickObject = Instantiate(gimmicks[(int)gimmickKind]) as GameObject;
                        gimmickObject.GetComponent<Gimmick>().setMode(PLAY_MODE.ENDLESS);
                        gimmickObject.transform.parent = gimmickObjectArray.transform;

                        gimmickArrayList.Add(gimmickObject);
                    }
                    // ギミックが有ったら有るギミックを再開させる
                    else if(roomID != 0 && nowRoom <= maxRoom)
                    {
                        // A revisited room restarts the gimmick stored at index nowRoom - 1.
                        GameObject gimmickObject = gimmickArrayList[nowRoom - 1] as GameObject;
                        gimmickObject.GetComponent<Gimmick>().InitPlay();

                        // レジャー準備演出
                        if (nowRoom <= maxRoom - 1)
                        {
                            // If the following room (nowRoom + 1) is also a revisit, its demo is
                            // turned off.
                            room[1].SetDemoFlag(false); // 準備演出解除
                        }
                    }
                    else
                    {
                        // Only reached in room 0, where the increment is undone so nowRoom stays
                        // 0.
                        nowRoom--;
                    }

                    if (roomID != 0)
                    {
                        SingletonMonoBehaviour<Player>.Instance.SetThink();
                        SingletonMonoBehaviour<GameStateManager>.Instance.setisRetry(false);
                        // Pausing becomes possible again once a gimmick room starts. EndGimmick
                        // and SetGameover switch it off.
                        guiPauseLamp.GetComponent<GUIPause>().setPossible(true);
                    }

                    // Play timing restarts from zero for each room.
                    roomInitTimer = 0;
                    state = eStageState.Play;
                    break;
                case eStageState.Play:
                   roomInitTimer += Time.deltaTime;

                   // Room 0 has no gimmick and ends itself after StageData.stageInitTime. A
                   // gimmick room leaves Play only through a call to EndGimmick or SetGameover.
                   if (roomInitTimer > StageData.stageInitTime && roomID == 0)
                   {
                       EndGimmick();
                   }
                   break;
                
                case eStageState.CharaAnimOut:
                   if(SingletonMonoBehaviour<Player>.Instance.IsMovedOut())
                   {
                       // Starts the Setup delay for the sand effect created on the next line.
                       sandTimer = 0.25f;
                       Instantiate(sandEffects[1], sandEffectPos, sandEffects[1].gameObject.transform.rotation);

                       SingletonMonoBehaviour<BackManager>.Instance.SetMoveBack();

                       state = eStageState.CharaAnimMovingIn;

                       // Room0 is placed one wide gap left of the current play room, ready for the
                       // row to slide right onto it.
                       Vector3 pos = room[0].transform.position;
                       pos.x -= waitFromCampPos.x;
                       roomArray[0].transform.position = pos;
                   }
                    break;
                case eStageState.CharaAnimMovingIn:
                    // Dividing the gap by stageMoveTime / deltaTime gives a step of gap ×
                    // deltaTime / stageMoveTime, so the gap closes in about stageMoveTime seconds
                    // at any frame rate. The gap stays constant because every room moves together.
                    float speedX = (roomArray[roomID].transform.position.x - roomArray[0].transform.position.x) / (StageData.stageMoveTime / Time.deltaTime);
                    moveSpeed = new Vector3(speedX,0,0);

                   for(int i = 0; i < roomArray.Length; i++)
                   {
                       roomArray[i].transform.position += moveSpeed;
                   }

                   // Any overshoot is snapped back to the exact spots before init rebuilds the
                   // starting layout.
                   if(roomArray[0].transform.position.x > playStagePos.x)
                   {
                       SingletonMonoBehaviour<BackManager>.Instance.SetWait();

                       roomArray[0].transform.position = playStagePos;
                       roomArray[roomID].transform.position = waitFromCampPos;

                       // init sets state to Setup, so CharaAnimIn must be assigned after it.
                       init();
                       state = eStageState.CharaAnimIn;
                   }
                    break;
                case eStageState.CharaAnimIn:
                    
                   // The next Setup waits until the player is back in Wait.
                   if(SingletonMonoBehaviour<Player>.Instance.state == Player.eState.Wait)
                   {
                       state = eStageState.Setup;
                   }
                    break;
                case eStageState.Move:
                   // スピードを求める
                   float speedMoveX = (room[0].transform.position.x - room[1].transform.position.x) / (StageData.stageMoveTime / Time.deltaTime);
                   float speedMoveY = (room[0].transform.position.y - room[1].transform.position.y) / (StageData.stageMoveTime / Time.deltaTime);
                   moveSpeed = new Vector3(speedMoveX, speedMoveY, 0);

                    // Moves only the three slots of room[], not every entry of roomArray.
                    moveStage(moveSpeed);

                   // The scroll ends once room[1] passes the play position. Positions are then
                   // snapped and the slots rotated.
                   if(room[1].transform.position.x < playStagePos.x)
                   {
                       SingletonMonoBehaviour<BackManager>.Instance.SetWait();

                       room[1].transform.position = playStagePos;
                       // room[2] becomes room[1] when SetupNewRoom rotates the slots, so it waits
                       // one spacing ahead.
                       room[2].transform.position = waitRightPos;

                       state = eStageState.Setup;

                       Vector3 pos = room[1].transform.position;
                       pos.x -= waitRightPos.x;
                       // The room just left is parked one spacing behind the play position.
                       room[0].transform.position = pos;
                       
                       pos = room[1].transform.position;
                       // Room0 is parked one wide gap behind after a fresh init, and two wide gaps
                       // behind otherwise. When the room being left is Room0 itself, this
                       // overrides the placement above.
                       if (befRoom == null)
                       {
                          pos.x -= waitFromCampPos.x;
                       }
                        else
                       {
                          pos.x -= 2*waitFromCampPos.x;
                       }
                       roomArray[0].transform.position = pos;

                       SetupNewRoom();

                        // 避難部屋
                       if (roomID == 0)
                       {
                           break;
                       }

                       // Picks the kind for the entered room before Setup creates or restarts its
                       // gimmick.
                       SetNextGimmick();
                       room[0].GetComponent<Room>().SetRoomObjects(gimmickKind);
                       room[0].GetComponent<Room>().isBalloonScaleMax = false;
                       // Clearing isBalloonScaleMax makes Setup wait until the room reports a
                       // full-scale balloon again.
                       room[0].GetComponent<Room>().state = Room.eState.BalloonSetup;
                   }
                    break;

                case eStageState.GameOver:

                // Waits for the time-up animation started by SetGameover.
                if (timeUpGUI.GetComponent<GUITimeUp>().isAnimation)
                {
                    break;
                }

                // After ShowLastAnswer and a full balloon, the current gimmick is reset, restarted
                // in TimeUp and asked to show its answer. Clearing the flag keeps this to a single
                // time.
                if (isLastAnswer && room[0].isBalloonScaleMax)
                {
                    GameObject gimmickObject = gimmickArrayList[nowRoom - 1] as GameObject;
                    gimmickObject.GetComponent<Gimmick>().InitOver();

                    gimmickObject.GetComponent<Gimmick>().InitPlay();
                    gimmickObject.GetComponent<Gimmick>().state = eGimmickState.TimeUp;

                    gimmickObject.GetComponent<Gimmick>().ShowLastAnswer();
                    isLastAnswer = false;
                }

                   // RESULT keeps Update running, so this state repeats each frame, and
                   // setGameState ignores the repeated same-state calls.
                   SingletonMonoBehaviour<GameStateManager>.Instance.setGameState(GameStateManager.GAME_STATE.RESULT);
                    break;
                default:
                    break;
                   
            }

            
        }

        public void ShowLastAnswer()
        {
            room[0].state = Room.eState.ShowAnswer;
            // Consumed by the GameOver branch of Update.
            isLastAnswer = true;
        }

        public void HideLastAnswer()
        {
            room[0].state = Room.eState.Gameover;
            isLastAnswer = false;

            // The current gimmick sits at index nowRoom - 1, so nowRoom must be at least 1 here
            // and in InitLastGimmick.
            GameObject gimmickObject = gimmickArrayList[nowRoom - 1] as GameObject;
            gimmickObject.GetComponent<Gimmick>().HideLastAnswer();
        }

        public void InitLastGimmick()
        {
            // 終了したギミックをリセット
            GameObject gimmickObject = gimmickArrayList[nowRoom - 1] as GameObject;
            gimmickObject.GetComponent<Gimmick>().InitOver();

            // Leaves the finished gimmick waiting after its reset.
            gimmickObject.GetComponent<Gimmick>().state = eGimmickState.Wait;
        }

        public void OnPause()
        {
            room[0].OnPause();
        }

        public void OnResume()
        {
            room[0].OnResume();

            GameObject gimmickObject = gimmickArrayList[nowRoom - 1] as GameObject;

            // as GameObject yields null for an entry that is not a GameObject, which this check
            // skips.
            if (gimmickObject != null)
            {
                gimmickObject.GetComponent<Gimmick>().onResume();
            }
        }

        public void RoomTreasureIn()
        {
            Sound.SE.playSE("fx_good_treasure_my_a_01");
            room[0].SetAnimTrigger("TreasureIn");
            objCampDeco.GetComponent<CampDecoration>().AddDeco();
        }

        public void RoomMiss()
        {
            for (int i = 0; i < room.Length; i++)
            {
                room[i].SetAnimTrigger("Miss");
            }

            // Room0 also gets its own trigger, even when it is one of the three slots above.
            roomArray[0].SetAnimTrigger("subMiss");
        }

        /// <summary>
        /// treasureの時
        /// </summary>
        public void EndGimmick()
        {
            // Pausing stays off while the stage moves, and Setup turns it back on for the next
            // gimmick room.
            guiPauseLamp.GetComponent<GUIPause>().setPossible(false);

            room[0].state = Room.eState.EndRoom;
            // Captured before the treasure branch clears befRoom. It decides where room[2] is
            // placed in the forward branch.
            Room prevRoom = befRoom;

            //// これが避難部屋かどうか
            if (roomID != 0 && nowRoom > maxRoom) // 避難部屋ではない
            {
                // A first clear of a room banks a treasure, and maxRoom becomes nowRoom. For room
                // 4 the player gains 200 and walks back to Room0 instead of moving on.
                maxRoom++;
                treasureCountGUI.SetScore(maxRoom);

                totalRoomCount++;

                // 宝を加算
                float score = treasureScore * SingletonMonoBehaviour<StageManager>.Instance.nowRoom;
                SingletonMonoBehaviour<Player>.Instance.AddScore(score);

                // 宝取りのしぐさ
                SingletonMonoBehaviour<Player>.Instance.GrabTreasure();

                // 砂嵐エフェクト
                Instantiate(sandEffects[0], sandEffectPos, sandEffects[0].gameObject.transform.rotation);

                // アニメーションをかける
                room[0].SetAnimTrigger("On");

                state = eStageState.CharaAnimOut;
                // befRoom is set here, because roomID becomes non-zero only through SetupNewRoom,
                // which assigns it.
                befRoom.ResetThis();
                befRoom = null;

                return;
            }

            // アニメーションをかける
            room[1].SetAnimTrigger("On");

            // In room 0 or a revisited room, the stage scrolls forward instead.
            SingletonMonoBehaviour<Player>.Instance.SetMove();
            SingletonMonoBehaviour<BackManager>.Instance.SetMoveFwd();

            // 退散部屋ならステートを変えて次の部屋配置
            state = eStageState.Move;

            room[2].ResetThis();
            if (prevRoom != null)
            {
                // room[2] becomes the following room after the Move. It goes two spacings ahead,
                // or past the wide gap plus one spacing when room 0 is left right after init.
                room[2].transform.position = 2 * waitRightPos;
            }
            else
            {
                room[2].transform.position = waitFromCampPos + waitRightPos;
            }

            // レジャー準備演出
            room[2].guiRoom.SetScore(SingletonMonoBehaviour<StageManager>.Instance.nowRoom + 3);
        }

        public void SetGameover()
        {
            guiPauseLamp.GetComponent<GUIPause>().setPossible(false);

            for (int i = 0; i < room.Length; i++)
            {
                room[i].StartGameover();
            }

            SingletonMonoBehaviour<StageManager>.Instance.timeUpGUI.GetComponent<GUITimeUp>().startAnim();

            // Assigned through the singleton, which is this instance after the check in Awake.
            SingletonMonoBehaviour<StageManager>.Instance.state = eStageState.GameOver;
        }

        /// <summary>
        /// ステージをリセット
        /// </summary>
        public void ResetStage()
        {
            for (int i = 0; i < gimmickArrayList.Count; i++)
            {
                GameObject gimmickObject = gimmickArrayList[i] as GameObject;
                // Every stored gimmick must have a GimmickTime component, which is switched off
                // before the object is destroyed.
                gimmickObject.GetComponent<GimmickTime>().Off();
                Destroy(gimmickObject);
            }
            gimmickArrayList.Clear();

            // The treasure count restarts, while totalRoomCount is cleared only by ResetThis.
            maxRoom = 0;
            treasureCountGUI.SetScore(maxRoom);

            SingletonMonoBehaviour<Player>.Instance.SetWait();

            init();
        }

        /// <summary>
        /// ステージをリセットとギミックリストをリセット
        /// </summary>
        public void ResetThis()
        {
            // The full reset: ResetStage, then the decoration, counters, pick counts and the
            // BackManager and Player resets.
            ResetStage();

            // 背景デコ
            objCampDeco.GetComponent<CampDecoration>().Init();

            totalRoomCount = 0;

            InitSelectedNum();

            roomInitTimer = 0;
            roomID = 0;
            nowRoom = 0;
            SingletonMonoBehaviour<BackManager>.Instance.ResetThis();
            SingletonMonoBehaviour<Player>.Instance.ResetThis();
        }

        
        // ランダムにギミックを決める
        private void SetRandomGimmick()
        {
            if (isOneGimmickKind)
            {
                gimmickKind = availableGimmicks[0];
                return;
            }

            // 選択された配列をチェック
            if (isAllSelectedNum(maxSelectNum))
            {
                // Once every kind has been picked maxSelectNum times, all counts start over.
                InitSelectedNum(); // リセット
            }

            for (int i = 0; i < gimmickSelectedNum.Length; i++)
            {
                // If every other kind is at the cap, kind i is taken whatever its count or the
                // previous kind. With counts {1,2,2} and cap 2, index 0 is taken.
                if (isAllSelectedNumNotID(i, maxSelectNum))
                {
                    gimmickKind = availableGimmicks[i];
                    oldGimmickKind = gimmickKind;
                    gimmickSelectedNum[i]++;

                    return;
                }
            }

            //ギミックを重複しないように選択
            int rnd;
            do
            {
                // The int overload of Random.Range excludes its upper bound, so rnd is always a
                // valid index.
                rnd = UnityEngine.Random.Range(0, availableGimmicks.Count);
                gimmickKind = availableGimmicks[rnd];
                // 前のギミックと今のギミックが一緒だったら
            } while (gimmickKind == oldGimmickKind || gimmickSelectedNum[rnd] >= maxSelectNum);

            // Counts the pick and remembers it, so the next random draw rejects this kind.
            gimmickSelectedNum[rnd]++;
            oldGimmickKind = gimmickKind;
        }

        private void SetNextGimmick()
        {
            // ランダムに
            if (roomID != 0 && nowRoom + 1 > maxRoom)
            {
                // Runs before Setup increments nowRoom, so nowRoom + 1 is the room being entered.
                // A room beyond maxRoom draws a random kind.
                SetRandomGimmick();
            }
            else // 今のギミックをセット
            {
                // A revisited room reads the kind of its stored gimmick at index nowRoom, which is
                // (nowRoom + 1) - 1.
                GameObject gimmickObject = gimmickArrayList[nowRoom] as GameObject;
                gimmickKind = gimmickObject.GetComponent<Gimmick>().gimmickKind;
            }
        }

        /// <summary>
        /// ステージを引数分動かす
        /// </summary>
        /// <param name="speed"></param>
        private void moveStage(Vector3 speed)
        {
            for (int i = 0; i < room.Length; i++)
            {
                room[i].transform.position += speed;
            }
        }

        private void SetupNewRoom()
        {
            // The room being left resets its balloon unless it is room 0.
            if (roomID != 0)
            {
                room[0].GetComponent<Room>().InitBalloon();
            }

            befRoom = room[0];

            // Slots shift forward, so the next room becomes the play room.
            room[0] = room[1];
            room[1] = room[2];

            int nextID = -1;
            int fwdID = -1;
            int backID = -1;

            // 番号変更
            switch (roomID)
            {
                // Room 0 and room 3 both lead to room 1, so play cycles 1, 2, 3, 1. fwdID is the
                // room after next and backID the remaining one.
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
            room[1] = roomArray[fwdID];
            room[2] = roomArray[backID];

            // レジャー準備演出
            room[1].guiRoom.SetScore(SingletonMonoBehaviour<StageManager>.Instance.nowRoom + 2);

            // nowRoom is still one less than the room entered, so this shows the demo only when
            // the entered room is beyond maxRoom.
            if (nowRoom >= maxRoom)
            {
                room[0].SetDemoFlag(true);
            }
            else
            {
                room[0].SetDemoFlag(false);
            }

            // 座標変更
            room[1].transform.position = waitRightPos;
        }

        /// <summary>
        /// 今生成されているギミックすべてを終わらせる処理をする
        /// </summary>
        public void InitAllGimmick()
        {
            for (int i = 0; i < gimmickArrayList.Count; i++)
            {
                GameObject gimmickObject = gimmickArrayList[i] as GameObject;
                // Calls InitOver on each stored gimmick without removing any from the list.
                gimmickObject.GetComponent<Gimmick>().InitOver();
            }
        }

        /// <summary>
        /// ギミック選択配列をリセットする
        /// </summary>
        public void InitSelectedNum()
        {
            for (int i = 0; i < gimmickSelectedNum.Length; i++)
            {
                gimmickSelectedNum[i] = 0;

            }
        }

        /// <summary>
        /// True only if every count equals n exactly. It is also true for an empty array.
        /// </summary>
        public bool isAllSelectedNum(int n)
        {
            for (int i = 0; i < gimmickSelectedNum.Length; i++)
            {
                if (gimmickSelectedNum[i] != n)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Same test, skipping index id.
        /// </summary>
        private bool isAllSelectedNumNotID(int id, int n)
        {
            for (int i = 0; i < gimmickSelectedNum.Length; i++)
            {
                if (id == i)
                {
                    continue;
                }

                if (gimmickSelectedNum[i] != n)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
