/*
 * Handles one lever: a touch on its arm followed by a left or right flick turns the arm 30 degrees
 * that way, and the result is compared with answerDir. The state runs Wait, Flick, Move, then Done
 * on success or back to Wait on a miss. GimmickLever reads isMoving, isClear and isMiss each
 * frame. PlayDemo shows a hint pointing the correct way, and ResetThis restores everything and
 * parks the lever at (0, 5, 0).
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickObjectLever : MonoBehaviour
    {
        public enum eState
        {
            None,
            Wait,
            Flick,
            Move,
            Done,
        }
        public GameObject leverArm;     // 動くパーツ
        public GameObject leverDemo;    // デモ終わったら削除
        public GameObject leverHead;        // アニメーションをするための親	
        public eState state = eState.Wait;
        /// <summary>
        /// Multiplies bendDegree for turn speed: 30 × 5 = 150 degrees per second, so reaching the
        /// stop takes about 0.2 s.
        /// </summary>
        public float speed = 5f;

        public eDirection answerDir;
        public bool isMiss;                     // 失敗判定
        public bool isClear;                        // このレバーは成功した
        public bool isMoving;                       // Moveステートへ移行したら true

        eDirection flickDir;

        bool isLeft;
        bool isRight;

        float bendDegree = 30f;         // どこまで倒すか

        public void SetAnswer(eDirection ans)
        {
            answerDir = ans;
        }

        // Use this for initialization
        void Start()
        {
            ResetThis();
            // Clears the Wait trigger that ResetThis has just set.
            leverHead.GetComponent<Animator>().ResetTrigger("Wait");
        }

        // Update is called once per frame
        void Update()
        {
            // ポーズ中は動かない
            if (SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() == GameStateManager.GAME_STATE.PAUSE)
            {
                return;
            }

            switch (state)
            {
                case eState.Wait:
                    // Every Wait frame straightens the arm and clears isMiss and isMoving, so a
                    // miss flag lasts only until the lever's next Update in Wait.
                    leverArm.transform.localEulerAngles = Vector3.zero;
                    isMiss = false;
                    isMoving = false;

                    if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && 
						SingletonMonoBehaviour<InputManager>.Instance.touchObject == leverArm)
                    {
                        state = eState.Flick;
                    }

                    break;

                case eState.Flick:

                    // Polled every frame; directions other than left and right leave the lever in
                    // Flick.
                    flickDir = SingletonMonoBehaviour<InputManager>.Instance.GetFlickDir();

                    if (flickDir == eDirection.Right || flickDir == eDirection.Left)
                    {
                        isMoving = true;
                        Sound.SE.playSE("foley_movement_stone_my_a_01");
                        state = eState.Move;
                    }

                    // Tested after the flick, so a release in the same frame sends the lever back
                    // to Wait even after a flick was seen.
                    if (SingletonMonoBehaviour<InputManager>.Instance.TouchUp)
                    {
                        state = eState.Wait;
                    }
                    break;

                case eState.Move:
                    if( flickDir == eDirection.Right )
                    {
                        leverArm.transform.Rotate(new Vector3(0, 0, -bendDegree * speed * Time.deltaTime));

                        // Turning right lowers the angle, which Unity reports as 360 minus the
                        // turn. Below 330 means the arm is past -30, so it is clamped there and
                        // judged.
                        if (leverArm.transform.localEulerAngles.z < (360 - bendDegree) )
                        {
                            leverArm.transform.localEulerAngles = new Vector3(0, 0, -bendDegree);
                            CheckAnswer();
                        }
                    }
                    if( flickDir == eDirection.Left )
                    {
                        leverArm.transform.Rotate(new Vector3(0, 0, bendDegree * speed * Time.deltaTime));

                        // Turning left, the angle grows from 0; above 30 the arm is clamped at 30
                        // and judged.
                        if (leverArm.transform.localEulerAngles.z > (bendDegree))
                        {
                            leverArm.transform.localEulerAngles = new Vector3(0, 0, bendDegree);
                            CheckAnswer();
                        }
                    }
                    break;

                case eState.Done:
                    if (leverDemo != null)
                    {
                        leverDemo.SetActive(false);
                    }
                    break;
            }
        }

        // 倒した方向が正解かどうかを判定する
        private void CheckAnswer()
        {
            // A match locks the lever in Done; a mismatch plays Miss and returns to Wait, so the
            // player can flick again.
            if (flickDir == answerDir)
            {
                isClear = true;
                leverHead.GetComponent<Animator>().ResetTrigger("Wait");
                leverHead.GetComponent<Animator>().SetTrigger("Clear");
                state = eState.Done;
            }
            else
            {
                isMiss = true;
                leverHead.GetComponent<Animator>().ResetTrigger("Wait");
                leverHead.GetComponent<Animator>().SetTrigger("Miss");
                state = eState.Wait;
            }
        }

        private void UpdateDemoAnim()
        {
            if (leverDemo == null)
            {
                return;
            }
            leverDemo.GetComponent<Animator>().SetBool("IsLeft", isLeft);
            leverDemo.GetComponent<Animator>().SetBool("IsRight", isRight);
        }

        public void PlayDemo()
        {
            // A lever that is already solved shows no hint.
            if (state == eState.Done)
            {
                return;
            }
            leverDemo.SetActive(true);
            // Any answer other than Left, including None, shows the right-hand hint.
            if (answerDir == eDirection.Left)
            {
                isLeft = true;
            }
            else
            {
                isRight = true;
            }
            UpdateDemoAnim();
        }

        // 次のステージへ進む。
        // ゲームがリセットされるタイミングで実行する
        public void ResetThis()
        {
            leverHead.GetComponent<Animator>().SetTrigger("Wait");

            // The demo object is active while its Animator flags are cleared, then hidden again at
            // the end.
            leverDemo.SetActive(true);
            isLeft = false;
            isRight = false;
            UpdateDemoAnim();

            isMiss = false;
            isClear = false;
            isMoving = false;
            state = eState.Wait;
            // answerDir stays None until GimmickLever.InitPlay calls SetAnswer again.
            answerDir = eDirection.None;
            flickDir = eDirection.None;
            transform.position = new Vector3(0, 5, 0);
            leverDemo.SetActive(false);
        }
    }
}
