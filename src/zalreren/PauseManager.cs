/*
 * Drives a pause overlay as a state machine stepped once per frame. Enabling the component runs
 * Init, which pauses the current mode's manager and starts a slide-and-grow animation; Update then
 * dispatches on m_NowState. From WAIT, closing resumes play and animates back to the game. Retry,
 * Title or Stage Select instead open a confirm panel whose Yes starts a fade and a full exit that
 * resets the mode's stage before passing the next state to GameStateManager. All animations share
 * m_StateTimer, m_Apear_Time and m_OutPos, the filter start position captured in Init, so Init
 * must run before any state handler.
 */
using UnityEngine;

namespace zalreren
{
    public class PauseManager : SingletonMonoBehaviour<PauseManager>
    {
        public GameObject PauseGUI;
        public GameObject guiFilter;
        public GameObject guiSelectFilter;

        public GameObject guiWindow;
        public GameObject guiRetry;
        public GameObject guiTitle;
        public GameObject guiStageSelect;
        public GameObject guiBack;
        public GameObject guiPause;
        public GameObject guiSelect_Yes;
        public GameObject guiSelect_No;
        public GameObject guiClose;

        public GameObject guiLabel_R;
        public GameObject guiLabel_T;
        public GameObject guiLabel_S;


        /// <summary>
        /// States run APEAR then WAIT, then either OUT, or SELECT_APEAR, SELECT_WAIT and SELECT_OUT
        /// (which goes back to WAIT) or ALL_OUT.
        /// </summary>
        private enum PAUSE_STATE
        {
            APEAR,
            WAIT,
            SELECT_APEAR,
            SELECT_WAIT,
            SELECT_OUT,
            ALL_OUT,
            OUT,
        }

        [SerializeField]
        private PAUSE_STATE m_NowState;

        /// <summary>
        /// Captured once in Awake, so Init's play-mode offsets are applied to the original layout
        /// each time and never pile up across repeated pauses.
        /// </summary>
        [SerializeField]
        private Vector3 m_RetryDefaultPos;
        [SerializeField]
        private Vector3 m_TitleDefaultPos;
        [SerializeField]
        private Vector3 m_BackDefaultPos;

        /// <summary>
        /// Duration in seconds of every slide, grow and shrink in this class; each per-frame step
        /// divides by it, so zero would make the steps infinite.
        /// </summary>
        [SerializeField]
        private float m_Apear_Time = 0.2f;  //登場時間
        /// <summary>
        /// Seconds spent in the current animating state; each handler resets it to zero when its
        /// animation ends.
        /// </summary>
        private float m_StateTimer;
        /// <summary>
        /// Start position of guiFilter recorded by Init; slides move by its y toward world y 0 and
        /// snap back to it on exit, and guiSelectFilter is also snapped to this same point.
        /// </summary>
        private Vector3 m_OutPos;
        /// <summary>
        /// Game state passed to GameStateManager when OUT or ALL_OUT finishes.
        /// </summary>
        private GameStateManager.GAME_STATE m_NextGameState;
        /// <summary>
        /// Pending confirmable choice: 0 Retry, 1 Title, 2 Stage Select, and -1 (set by Init) for
        /// none.
        /// </summary>
        private int m_Select;


        /// <summary>
        /// Only the first instance survives scene loads; a duplicate destroys its GameObject and
        /// returns before reading any button positions.
        /// </summary>
        void Awake()
        {
            if (this != SingletonMonoBehaviour<PauseManager>.Instance)
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            // Awake runs before OnEnable, so these defaults exist before the first Init reads
            // them.
            m_RetryDefaultPos = guiRetry.transform.localPosition;
            m_TitleDefaultPos = guiTitle.transform.localPosition;
            m_BackDefaultPos = guiBack.transform.localPosition;

        }

        void Start()
        {

        }

        void Update()
        {
            switch (m_NowState)
            {
                case PAUSE_STATE.APEAR:
                    Apear();
                    break;

                case PAUSE_STATE.WAIT:
                    Wait();
                    break;

                case PAUSE_STATE.SELECT_APEAR:
                    Select_Apear();
                    break;

                case PAUSE_STATE.SELECT_WAIT:
                    Select_Wait();
                    break;

                case PAUSE_STATE.SELECT_OUT:
                    Select_Out();
                    break;


                case PAUSE_STATE.ALL_OUT:
                    All_Out();
                    break;

                case PAUSE_STATE.OUT:
                    Out();
                    break;

            }
        }

        /// <summary>
        /// Runs on every enable, resetting the selection, collapsing the window to scale zero and
        /// restarting at APEAR.
        /// </summary>
        public void Init()
        {
            m_Select = -1;
            guiWindow.transform.localScale = Vector3.zero;
            // The filter's current position is taken as its hidden start point; Apear slides it
            // from here down to y 0.
            m_OutPos = guiFilter.transform.position;
            m_NowState = PAUSE_STATE.APEAR;
            m_StateTimer = 0.0f;
            Vector3 dPos = Vector3.zero;

            // Endless mode hides Stage Select, so Retry and Title move down and Back moves up by
            // 0.15; for example, a Retry default y of 0.3 becomes 0.15. Challenge restores the
            // defaults. Other modes neither pause a manager nor move buttons.
            if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS)
            {
                SingletonMonoBehaviour<StageManager>.Instance.OnPause();

                dPos.y = 0.15f;

                guiRetry.transform.localPosition = m_RetryDefaultPos - dPos;
                guiTitle.transform.localPosition = m_TitleDefaultPos - dPos;
                guiBack.transform.localPosition = m_BackDefaultPos + dPos;

            }
            else if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE)
            {
                SingletonMonoBehaviour<ChallengeManager>.Instance.OnPause();

                guiRetry.transform.localPosition = m_RetryDefaultPos;
                guiTitle.transform.localPosition = m_TitleDefaultPos;
                guiBack.transform.localPosition = m_BackDefaultPos;
            }

            PauseGUI.SetActive(true);

            // Stage Select is shown only in challenge mode; other modes leave its visibility
            // unchanged.
            switch (SystemManager.Instance.getNowPlayMode())
            {
                case PLAY_MODE.ENDLESS:
                    guiStageSelect.SetActive(false);
                    break;

                case PLAY_MODE.CHALLENGE:
                    guiStageSelect.SetActive(true);
                    break;
            }



        }
        //登場
        private void Apear()
        {
            m_StateTimer += Time.deltaTime;

            float w;
            Vector3 pos = guiFilter.transform.position;

            // The filter moves down m_OutPos.y every m_Apear_Time, covering the whole offset in
            // that time; an offset of 10 over 0.2 s is 50 units per second.
            pos.y -= m_OutPos.y / m_Apear_Time * Time.deltaTime;


            w = guiWindow.transform.localScale.x;
            // Width grows from zero by 1 per m_Apear_Time; height is 1.5 times width capped at 1,
            // so it is full at two thirds of the time (about 0.133 s of 0.2 s).
            w += 1.0f / m_Apear_Time * Time.deltaTime;


            // Past the time, values snap to their exact end points, absorbing overshoot from
            // uneven frame times.
            if (m_StateTimer > m_Apear_Time)
            {
                w = 1.0f;

                pos.y = 0.0f;
                m_StateTimer = 0.0f;

                m_NowState = PAUSE_STATE.WAIT;

            }

            Vector3 nextScale = guiWindow.transform.localScale;
            nextScale.z = 1.0f;
            nextScale.x = w;
            nextScale.y = w * 1.5f;

            if (nextScale.y > 1.0f)
            {
                nextScale.y = 1.0f;
            }

            guiWindow.transform.localScale = nextScale;
            guiFilter.transform.position = pos;
        }

        //待機
        private void Wait()
        {


            // Back, Pause and Close all resume the paused mode's manager and exit to GAME without
            // confirmation.
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown)
            {
                if (SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiBack ||
                    SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiPause ||
                    SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiClose)
                {
                    Sound.SE.playSE("fx_smoke_my_b_01");

                    if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS)
                    {
                        SingletonMonoBehaviour<StageManager>.Instance.OnResume();
                    }
                    else if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE)
                    {
                        SingletonMonoBehaviour<ChallengeManager>.Instance.OnResume();
                    }

                    m_NowState = PAUSE_STATE.OUT;
                    m_NextGameState = GameStateManager.GAME_STATE.GAME;
                }
            }



            // Retry, Title and Stage Select each record m_Select and open the confirm panel
            // showing only their own label; each test compares touchObject with a different
            // button.
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiRetry)
            {
                Sound.SE.playSE("ui_touch_enter_my_f_01");
                m_Select = 0;

                m_NowState = PAUSE_STATE.SELECT_APEAR;


                guiLabel_R.SetActive(true);
                guiLabel_T.SetActive(false);
                guiLabel_S.SetActive(false);
            }
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiTitle)
            {
                Sound.SE.playSE("ui_touch_enter_my_f_01");
                m_Select = 1;

                m_NowState = PAUSE_STATE.SELECT_APEAR;

                guiLabel_R.SetActive(false);
                guiLabel_T.SetActive(true);
                guiLabel_S.SetActive(false);
            }
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiStageSelect)
            {
                Sound.SE.playSE("ui_touch_enter_my_f_01");
                m_Select = 2;

                m_NowState = PAUSE_STATE.SELECT_APEAR;

                guiLabel_R.SetActive(false);
                guiLabel_T.SetActive(false);
                guiLabel_S.SetActive(true);
            }
        }

        //退場
        private void Out()
        {
            // Reverses Apear: the filter rises toward m_OutPos and the window shrinks evenly,
            // without the 1.5 height ratio.
            m_StateTimer += Time.deltaTime;
            Vector3 pos = guiFilter.transform.position;


            pos.y += m_OutPos.y / m_Apear_Time * Time.deltaTime;


            float w;
            w = guiWindow.transform.localScale.x;
            w -= 1.0f / m_Apear_Time * Time.deltaTime;


            // At the end the window is reset to full scale and the filter to its start; m_NowState
            // stays OUT here, and only Init, run from OnEnable, sets it back to APEAR.
            if (m_StateTimer > m_Apear_Time)
            {
                w = 1.0f;

                pos = m_OutPos;
                m_StateTimer = 0.0f;

                SingletonMonoBehaviour<GameStateManager>.Instance.setGameState(m_NextGameState);
            }

            Vector3 nextScale = guiWindow.transform.localScale;
            nextScale.z = 1.0f;
            nextScale.x = nextScale.y = w;
            guiWindow.transform.localScale = nextScale;
            guiFilter.transform.position = pos;

        }


        //選んだ後


        //登場
        private void Select_Apear()
        {
            // Slides the confirm filter down by the same m_OutPos.y offset from its current
            // position, snapping to y 0 before SELECT_WAIT.
            m_StateTimer += Time.deltaTime;

            Vector3 pos = guiSelectFilter.transform.position;

            pos.y -= m_OutPos.y / m_Apear_Time * Time.deltaTime;


            if (m_StateTimer > m_Apear_Time)
            {
                pos.y = 0.0f;
                m_StateTimer = 0.0f;

                m_NowState = PAUSE_STATE.SELECT_WAIT;

            }
            guiSelectFilter.transform.position = pos;
        }

        //待機
        private void Select_Wait()
        {
            // Yes starts the fade at once; the SELECT_OUT set here is replaced by ALL_OUT for
            // choices 0 to 2, so the exit goes straight to the full exit with the matching next
            // state.
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiSelect_Yes)
            {
                Sound.SE.playSE("ui_touch_enter_my_f_01");

                SingletonMonoBehaviour<FadeManager>.Instance.Fade();
                m_NowState = PAUSE_STATE.SELECT_OUT;

                switch (m_Select)
                {
                    case 0:
                        m_NowState = PAUSE_STATE.ALL_OUT;
                        m_NextGameState = GameStateManager.GAME_STATE.GAME;
                        break;
                    case 1:
                        m_NowState = PAUSE_STATE.ALL_OUT;
                        m_NextGameState = GameStateManager.GAME_STATE.TITLE;
                        break;
                    case 2:
                        m_NowState = PAUSE_STATE.ALL_OUT;
                        m_NextGameState = GameStateManager.GAME_STATE.STAGE_SELECT;
                        break;

                    // An m_Select outside 0 to 2 is treated as a cancel, and the panel closes back
                    // to WAIT.
                    default:
                        Sound.SE.playSE("ui_touch_cancel_e_my_a_01");
                        m_NowState = PAUSE_STATE.SELECT_OUT;
                        break;
                }


            }
            // No closes only the confirm panel; the pause window stays in WAIT.
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject == guiSelect_No)
            {
                Sound.SE.playSE("ui_touch_cancel_e_my_a_01");

                m_NowState = PAUSE_STATE.SELECT_OUT;
            }
        }

        //退場
        private void Select_Out()
        {
            m_StateTimer += Time.deltaTime;

            Vector3 pos = guiSelectFilter.transform.position;


            // Slides the confirm filter back up and snaps it to m_OutPos, returning to WAIT so
            // another button can be picked.
            pos.y += m_OutPos.y / m_Apear_Time * Time.deltaTime;

            if (m_StateTimer > m_Apear_Time)
            {
                pos = m_OutPos;
                m_StateTimer = 0.0f;
                m_NowState = PAUSE_STATE.WAIT;
            }

            guiSelectFilter.transform.position = pos;

        }

        //退場
        private void All_Out()
        {
            // Same exit animation as Out, but guiSelectFilter is moved with guiFilter so the
            // confirm panel leaves together with the window.
            m_StateTimer += Time.deltaTime;
            Vector3 pos = guiFilter.transform.position;


            pos.y += m_OutPos.y / m_Apear_Time * Time.deltaTime;


            float w;
            w = guiWindow.transform.localScale.x;
            w -= 1.0f / m_Apear_Time * Time.deltaTime;


            if (m_StateTimer > m_Apear_Time)
            {
                // After the animation time, the hand-off also waits until FadeManager reports a
                // blackout or no fade running; until then the timer keeps growing and the
                // per-frame steps keep applying.
                if (SingletonMonoBehaviour<FadeManager>.Instance.isBlackout() == true ||
                    SingletonMonoBehaviour<FadeManager>.Instance.isFade() == false)
                {
                    SingletonMonoBehaviour<GameStateManager>.Instance.ResetPauseCounter();

                    // Retry re-inits gimmicks, restarts the stage (Retry in challenge) and sets
                    // the retry flag; Title resets the mode's stage; Stage Select resets only
                    // ChallengeManager, the one mode where that button is shown.
                    switch (m_Select)
                    {
                        case 0:
                            if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS)
                            {
                                SingletonMonoBehaviour<StageManager>.Instance.InitAllGimmick();
                                SingletonMonoBehaviour<StageManager>.Instance.ResetThis();
                            }
                            else if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE)
                            {
                                SingletonMonoBehaviour<ChallengeManager>.Instance.InitAllGimmick();
                                SingletonMonoBehaviour<ChallengeManager>.Instance.Retry();
                            }

                            SingletonMonoBehaviour<GameStateManager>.Instance.setisRetry(true);

                            break;
                        case 1:
                            if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS)
                            {
                                SingletonMonoBehaviour<StageManager>.Instance.InitAllGimmick();
                                SingletonMonoBehaviour<StageManager>.Instance.ResetThis();
                            }
                            else if (SystemManager.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE)
                            {
                                SingletonMonoBehaviour<ChallengeManager>.Instance.InitAllGimmick();
                                SingletonMonoBehaviour<ChallengeManager>.Instance.ResetThis();
                            }
                            break;
                        case 2:

                            SingletonMonoBehaviour<ChallengeManager>.Instance.InitAllGimmick();
                            SingletonMonoBehaviour<ChallengeManager>.Instance.ResetThis();
                            break;

                    }

                    w = 1.0f;

                    pos = m_OutPos;
                    m_StateTimer = 0.0f;

                    SingletonMonoBehaviour<GameStateManager>.Instance.setGameState(m_NextGameState);
                }

            }



            Vector3 nextScale = guiWindow.transform.localScale;
            nextScale.z = 1.0f;
            nextScale.x = nextScale.y = w;
            guiWindow.transform.localScale = nextScale;
            // The chained assignment puts both filters at the same position.
            guiSelectFilter.transform.position = guiFilter.transform.position = pos;

        }


        void OnEnable()
        {
            Init();
        }

        void OnDisable()
        {
            // Unity's null check also catches a destroyed object, so hiding is skipped when
            // PauseGUI is unassigned or already destroyed.
            if (PauseGUI != null)
            {
                PauseGUI.SetActive(false);
            }
        }

    }
}
