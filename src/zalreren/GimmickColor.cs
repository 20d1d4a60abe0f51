/*
 * Runs the color-button puzzle: the player must touch every button whose index is in the answer
 * set, and touching any other button of the set ends the round as a failure. Start finds the
 * button parent and reads the AnswerColor component, then calls CreateAnswer and InitPlay in that
 * order, so the arrays are sized before positions and flags are written. CreateAnswer fixes the
 * answer indices and a random slot order. InitPlay places the buttons and clears the touch flags,
 * play judges each touch against the answer, and InitOver parks the buttons and restores their
 * colors. The inherited state and timer fields drive the Wait, Play, Clear and Failure flow.
 */
using UnityEngine;

namespace zalreren
{
    public class GimmickColor : Gimmick {

        // ID配列
        GameObject[] ColorButtonArray;
        // カラーボタンの座標データ配列
        Vector3[] colorButtonPos = {
            new Vector3(-0.8f, -0.19f, -1f),
            new Vector3(0.8f, -0.19f, -1f),
            new Vector3(0f, -0.19f, -1f),
            new Vector3(0.5f, -0.74f, -1f),
            new Vector3(-0.5f, -0.74f, -1f)
        };
        // 本物のボタンの色
        Color[] buttonColor;
		// 正解色、isContainで正誤判定にも使用。
        public int[] answerID;

        // こっから下（InitPlayとかで参照されるもの）はAnswerColor作って入れる
        public int answerMaxID;
        /// <summary>
        /// Length of answerID and isTouch.
        /// </summary>
        public int answerNum;

		// インスタンス化
		public AnswerColor answerPrefab;

        // タッチされたかどうかを判定するためのフラグ配列
        public bool[] isTouch;

		// ボタンの座標を格納する配列
		int[] posId;

        // AnswerColorコンポーネント
        AnswerColor ans;


        // Method
        protected override void Start()
        {
            base.Start();		// 今までButton全部押してたやつ。普通のスタート関数
			gimmickKind = eGimmick.Color;

            objParent = GameObject.Find("GimmickObject/Colors");
            // The parent's child count sizes both arrays, so it must be at least answerMaxID.
            ColorButtonArray = new GameObject[objParent.transform.childCount];
            buttonColor = new Color[ColorButtonArray.Length];
            ans = GetComponent("AnswerColor") as AnswerColor;       // 答え取得

            // Must run before InitPlay, which reads answerMaxID, answerID and posId.
            CreateAnswer();     // 答え作る

            InitPlay();
        }

        // 答え作る
        protected override void CreateAnswer()
        {
            // 各々で呼び出し
            if (mode == PLAY_MODE.ENDLESS)
            {
                // Endless mode spans the full Level0 to Level4 range; other modes take their
                // bounds from ChallengeManager.
                ans.SetLevel(eLevel.Level0, eLevel.Level4);
            }
            else
            {
                ans.SetLevel(ChallengeManager.Instance.levelMin, ChallengeManager.Instance.levelMax);
            }

            // こっからは同じ
            answerMaxID = ans.answer.answerMaxID;
            answerNum = ans.answer.answerNum;
            answerID = new int[answerNum];

            // Copies the indices into a fresh array owned by this gimmick.
            for (int i = 0; i < answerID.Length; i++)
            {
                answerID[i] = ans.answer.answerID[i];
            }

            // タッチフラグ
            isTouch = new bool[answerNum];

            // 位置配列
            posId = new int[answerMaxID];
            // Example: answerMaxID 3 gives getRandomNumbers(0, 2, 3), a shuffle of {0,1,2} such as
            // {2,0,1}, so button 0 sits in slot 2 at (0, -0.19).
            posId = getRandomNumbers(0, answerMaxID - 1, answerMaxID);
        }

        // 次のステージ初期化
        public override void InitPlay()
        {
            for (int i = 0; i < answerMaxID; i++)
            {
                // オブジェクト名より取得
                ColorButtonArray[i] = objParent.transform.GetChild(i).gameObject;
                // id and isAnswer are rewritten every round because the answer set can change
                // between rounds.
                ColorButtonArray[i].GetComponent<GimmickObjectColor>().id = i;
                if (isContainsAnswerID(i))
                {
                    ColorButtonArray[i].GetComponent<GimmickObjectColor>().isAnswer = true;
                }
                else
                {
                    ColorButtonArray[i].GetComponent<GimmickObjectColor>().isAnswer = false;
                }

                // オブジェクトに座標を入れよう
                Vector3 pos = colorButtonPos[posId[i]];
                ColorButtonArray[i].transform.position = pos;

                // Read after placement so that InitOver can restore whatever the sprite showed at
                // round start.
                buttonColor[i] = ColorButtonArray[i].GetComponent<SpriteRenderer>().color;
            }
            
            timer = 0.0f;
            isActive = true;

            // Clears progress from the previous round; isTouch was sized by CreateAnswer.
            for (int i = 0; i < isTouch.Length; i++)
            {
                isTouch[i] = false;
            }

            state = eGimmickState.Wait;
        }

        // 終了時ステージリセット
        public override void InitOver()
        {
            base.InitOver();

            for (int i = 0; i < answerMaxID; i++)
            {
                // Parks each button at (0, 5, 0) until the next InitPlay moves it into a slot.
                ColorButtonArray[i].transform.position = new Vector3(0.0f, 5.0f, 0.0f);

                // Stops any glow pulse, and Init hides the fire and glow again.
                ColorButtonArray[i].GetComponent<GimmickObjectColor>().setState(GimmickObjectColor.eObjectColorState.Wait);
                ColorButtonArray[i].GetComponent<GimmickObjectColor>().Init();

                // Relies on InitPlay having captured buttonColor for this index.
                ColorButtonArray[i].GetComponent<SpriteRenderer>().color = buttonColor[i];
            }
            isActive = false;
            state = eGimmickState.Wait;
        }

        //デモ開始
        protected override void demo()
        {
            base.demo();
            // This gimmick goes from demo straight to Play in a single call, with no wait.
            overDemo();
            timer = 0.0f;
            playTime.StartTime();
            state = eGimmickState.Play;
        }

        // ゲーム再生
        protected override void play()
        {
            base.play();

            // While isTimeUpNow is set, no touch is judged.
            if (isTimeUpNow)
            {
                return;
            }

            // 何か押された時に正解の色であるかを判別する。
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown)
            {
                // おされたターゲットインスタンスが求めているインスタンスである場合isTouchを更新する
                for (int i = 0; i < answerID.Length; i++)
                {
                    if (SingletonMonoBehaviour<InputManager>.Instance.touchObject == ColorButtonArray[answerID[i]])
                    {
                        Sound.SE.playSE("fx_fire_my_a_01");
                        isTouch[i] = true;
                    }
                }

                // touchObjectがisAnwwerでない場合かつ、ボタンのgameObjectである場合はmiss
                if (!isContainsAnswer() && isTouchColorObject(SingletonMonoBehaviour<InputManager>.Instance.touchObject))
                {
                    Debug.Log("Miss");
                    state = eGimmickState.Failure;
                }
            }
            //五感ステージ 失敗判定ここまで

            // 正解処理
            if (isAllAnswerTouched())
            {
                timer = 0f;
                state = eGimmickState.Clear;
            }
        }

        // ゲーム回答アニメーション
        protected override void playDemo()
        {
            // Only the answer buttons start the glow pulse.
            for (int i = 0; i < answerID.Length; i++)
            {
                ColorButtonArray[answerID[i]].GetComponent<GimmickObjectColor>().playDemo();
            }
        }

        // ゲーム回答アニメーション終了
        protected override void overDemo()
        {
        }

        // 正解アニメーション終了
        protected override void ClearAnimation()
        {
            base.ClearAnimation();
        }

        // 答えとして配列内のisTouch全てがtrueかどうかを判定するやつ
        private bool isAllAnswerTouched()
        {
            // Returns false at the first untouched answer. Returns true when all answers are
            // touched or when isTouch is empty.
            for (int i = 0; i < isTouch.Length; i++)
            {
                if (!isTouch[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns true if any answer button has isOverDemo set; touching a button sets that flag.
        /// </summary>
        private bool isOverDemo()
        {
            for (int i = 0; i < answerID.Length; i++)
            {
                if (ColorButtonArray[answerID[i]].GetComponent<GimmickObjectColor>().isOverDemo)
                {
                    return true;
                }
            }
            return false;
        }

        // ボタンがColorButtonArray内に存在しているかを判定する関数。 - true
        private bool isTouchColorObject(GameObject button)
        {
            // A null button never matches, so the method returns false after the loop.
            for (int i = 0; i < ColorButtonArray.Length; i++)
            {
                if (button == null)
                {
                    continue;
                }

                if (ColorButtonArray[i] == button)
                {
                    return true;
                }
            }
            return false;
        }

        // answerIDに含まれているかを判定する関数 - true
        private bool isContainsAnswer()
        {
            // Reads the current touchObject instead of taking a parameter, so it only gives a
            // meaningful result in the frame of the touch.
            bool found = false;

            for (int i = 0; i < answerID.Length; i++)
            {
                if (SingletonMonoBehaviour<InputManager>.Instance.touchObject == ColorButtonArray[answerID[i]])
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Linear search, used by InitPlay to flag the answer buttons.
        /// </summary>
        private bool isContainsAnswerID(int id)
        {
            bool found = false;
            for (int i = 0; i < answerID.Length; i++)
            {
                if (answerID[i] == id)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }

        // xからyの中からランダムにnこ選び出して配列にして返す
        protected int[] getRandomNumbers(int x, int y, int n)
        {
            // Bad bounds are only logged and execution continues; copying then fails with a size
            // or index exception.
            if (x > y || y - x + 1 < n)
            {
                Debug.Log("BUG!!! getRandomNumbers");
            }

            int[] numbers = new int[y - x + 1];
            int[] rand = new int[n];

            for (int i = 0; i < numbers.Length; i++)
            {
                numbers[i] = i + x;
            }

            // 適当にスワップ
            for (int i = 0; i < numbers.Length; i++)
            {
                int random = Random.Range(0, numbers.Length);
                swap(i, random, numbers);
            }
            // 決められたところまで抜き取る。
            for (int i = 0; i < n; i++)
            {
                rand[i] = numbers[i];
            }
            return rand;
        }

        // 2つの位置をスワップする配列を使ったバー
        protected void swap(int x, int y, int[] array)
        {
            // Exchanges array[x] and array[y] in place; equal indices leave the array unchanged.
            int r = array[y];
            array[y] = array[x];
            array[x] = r;
        }
    }
}
