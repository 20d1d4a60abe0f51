/*
 * Covers the screen with a coloured overlay whose alpha a coroutine raises from 0 to 1, holds
 * during a blackout, then lowers back to 0. Fade starts TransScene, which updates the shared flags
 * and m_Alpha each frame. OnGUI reads those values and draws a stretched one-pixel white texture
 * tinted by m_FadeColor. Awake creates that texture only on the surviving singleton instance.
 * isFade and isBlackout let callers wait for the whole fade or for the fully covered phase.
 */
using UnityEngine;
using System.Collections;

namespace zalreren
{
    /// <summary>
    /// フェード管理システム
    /// ゲーム中のフェードのオン・オフを制御する
    /// </summary>
    public class FadeManager : SingletonMonoBehaviour<FadeManager>
    {
        /// <summary>
        /// Tinted through GUI.color and stretched to the full screen in OnGUI.
        /// </summary>
        private Texture2D m_FadeTex;

        //フェードをしているかどうか
        [SerializeField]
        private bool m_isFade = false;
        /// <summary>
        /// True only during the hold between fade-out and fade-in.
        /// </summary>
        [SerializeField]
        private bool m_isBlackout = false;
        [SerializeField]
        private Color m_FadeColor = Color.black;
        //フェードの量
        [SerializeField]
        private float m_Alpha = 0.0f;
        [SerializeField]
        private float m_FadeTime = 0.7f;
        [SerializeField]
        private float m_BlackoutTime = 0;

        void Awake()
        {
            // A second instance destroys its own GameObject and returns before creating a texture.
            if (this != SingletonMonoBehaviour<FadeManager>.Instance)
            {
                Destroy(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);

            // RGB24 has no alpha channel, so all transparency comes from GUI.color in OnGUI.
            m_FadeTex = new Texture2D(1, 1, TextureFormat.RGB24, false);
            for (int y = 0; y < 1; y++)
            {
                for (int x = 0; x < 1; x++)
                {
                    m_FadeTex.SetPixel(x, y, Color.white);
                }
            }
            m_FadeTex.Apply();
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        /// <summary>
        /// フェードの初期化
        /// </summary>
        public void Init()
        {
        }

        /// <summary>
        /// フェードの表示処理.
        /// </summary>
        public void OnGUI()
        {
            // Nothing is drawn while no fade coroutine is running.
            if (!m_isFade)
            {
                return;
            }

            //フェードを画面全体に入力するための処理
            GUI.color = new Color(m_FadeColor.r, m_FadeColor.g, m_FadeColor.b, m_Alpha);
            //フェードを初め状態で表示
            GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), m_FadeTex);
        }

        /// <summary>
        /// 設定された時間で画面をフェードアウト・フェードインさせる.
        /// </summary>
        public void Fade()
        {
            // Uses the inspector values, 0.7 seconds each way and no hold by default.
            StartCoroutine(TransScene(m_FadeTime, m_BlackoutTime));
        }

        //フェード
        public void Fade(float fade, float blackout)
        {
            StartCoroutine(TransScene(fade, blackout));
        }

        /// <summary>
        /// フェードアウトし、暗転後に通常の画面状態へ戻す.
        /// </summary>
        /// <param name="interval">フェードにかける時間 </param>
        /// <param name="blackout">暗転している時間 </param>
        private IEnumerator TransScene(float interval, float blackout)
        {

            //フェード中
            m_isFade = true;
            //フェード度
            float time = 0;

            while (time <= interval)
            {
                // time / interval rises from 0 toward 1. With interval 0.7 and 0.1 s frames, alpha
                // steps through 0, 0.14 and 0.29. Mathf.Lerp clamps its factor, so alpha never
                // exceeds 1.
                m_Alpha = Mathf.Lerp(0f, 1f, time / interval);
                time += Time.deltaTime;
                // Waits one frame, so each step of the loop runs once per frame.
                yield return 0;
            }

            time = 0;
            m_isBlackout = true;
            // Because the test is <=, even a zero blackout holds for at least one frame.
            while (time <= blackout)
            {
                time += Time.deltaTime;
                yield return 0;
            }
            m_isBlackout = false;
            time = 0;

            while (time <= interval)
            {
                m_Alpha = Mathf.Lerp(1f, 0f, time / interval);
                time += Time.deltaTime;
                yield return 0;
            }

            //フェード終了
            m_isFade = false;
            // The last fade-in step can leave alpha slightly above 0, so it is zeroed here.
            m_Alpha = 0.0f;

        }

        /// <summary>
        /// フェード中の処理かどうか
        /// </summary>
        /// <returns></returns>
        public bool isFade()
        {
            return m_isFade;
        }

        public bool isBlackout()
        {
            return m_isBlackout;
        }
    }
}
