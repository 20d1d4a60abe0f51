/*
 * Runs the lever puzzle: each active lever has a required flick direction. The round clears when
 * every lever has moved and reached its clear state, and fails as soon as any lever reports a
 * miss. Start reads AnswerLever, CreateAnswer copies one direction per lever, and InitPlay hands
 * each lever its direction and places it. play polls the levers' isMoving, isClear and isMiss
 * flags each frame, and InitOver resets each lever through ResetThis.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickLever : Gimmick {

        //レバーの座標データ配列
        private Vector3[] leverPos = 
        {
            new Vector3( -0.7f, -0.52f, -1f ),
            new Vector3( 0.7f, -0.52f, -1f ),
            new Vector3( 0f, -1.08f, -2f ),
        };

        GimmickObjectLever[] leverArray;

        AnswerLever ans;

        public eDirection[] answerID;
        public int answerNum;

        // Use this for initialization
        protected override void Start()
        {
            base.Start();
            gimmickKind = eGimmick.Lever;

            objParent = GameObject.Find("GimmickObject/Lever");
            leverArray = new GimmickObjectLever[objParent.transform.childCount];

            ans = GetComponent("AnswerLever") as AnswerLever; // 答え取得

            CreateAnswer(); // 答え作る

            InitPlay();
        }

        // 答え作る
        protected override void CreateAnswer()
        {
            // 各々で呼び出し
            if (mode == PLAY_MODE.ENDLESS)
            {
                ans.SetLevel(eLevel.Level0, eLevel.Level4);
            }
            else
            {
                ans.SetLevel(ChallengeManager.Instance.levelMin, ChallengeManager.Instance.levelMax);
            }

            // こっからは同じ
            answerNum = ans.answer.answerMaxID;
            answerID = new eDirection[answerNum];

            for (int i = 0; i < answerID.Length; i++)
            {
                answerID[i] = ans.answer.answerDir[i];
            }
        }

        public override void InitPlay()
        {
            for (int i = 0; i < answerNum; i++)
            {
                // Lever i is child i of the lever parent, so the parent needs at least answerNum
                // children.
                leverArray[i] = objParent.transform.GetChild(i).gameObject.GetComponent("GimmickObjectLever") as GimmickObjectLever;
                leverArray[i].SetAnswer(answerID[i]);
            }
            // Example: a single lever goes to (0, -1.08, -2); with two, lever 0 goes left at x
            // -0.7 and lever 1 right at x 0.7.
            if (answerNum == 1)
            {
                leverArray[0].transform.position = leverPos[2];
            }
            else
            {
                for (int i = 0; i < answerNum; i++)
                {
                    leverArray[i].transform.position = leverPos[i];
                }
            }

            timer = 0.0f;
            isActive = true;

            state = eGimmickState.Wait;

        }

        // 終了時ステージリセット
        public override void InitOver()
        {
            base.InitOver();

            for (int i = 0; i < answerNum; i++)
            {
                leverArray[i].ResetThis();
            }
            isActive = false;

            state = eGimmickState.Wait;
        }

        //デモ開始
        protected override void demo()
        {
            base.demo();

            // Stays in demo until timer passes 1 second, then starts the play clock.
            if (timer > 1.0f)
            {
                timer = 0.0f;
                overDemo();
                playTime.StartTime();
                state = eGimmickState.Play;
            }
        }
        // ゲーム再生
        protected override void play()
        {
            base.play();

            if (isTimeUpNow)
            {
                return;
            }

            // クリアチェック
            if( isAllAnswerTouched() && IsAllClear())
            {
                timer = 0f;
                state = eGimmickState.Clear;
            }
            // 失敗判定
            else if( CheckMiss() )
            {
                state = eGimmickState.Failure;
            }
        }

        protected override void ClearAnimation()
        {
            base.ClearAnimation();
        }

        // 全てのレバーの判定を実行し、一つでも失敗していたら処理
        // true 失敗時
        private bool CheckMiss()
        {
            for (int i = 0; i < answerNum; i++)
            {
                if (leverArray[i].isMiss)
                {
                    return true;
                }
            }
            return false;
        }

        // 全てのレバーの判定を行ったかどうかの判定
        public bool isAllAnswerTouched()
        {
            for (int i = 0; i < answerNum; i++)
            {
                // isMoving stays true from the flick until the lever next runs its Wait state.
                if (!leverArray[i].isMoving)
                {
                    return false;
                }
            }
            return true;
        }

        // 全てのレバーの判定を行い クリア状態かどうか
        private bool IsAllClear()
        {
            for (int i=0; i < answerNum; i++)
            {
                if( ! leverArray[i].isClear)
                {
                    return false;
                }
            }
            return true;
        }

        // ゲームデモ
        protected override void playDemo()
        {
            // Levers that are already Done skip their hint.
            for (int i = 0; i < answerID.Length; i++)
            {
                leverArray[i].PlayDemo();
            }
        }
    }
}
