/*
 * Keeps the current and previous game states and reflects the current one in the scene.
 * ManagerChange activates the entry of States indexed by the state's numeric value, deactivates
 * the others, toggles Glow and runs InitState for per-state bookkeeping such as the pause counter.
 * setGameState stores the previous state, sets the new one and calls ManagerChange. Start applies
 * the serialized starting state once. Awake keeps a single persistent instance.
 */
using UnityEngine;

namespace zalreren
{
    /// <summary>
    /// ゲーム状態を管理するシングルトンクラス
    /// 重複作成を抑制
    /// </summary>
    public class GameStateManager : SingletonMonoBehaviour<GameStateManager>
    {
        /// <summary>
        /// ゲームの状態
        /// </summary>
        public enum GAME_STATE
        {
            /// <summary>
            /// These values double as indexes into States, so the array must follow this order. The
            /// implicit values are STAGE_SELECT 6, CREDIT 7 and HELP 8.
            /// </summary>
            TITLE = 0,          //タイトル
            GAME = 1,           //ゲーム
            PAUSE = 2,          //ポーズ
            RESULT = 3,         //リザルト
            RANKING = 4,     // ランキング
            OPTION = 5,
            STAGE_SELECT,
            CREDIT, //!< クレジット
            HELP,   //!< ヘルプ
        }

        [SerializeField]
        private GAME_STATE m_NowGameState;   // ゲームの状態
        [SerializeField]
        private GAME_STATE m_PrevGameState;  // 前のゲームの状態
        private bool m_isRetry;  // リザルトでリトライをしたか
        private bool isDoesNotLoopQuestionsFlag = false;//!< 問題繰り返ししないフラグ

        public bool isDoesNotLoopQuestions
        {
            get { return isDoesNotLoopQuestionsFlag; }
        }

        /// <summary>
        /// Element i is the object shown for the state whose numeric value is i.
        /// </summary>
        [SerializeField]
        private GameObject[] States;    // 状態オブジェクト配列
        /// <summary>
        /// Counts entries into PAUSE since the last TITLE, STAGE_SELECT or ResetPauseCounter.
        /// </summary>
        [SerializeField]
        private int m_PauseCounter;

        [SerializeField]
        private GameObject Glow;
        

        /// <summary>
        /// 各スクリプトの初期化.
        /// </summary>
        void Awake()
        {
            // A duplicate destroys itself, so only the registered Instance survives scene loads.
            if (this != SingletonMonoBehaviour<GameStateManager>.Instance)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

        }

        /// <summary>
        /// 初期化処理.
        /// </summary>
        void Start()
        {
            m_isRetry = false;
            // Previous equals current at startup, so getPrevGameState returns the initial state
            // until the first change.
            m_PrevGameState = m_NowGameState;
            m_PauseCounter = 0;
            //現在の状態に切り替える
            ManagerChange();
        }

        /// <summary>
        /// 新しい状態に遷移した直後に実行される
        /// </summary>
        private void InitState()
        {
            // Runs right after the new state's object is activated. OPTION, CREDIT and HELP have
            // no case and do nothing here.
            switch (m_NowGameState)
            {
                case GAME_STATE.TITLE:
                    m_PauseCounter = 0;
                    break;
                case GAME_STATE.STAGE_SELECT: // ステージセレクトの時
                    m_PauseCounter = 0;
                    break;
                case GAME_STATE.GAME: // ゲームの時
                    break;
                case GAME_STATE.PAUSE: // ポーズの時
                    // Incremented on each entry, so pausing twice in one game gives 2.
                    m_PauseCounter++;
                    break;
                case GAME_STATE.RESULT: // リザルトの時
                    break;
                case GAME_STATE.RANKING: // ランキング
                    break;
            }
        }

        /// <summary>
        /// 現在の状態に遷移する
        /// </summary>
        private void ManagerChange()
        {
            // If a state's value is not below States.Length, nothing is activated, Glow is left
            // unchanged and InitState is skipped.
            for (int i = 0; i < States.Length; i++)
            {
                if (i == (int)m_NowGameState)
                {
                    States[i].SetActive(true);
                    InitState();

                    // Glow is hidden on the title and game screens and shown for every other state
                    // that has an entry in States.
                    if (m_NowGameState == GAME_STATE.TITLE || m_NowGameState == GAME_STATE.GAME)
                    {
                        Glow.SetActive(false);
                    }
                    else
                    {
                        Glow.SetActive(true);
                    }
                }
                else
                {
                    States[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// ポーズ回数をリセットする
        /// </summary>
        public void ResetPauseCounter()
        {
            m_PauseCounter = 0;
        }

        /// <summary>
        /// 今の自身のシーンを知らせる.
        /// </summary>
        public GAME_STATE getNowGameState()
        {
            return m_NowGameState;
        }

        /// <summary>
        /// 前の自身のシーンを返す.
        /// </summary>
        /// <returns>The previous game state.</returns>
        public GAME_STATE getPrevGameState()
        {
            return m_PrevGameState;
        }

        /// <summary>
        /// ポーズ回数
        /// </summary>
        /// <returns></returns>
        public int getPauseCount()
        {
            return m_PauseCounter;
        }

        /// <summary>
        /// リザルトでリトライをしたかどうか
        /// </summary>
        /// <returns></returns>
        public bool getisRetry()
        {
            return m_isRetry;
        }

        public void setisRetry(bool set)
        {
            m_isRetry = set;
        }

        /// <summary>
        /// 自身のゲームの状態をセットする
        /// </summary>
        /// <param name="state">State.</param>
        public void setGameState(GAME_STATE state)
        {

            // Setting the current state again is ignored, so InitState does not rerun and the
            // previous state is kept.
            if (state == m_NowGameState)
                return;
            // 保存
            m_PrevGameState = m_NowGameState;
            // 新しい状態をセット
            m_NowGameState = state;
            //切り替える
            ManagerChange();
        }
    }
}
