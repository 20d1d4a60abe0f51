/*
 * Controls one room of the challenge track: its flags, gimmick panel and room number, a balloon
 * that grows and shrinks, a treasure box for the clear room, and the greying and restoring of its
 * sprites. ChallengeManager drives it by setting state, which Update turns into balloon scaling,
 * and by calling SetRoomObjects, SetDemoFlag, SetStageClear, InitBalloon and the reset and pause
 * methods. Start caches every child SpriteRenderer with its color, so StartGameover can grey them
 * and ResetThis can restore them. Rooms with isFirstRoom set skip looking up the number, treasure
 * box and balloon container.
 */
using UnityEngine;

/// <summary>
/// タイムアタック背景の管理クラス
/// </summary>
namespace zalreren
{
    public class Room : MonoBehaviour
    {
        /// <summary>
        /// 最初に挑戦する部屋の場合はtrue
        /// </summary>
        public bool isFirstRoom;

        /// <summary>
        /// 背景地面色変更用
        /// </summary>
        public GameObject groundObject;

        /// <summary>
        /// チャレンジモードの現在ステージNoUI
        /// </summary>
        [HideInInspector]
        public GUINumber guiRoom;

        /// <summary>
        /// バルーンの状態を示す列挙体
        /// </summary>
        private enum eBalloonType
        {
            /// <summary>
            /// The values index balloonObjects.
            /// </summary>
            LookSide = 0,
            LookDown = 1,
        }

        /// <summary>
        /// ステージの状態
        /// </summary>
        public enum eState
        {
            /// <summary>
            /// プレイ中、遊んでいる
            /// </summary>
            Wait = 0,
            /// <summary>
            /// 移動中
            /// </summary>
            Move = 1,
            /// <summary>
            /// バルーンのセットアップ
            /// </summary>
            BalloonSetup = 2,
            /// <summary>
            /// ステージ終了
            /// </summary>
            EndRoom = 3,
            /// <summary>
            /// ゲームオーバー
            /// </summary>
            Gameover = 4,
            /// <summary>
            /// ゲームオーバー問題表示
            /// </summary>
            ShowAnswer = 5,
        };
        /// <summary>
        /// Set by ChallengeManager, and Update acts on it every frame.
        /// </summary>
        public eState state;

        /// <summary>
        /// [0] is shown when SetDemoFlag receives true, and [1] otherwise.
        /// </summary>
        public GameObject[] flagObjects;      // Demo, 挑戦中のフラグパターン
        private GameObject nowFlag;           // 使用中のフラグオブジェクトのポインタ

        /// <summary>
        /// Scaled together with nowBalloon, and recolored on pause, resume and reset.
        /// </summary>
        private GameObject balloonEmpty;      // バルーンの色変化用

        public GameObject[] balloonObjects;   // 全種類バルーンオブジェクト
        [HideInInspector]
        public GameObject nowBalloon;           // 現在のバルーンオブジェクトポインタ

        private GameObject treasureBox;       // バルーン前方に配置する宝箱オブジェクトのセット

        /// <summary>
        /// Indexed by the eGimmick value, so the order must follow that enum.
        /// </summary>
        public GameObject[] panelObjects;     // パネルパターン
        private GameObject nowPanel = null;

        /// <summary>
        /// Set by SetStageClear. While it is true, SetDemoFlag does nothing, so the treasure
        /// display stays. SetRoomObjects and InitBalloon clear it.
        /// </summary>
        private bool isNextClear = false;   // クリア演出

        private Vector3 changeScaleSpeed;     // 変化量
        private Vector3 balloonOriginalPos;     // バルーンの初期座標
        /// <summary>
        /// True once the balloon has finished growing; ChallengeManager's Setup case waits on it.
        /// </summary>
        public bool isBalloonScaleMax;

        private Vector3 zeroScale = Vector3.zero; // 最小スケール
        private Vector3 fullScale = Vector3.one; // 最大スケール

        // 一時停止へのオフセット
        private Vector3 pauseOffset = new Vector3(0, 0, -3.0f);

        // 子供取得用
        private SpriteRenderer[] children;

        // 色の初期化
        private Color[] childrenResetColor;

        /// <summary>
        /// initialize
        /// </summary>
        void Start()
        {
            // Includes the ground sprite, so StartGameover and ResetThis recolor the ground too.
            children = transform.GetComponentsInChildren<SpriteRenderer>();
            childrenResetColor = new Color[children.Length];
            for (int i = 0; i < children.Length; i++)
            {
                childrenResetColor[i] = children[i].color;
            }

            // The ground is the first child's first child. Its color follows BackManager and is
            // refreshed in Update.
            groundObject = transform.GetChild(0).GetChild(0).gameObject;
            groundObject.GetComponent<SpriteRenderer>().color = BackManager.Instance.getGroundColor();

            // For these rooms guiRoom, treasureBox and balloonEmpty stay null, which is why
            // DeactivateAll and ResetThis check for null.
            if (isFirstRoom)
            {
                return;
            }

            // オブジェクトを抽出
            guiRoom = transform.FindChild("PanelObjects/RoomNumber").GetComponent<GUINumber>();

            treasureBox = transform.FindChild("PanelObjects/StageTreasure").gameObject;

            balloonEmpty = transform.FindChild("BalloonObjects/Game_Balloon").gameObject;

            for (int i = 0; i < flagObjects.Length; i++)
            {
                flagObjects[i].SetActive(false);
            }

            for (int i = 0; i < panelObjects.Length; i++)
            {
                panelObjects[i].SetActive(false);
            }

            treasureBox.SetActive(false);
        }

        /// <summary>
        /// update
        /// </summary>
        void Update()
        {
            // BalloonSetup and EndRoom return to Wait once scaling finishes. Gameover and
            // ShowAnswer keep scaling and skip the ground refresh, so the grey from StartGameover
            // stays.
            switch (state)
            {
                case eState.BalloonSetup:
                    groundObject.GetComponent<SpriteRenderer>().color = BackManager.Instance.getGroundColor();
                    if (MaximizeBalloon())
                    {
                        state = eState.Wait;
                    }
                    break;

                case eState.EndRoom:
                    groundObject.GetComponent<SpriteRenderer>().color = BackManager.Instance.getGroundColor();
                    if (MinimizeBalloon())
                    {
                        state = eState.Wait;
                    }
                    break;

                case eState.Gameover:
                    MinimizeBalloon();
                    break;

                case eState.ShowAnswer:
                    MaximizeBalloon();
                    break;

                default:
                    groundObject.GetComponent<SpriteRenderer>().color = BackManager.Instance.getGroundColor();
                    break;
            }
        }

        private void UpdateScale(Vector3 target, Vector3 fromScale)
        {
            // The per-frame step is the full range divided by StageData.balloonScaleTime /
            // Time.deltaTime, measured between fixed endpoints rather than from the current scale,
            // so the change is linear. At 20 frames, scaling from 0 to 1 moves 0.05 per frame. z
            // is left unchanged.
            float xMove = (target.x - fromScale.x) / (StageData.balloonScaleTime / Time.deltaTime);
            float yMove = (target.y - fromScale.y) / (StageData.balloonScaleTime / Time.deltaTime);
            changeScaleSpeed = new Vector3(xMove, yMove, 0);

            Vector3 scale = nowBalloon.transform.localScale + changeScaleSpeed;

            nowBalloon.transform.localScale = scale;
            balloonEmpty.transform.localScale = scale;
        }

        private bool MaximizeBalloon()
        {
            // Without a balloon this reports not finished, so BalloonSetup keeps waiting.
            if (nowBalloon == null)
            {
                return false;
            }

            // Only x is compared. An overshoot from the last step is snapped to full scale on the
            // next frame, which is the only call that returns true.
            if (nowBalloon.transform.localScale.x < fullScale.x)
            {
                UpdateScale(fullScale, zeroScale);
            }
            else
            {
                nowBalloon.transform.localScale = fullScale;
                balloonEmpty.transform.localScale = fullScale;
                isBalloonScaleMax = true;

                return true;
            }
            return false;
        }

        private bool MinimizeBalloon()
        {
            if (nowBalloon == null)
            {
                return false;
            }

            // Mirrors MaximizeBalloon, ending at zero scale and clearing isBalloonScaleMax.
            if (nowBalloon.transform.localScale.x > zeroScale.x)
            {
                UpdateScale(zeroScale, fullScale);
            }
            else
            {
                nowBalloon.transform.localScale = zeroScale;
                balloonEmpty.transform.localScale = zeroScale;
                isBalloonScaleMax = false;

                return true;
            }
            return false;
        }

        /// <summary>
        /// ギミックの種類を受け取って、パネルとバルーンを適切な物に差し替える
        /// </summary>
        /// <param name="gimmickKind">挑戦するステップのギミックの種類</param>
        public void SetRoomObjects(eGimmick gimmickKind)
        {
            // Leaves clear-room mode, so a reused room shows its gimmick.
            isNextClear = false;
            treasureBox.SetActive(false);

            // Color and Lever use the side-facing balloon. Every other kind, including unlisted
            // ones, uses the downward one.
            switch (gimmickKind)
            {
                case eGimmick.Color:
                case eGimmick.Lever:
                    nowBalloon = balloonObjects[(int)eBalloonType.LookSide];
                    break;

                case eGimmick.Card:
                case eGimmick.Angle:
                case eGimmick.Slot:
                case eGimmick.Route:
                default:
                    nowBalloon = balloonObjects[(int)eBalloonType.LookDown];
                    break;
            }

            // Only the panel for this kind stays active.
            for (int i = 0; i < panelObjects.Length; i++)
            {
                panelObjects[i].SetActive(false);
            }

            nowPanel = panelObjects[(int)gimmickKind];
            nowPanel.SetActive(true);
        }

        private void DeactivateAll()
        {
            // These checks cover rooms with isFirstRoom set, whose lookups were skipped in Start.
            if (guiRoom != null)
            {
                guiRoom.gameObject.SetActive(false);
            }

            for (int i = 0; i < flagObjects.Length; i++)
            {
                if (flagObjects[i] != null)
                {
                    flagObjects[i].SetActive(false);
                }
            }

            for (int i = 0; i < panelObjects.Length; i++)
            {
                if (panelObjects[i] != null)
                {
                    panelObjects[i].SetActive(false);
                }
            }

            if (treasureBox != null)
            {
                treasureBox.SetActive(false);
            }
        }

        public void SetStageClear()
        {
            // Set before hiding everything, so later SetDemoFlag calls leave only the treasure box
            // showing.
            isNextClear = true;

            DeactivateAll();
            treasureBox.SetActive(true);
        }
        public void StartGameover()
        {
            for (int i = 0; i < children.Length; i++)
            {
                // Dark grey with each sprite's original alpha. ResetThis restores the cached
                // colors.
                children[i].color = new Color(0.3f, 0.3f, 0.3f, childrenResetColor[i].a);
            }
            guiRoom.gameObject.SetActive(false);
            state = eState.Gameover;
        }

        public void SetAnimTrigger(string trigger)
        {
            GetComponent<Animator>().SetTrigger(trigger);
        }

        public void SetDemoFlag(bool isDemo)
        {
            // A clear room keeps its treasure display.
            if (isNextClear)
            {
                return;
            }
            DeactivateAll();

            // The room number is shown with either flag.
            guiRoom.gameObject.SetActive(true);

            if (isDemo)
            {
                if (flagObjects[0] != null)
                {
                    flagObjects[0].SetActive(true);
                }
                if (flagObjects[1] != null)
                {
                    flagObjects[1].SetActive(false);
                }
            }
            else
            {
                if (flagObjects[0] != null)
                {
                    flagObjects[0].SetActive(false);
                }
                if (flagObjects[1] != null)
                {
                    flagObjects[1].SetActive(true);
                }
            }
        }

        public void InitBalloon()
        {
            // isNextClear must be cleared before SetDemoFlag, which otherwise returns early.
            // nowBalloon must already be set, which ChallengeManager.init checks first.
            treasureBox.SetActive(false);
            isNextClear = false;
            SetDemoFlag(false);
            isBalloonScaleMax = false;
            nowBalloon.transform.localScale = zeroScale;
            balloonEmpty.transform.localScale = zeroScale;
        }

        public void OnPause()
        {
            // pauseOffset is added here and subtracted in OnResume, so pause and resume calls must
            // come in pairs.
            transform.position += pauseOffset;
            Color color = balloonEmpty.GetComponent<SpriteRenderer>().color;
            // While paused, the balloon container becomes fully opaque. OnResume and ResetThis
            // return it to alpha 200/255.
            color.a = 1.0f;
            balloonEmpty.GetComponent<SpriteRenderer>().color = color;

            for (int i = 0; i < balloonEmpty.transform.childCount; i++)
            {
                SpriteRenderer sprite = balloonEmpty.transform.GetChild(i).GetComponent<SpriteRenderer>();
                if (sprite != null)
                {
                    // Direct children take the container's whole color, not only its alpha.
                    sprite.color = color;
                }
            }
        }

        public void OnResume()
        {
            transform.position -= pauseOffset;
            Color color = balloonEmpty.GetComponent<SpriteRenderer>().color;
            color.a = 200 / 255.0f;
            balloonEmpty.GetComponent<SpriteRenderer>().color = color;

            for (int i = 0; i < balloonEmpty.transform.childCount; i++)
            {
                SpriteRenderer sprite = balloonEmpty.transform.GetChild(i).GetComponent<SpriteRenderer>();
                if (sprite != null)
                {
                    sprite.color = color;
                }
            }
        }

        public void ResetThis()
        {
            // Parks the room at (0, 5, 0). ChallengeManager.init then moves the window rooms into
            // place.
            transform.position = new Vector3(0, 5, 0);
            
            if (balloonEmpty != null)
            {
                Color color = balloonEmpty.GetComponent<SpriteRenderer>().color;
                color.a = 200 / 255.0f;
                balloonEmpty.GetComponent<SpriteRenderer>().color = color;

                for (int i = 0; i < balloonEmpty.transform.childCount; i++)
                {
                    SpriteRenderer sprite = balloonEmpty.transform.GetChild(i).GetComponent<SpriteRenderer>();
                    if (sprite != null)
                    {
                        sprite.color = color;
                    }
                }
            }

            // Undoes the grey set by StartGameover.
            for (int i=0; i < children.Length; i++)
            {
                children[i].color = childrenResetColor[i];
            }

            groundObject.GetComponent<SpriteRenderer>().color = BackManager.Instance.getGroundColor();

            // Hides the number, flags, panels and treasure box, and leaves the balloon scale as it
            // is.
            DeactivateAll();
            state = eState.Wait;
        }
    }
}
