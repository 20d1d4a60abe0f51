/*
 * Controls one color button: touching it shows its fire particles, white for an answer button and
 * black otherwise, and during the answer demo its glow sprite pulses. Child 0 holds the fire
 * particle system and child 1 the glow sprite, and Init hides both by zeroing their alpha. Update
 * skips paused frames, reacts to a touch, then runs the glow state machine, where Wait does
 * nothing and AlphaUp and AlphaDown alternate.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectColor : MonoBehaviour
    {
        public enum eObjectColorState
        {
            Wait,
            AlphaUp,
            AlphaDown,
        }

        public eObjectColorState state;

        GameObject fire;
        GameObject glow;
        ParticleSystem particle;
        /// <summary>
        /// Seconds for one glow cycle; playDemo sets it to 1.
        /// </summary>
        float demoTime = 0.5f;

        public int id;
        public bool isAnswer;
        public bool isOverDemo = true;

        void Start()
        {
            state = eObjectColorState.Wait;

            fire = transform.GetChild(0).gameObject;
            glow = transform.GetChild(1).gameObject;

            particle = fire.GetComponent<ParticleSystem>();
            Init();
        }

        // 非表示状態にする
        public void Init() 
        {
            Color c = particle.startColor;
            c.a = 0f;
            particle.startColor = c;

            Color color = glow.GetComponent<SpriteRenderer>().color;
            color.a = 0f;
            glow.GetComponent<SpriteRenderer>().color = color;
        }

        void Update()
        {
            // ポーズ中は動かない
            if (SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState()
                == GameStateManager.GAME_STATE.PAUSE)
            {
                return;
            }

            // タッチされたら
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown &&
                SingletonMonoBehaviour<InputManager>.Instance.touchObject == gameObject)
            {
                // 色を変える
                Color c = particle.startColor;
                if (isAnswer)
                {
                    c = Color.white;
                }
                else
                {
                    c = Color.black;
                }
                c.a = 1f;
                particle.startColor = c;

                // アニメーションしない状態に
                isOverDemo = true;
            }

            switch (state)
            {
                case eObjectColorState.Wait:
                    break;
                case eObjectColorState.AlphaUp:
                    Color color = glow.GetComponent<SpriteRenderer>().color;
                    
                    // The rise takes two thirds of demoTime: the step is 1.5·deltaTime/demoTime,
                    // so with demoTime 1 alpha goes from 0 to 1 in about 0.67 s.
                    color.a += (1 / (demoTime *2f/3f /Time.deltaTime));
                    
                    glow.GetComponent<SpriteRenderer>().color = color;
                    
                    if (glow.GetComponent<SpriteRenderer>().color.a >= 1)
                    {
                        state = eObjectColorState.AlphaDown;
                    }
                    break;

                case eObjectColorState.AlphaDown:
                    Color glowColor = glow.GetComponent<SpriteRenderer>().color;
                    // The fall is twice as fast at 3·deltaTime/demoTime. From 1 down to 0.15 takes
                    // about 0.28 s with demoTime 1, and then the pulse rises again.
                    glowColor.a -= (1 / (demoTime *1f/3f /Time.deltaTime));
                    glow.GetComponent<SpriteRenderer>().color = glowColor;

                    if (glow.GetComponent<SpriteRenderer>().color.a <= 0.15f)
                    {
                        state = eObjectColorState.AlphaUp;
                    }
                    break;

                default:
                    break;
            }
        }

        public void playDemo()
        {
            demoTime = 1f;
            // The pulse stops only when setState(Wait) is called, as GimmickColor.InitOver does.
            state = eObjectColorState.AlphaUp;
        }

        public void setState(eObjectColorState s)
        {
            state = s;
        }
    }
}
