/*
 * Shows a ranking window that slides in on enable, waits for the back button, then slides out and
 * returns GameStateManager to the state it reports as previous. OnEnable runs Init, which records
 * the window's hidden position and starts APEAR, before the Ranking component's own Init; Update
 * dispatches on m_NowState each frame.
 */
using UnityEngine;

namespace zalreren
{
    public class RankingManager : SingletonMonoBehaviour<RankingManager>
    {

        public GameObject RankinGUI;
        public GameObject RankingWindow;
        public GameObject LabelRanking;
        public GameObject Ranking;
        public GameObject buttonBack;

        private enum RANKING_STATE
        {
            APEAR,
            WAIT,
            OUT,
        }

        [SerializeField]
        private RANKING_STATE m_NowState;

        [SerializeField]
        private float m_Apear_Time = 0.2f;  //登場時間
        private float m_StateTimer;
        /// <summary>
        /// Window start position captured by Init; Apear moves the window by its y to world y 0
        /// over m_Apear_Time, and Out moves it back.
        /// </summary>
        private Vector3 m_OutPos;


        /// <summary>
        /// Only the first instance survives scene loads; duplicates destroy their GameObject.
        /// </summary>
        void Awake()
        {
            if (this != SingletonMonoBehaviour<RankingManager>.Instance)
            {
                Destroy(this.gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {

        }

        void Update()
        {
            switch (m_NowState)
            {
                case RANKING_STATE.APEAR:
                    Apear();
                    break;

                case RANKING_STATE.WAIT:
                    Wait();
                    break;


                case RANKING_STATE.OUT:
                    Out();
                    break;

            }
        }

        //登場
        public void Apear()
        {
            m_StateTimer += Time.deltaTime;

            Vector3 pos = RankingWindow.transform.position;

            // The step is m_OutPos.y / m_Apear_Time per second; an offset of 5 over 0.2 s is 25
            // units per second, and the end snaps to exactly y 0.
            pos.y -= m_OutPos.y / m_Apear_Time * Time.deltaTime;


            if (m_StateTimer > m_Apear_Time)
            {
                pos.y = 0.0f;
                m_StateTimer = 0.0f;

                m_NowState = RANKING_STATE.WAIT;

            }

            RankingWindow.transform.position = pos;
        }

        //待機
        public void Wait()
        {


            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown)
            {
                if (SingletonMonoBehaviour<InputManager>.Instance.touchObject == buttonBack)
                {
                    Sound.SE.playSE("ui_touch_cancel_e_my_a_01");

                    m_NowState = RANKING_STATE.OUT;
                }
            }
        }

        //退場
        public void Out()
        {
            m_StateTimer += Time.deltaTime;
            Vector3 pos = RankingWindow.transform.position;


            pos.y += m_OutPos.y / m_Apear_Time * Time.deltaTime;


            if (m_StateTimer > m_Apear_Time)
            {
                pos = m_OutPos;
                m_StateTimer = 0.0f;
                // The state becomes WAIT after leaving, not APEAR; Init resets it on the next
                // enable.
                m_NowState = RANKING_STATE.WAIT;

                // Passes back the state GameStateManager reports as previous.
                SingletonMonoBehaviour<GameStateManager>.Instance.setGameState(SingletonMonoBehaviour<GameStateManager>.Instance.getPrevGameState());
            }

            RankingWindow.transform.position = pos;
        }

        public void Init()
        {
            m_OutPos = RankingWindow.transform.position;
            m_NowState = RANKING_STATE.APEAR;
            m_StateTimer = 0.0f;
            RankinGUI.SetActive(true);
        }
        void OnEnable()
        {
            Init();

            Ranking.GetComponent<Ranking>().Init();
        }

        void OnDisable()
        {
            // The null check also skips an unassigned or destroyed RankinGUI.
            if (RankinGUI != null)
            {
                RankinGUI.SetActive(false);
            }
        }
    }
}
