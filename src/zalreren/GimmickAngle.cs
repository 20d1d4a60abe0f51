/*
 * Runs a dial puzzle in which a piece, turned by horizontal drags, must be left on a randomly
 * generated slot for each layer in turn. Start sizes three tables of eleven squares and builds the
 * answer sequence through AnswerAngle. InitPlay then binds scene children by index and lays out
 * the field through FieldSetting. Each playing frame, play turns drag distance into queued steps
 * of 18 degrees, and a release after a move calls Judge, which advances m_NowLayer, ends in Clear
 * or sets Failure. InitOver and timeUp park objects at m_OutPos, and timeUp also fades in the
 * answer shadows for every layer.
 */
using UnityEngine;
using System;

namespace zalreren
{
    public class GimmickAngle : Gimmick
    {
        /// <summary>
        /// One table of the field: its root object and the square sprites found under its eleven
        /// rotating children.
        /// </summary>
        public struct Angle_Field
        {
            public GameObject Table;
            /// <summary>
            /// Sized to m_AllSquare in Start; entry j is child 0 of table child j, and InitOver and
            /// FieldSetting rotate that square's parent rather than the square itself.
            /// </summary>
            public GameObject[] Square;
        }

        [SerializeField]
        const int TABLE_MAX = 3;
        [SerializeField]
        const int SQUARE_MAX = 5;
        [SerializeField]
        const int DARK_SQUARE_MAX = 6;
        /// <summary>
        /// Local x offset of the piece's child for each layer, indexed by m_NowLayer; Judge raises
        /// that index up to m_AnswerNum on the final clear, so three layers use index 3 and the
        /// array needs one more entry than there are layers.
        /// </summary>
        float[] Layer_Pos = { -1.47f, -1.155f, -0.79f, -0.43f};

        [SerializeField]
        int m_AnswerNum;
        [SerializeField]
        int[] m_Answer;
        [SerializeField]
        int m_Move_Pow = 60;
        [SerializeField]
        float m_Move_Wait = 0.1f;
        [SerializeField]
        Vector3 m_OutPos;

        AnswerAngle ans;


        Angle_Field[] m_Tables;
        GameObject m_Piece;
        GameObject objShadow;
        GameObject objFilter;
        GameObject objEffect;
        GameObject[] objAnswerShadow;

        /// <summary>
        /// True from a touch down that is not on the pause lamp until the next touch up; play
        /// ignores drags while it is false.
        /// </summary>
        bool m_isFirstTouch;
        Vector3 m_FirstTouchPos;
        /// <summary>
        /// Selected slot, 0 to 4; FieldSetting starts it at 2, and the piece angle is -18 * (3 +
        /// m_SelectPos), which lines the piece up with square 3 + m_SelectPos.
        /// </summary>
        int m_SelectPos;
        /// <summary>
        /// Index of the layer being solved; it also indexes m_Answer, Layer_Pos and the effect
        /// children.
        /// </summary>
        int m_NowLayer;
        /// <summary>
        /// Squares per table: 2 * SQUARE_MAX + 1 = 11, spanning 0 to -180 degrees in 18-degree
        /// steps.
        /// </summary>
        int m_AllSquare;
        public float TestSquarePos;
        public float TestRot;
        float m_WaitTimer;
        /// <summary>
        /// Steps owed by the current drag, positive to the right; cleared on touch up.
        /// </summary>
        int m_MoveStack;

        /// <summary>
        /// Shadow fade target and per-call increment: starting from zero, the alpha reaches 0.4
        /// after about 20 calls.
        /// </summary>
        float m_Shadow_Alpha = 0.4f;
        float m_Shadow_Speed = 0.02f;

        GameObject m_pauseObj;

        /// <summary>
        /// Set once a step inside the slot range has been applied since touch down; a release
        /// judges only when it is set.
        /// </summary>
        bool m_isMove;

        protected override void Start ()
        {
            base.Start ();

            gimmickKind = eGimmick.Angle;

            m_AllSquare = SQUARE_MAX * 2 + 1;

            objParent = GameObject.Find ("GimmickObject/Angle");

            m_Tables = new Angle_Field[TABLE_MAX];
            for(int i = 0; i < TABLE_MAX; i++) {
                m_Tables[i].Square = new GameObject[m_AllSquare];
            }
            m_OutPos = new Vector3 (0f, 5f, 0f);

            ans = GetComponent<AnswerAngle> ();
            // The answer must exist before InitPlay, because FieldSetting reads m_AnswerNum and,
            // in demo play, m_Answer.
            CreateAnswer ();

            InitPlay ();

            // Touches that start on this lamp are not taken as drags in play.
            m_pauseObj = SingletonMonoBehaviour<GameManager>.Instance.gameGUI.transform.FindChild("Pause_Lamp").gameObject;
        }

        public override void InitPlay()
        {
            m_isFirstTouch = false;
            m_isMove = false;
            m_WaitTimer = 0f;
            m_MoveStack = 0;

            m_SelectPos = 0;
            m_NowLayer = 0;

            // Scene layout is fixed by child index: 0 to 2 are tables, 3 the piece, 4 the filter,
            // 5 the shadow, 6 the effects and 7 the three answer shadows.
            m_Piece = objParent.transform.GetChild(3).gameObject;
            objFilter = objParent.transform.GetChild(4).gameObject;
            objShadow = objParent.transform.GetChild(5).gameObject;
            objEffect = objParent.transform.GetChild(6).gameObject;
            objAnswerShadow = new GameObject[3];
            objAnswerShadow[0] = objParent.transform.GetChild(7).transform.GetChild(0).gameObject;
            objAnswerShadow[1] = objParent.transform.GetChild(7).transform.GetChild(1).gameObject;
            objAnswerShadow[2] = objParent.transform.GetChild(7).transform.GetChild(2).gameObject;

            for(int i = 0; i < TABLE_MAX; i++) {
                m_Tables[i].Table = objParent.transform.GetChild(i).gameObject;
                
                for(int j = 0; j < m_AllSquare; j++) {
                    m_Tables[i].Square[j] = m_Tables[i].Table.transform.GetChild(j).transform.GetChild(0).gameObject;
                }
            }

            FieldSetting ();

            timer = 0f;

            isActive = true;
            state = eGimmickState.Wait;
        }

        protected override void CreateAnswer() {

            // Endless mode uses the full level range; otherwise the challenge settings supply the
            // bounds.
            if (mode == PLAY_MODE.ENDLESS) {
                ans.SetLevel (eLevel.Level0, eLevel.Level4);
            } else {
                ans.SetLevel (SingletonMonoBehaviour<ChallengeManager>.Instance.levelMin, SingletonMonoBehaviour<ChallengeManager>.Instance.levelMax);
            }

            // FieldSetting places one table per layer from m_Tables, which holds three, so
            // LayerNum must not exceed three.
            m_AnswerNum = ans.answer.LayerNum;

            m_Answer = new int[m_AnswerNum];
            for(int i = 0; i < m_AnswerNum; i++) {
                if(i == 0) {
                    // Integer Random.Range excludes its upper bound, so this adds 1 to 4. The
                    // first answer is therefore 3, 4, 0 or 1, never 2, the slot FieldSetting
                    // starts on, so the first layer always needs a move.
                    m_Answer[i] = (2 + UnityEngine.Random.Range(1, 5)) % 5;
                } else{
                    // Adding 1 to 3 mod 5 makes each answer differ from the previous one and never
                    // sit one below it; after 4, for example, the next answer is 0, 1 or 2.
                    // Because m_SelectPos is not reset between layers, each later layer also needs
                    // a move.
                    m_Answer[i] = (m_Answer[i - 1] + UnityEngine.Random.Range(1, 4)) % 5;
                }
            }
        }

        public override void InitOver()
        {
            base.InitOver ();

            Color transparent = new Color (0f, 0f, 0f, 0f);

            isActive = false;
            state = eGimmickState.Wait;

            for (int i = 0; i < TABLE_MAX; i++)
            {
                // Every table is parked and all its square holders are turned back to zero.
                Vector3 fieldRot = Vector3.zero;
                m_Tables [i].Table.transform.position = m_OutPos;
                for (int j = 0; j < m_AllSquare; j++)
                {
                    m_Tables [i].Square [j].transform.parent.transform.eulerAngles = fieldRot;
                }
            }

            // All three answer shadows are parked and made fully transparent, whatever the layer
            // count.
            for (int i = 0; i < TABLE_MAX; i++) {
                objAnswerShadow [i].transform.position = m_OutPos;
                SpriteRenderer sr_shadow = objAnswerShadow [i].transform.GetChild (0).transform.GetChild (0).transform.GetComponent<SpriteRenderer> ();
                SpriteRenderer sr_shadowchild = objAnswerShadow [i].transform.GetChild (0).GetComponent<SpriteRenderer> ();
                Color alpha = transparent;
                sr_shadowchild.color = alpha;
                sr_shadow.color = alpha;
            }
            m_Piece.transform.position = m_OutPos;
            objShadow.transform.position = m_OutPos;
            {
                SpriteRenderer sr_shadow = objShadow.transform.GetChild (0).transform.GetChild (0).transform.GetComponent<SpriteRenderer> ();
                SpriteRenderer sr_shadowchild = objShadow.transform.GetChild (0).GetComponent<SpriteRenderer> ();
                Color alpha = transparent;
                sr_shadowchild.color = alpha;
                sr_shadow.color = alpha;
            }
            objFilter.transform.position = m_OutPos;
            objEffect.transform.GetChild (0).transform.position = m_OutPos;
            objEffect.transform.GetChild (1).transform.position = m_OutPos;
            objEffect.transform.GetChild (2).transform.position = m_OutPos;
        }


        protected override void demo()
        {
            base.demo ();

            // Switches to Play and starts the play clock as soon as timer is not negative.
            if (timer >= 0f)
            {
                timer = 0f;

                overDemo ();
                playTime.StartTime ();
                state = eGimmickState.Play;
            }
        }

        protected override void play()
        {
            base.play ();

            if (isTimeUpNow)
            {
                return;
            }

            // Counts down the gap between applied steps; the value is not clamped, so a slightly
            // negative value just means a step is ready.
            if (m_WaitTimer > 0f) {
                m_WaitTimer -= Time.deltaTime;
            }

            // A release after a drag that moved the piece submits the selection, while a release
            // without a move submits nothing; either way the drag and its queued steps end.
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchUp) {

                if (m_isFirstTouch && m_isMove) {
                    Judge ();
                }

                m_isFirstTouch = false;
                m_MoveStack = 0;

            }

            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && SingletonMonoBehaviour<InputManager>.Instance.touchObject != m_pauseObj) {
                m_isMove = false;
                m_FirstTouchPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchPos ();
                m_isFirstTouch = true;
            }

            // Runs on every playing frame, with or without a touch.
            ShadowControl ();


            // Without a touch, the start point keeps following the pointer so the next press
            // starts from a fresh position.
            if (!m_isFirstTouch) {
                m_FirstTouchPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchPos ();
                return;
            }

            if (m_WaitTimer <= 0f) {
                Vector3 nowangle = m_Piece.transform.eulerAngles;
                int steps = 0;

                float dragX = (SingletonMonoBehaviour<InputManager>.Instance.getTouchPos () - m_FirstTouchPos).x;

                // The drag is truncated toward zero twice: with m_Move_Pow 60, 130 gives 2 steps
                // and -59 gives 0. The start point is reset only when a step is taken, so a slow
                // drag builds up until it crosses 60.
                steps = (int)dragX;
                steps /= m_Move_Pow;
                m_MoveStack += steps;

                // One queued step is applied per m_Move_Wait, so a fast two-step drag turns the
                // piece over two intervals.
                if (m_MoveStack != 0) {
                    m_WaitTimer = m_Move_Wait;
                    if (m_MoveStack > 0) {
                        m_SelectPos++;
                        m_MoveStack--;
                    } else {
                        m_SelectPos--;
                        m_MoveStack++;
                    }

                    // A step past either end is clamped, plays no sound and does not set m_isMove,
                    // although an earlier in-range step leaves it set.
                    if (m_SelectPos < 0) {
                        m_SelectPos = 0;
                    } else if (m_SelectPos >= SQUARE_MAX) {
                        m_SelectPos = SQUARE_MAX - 1;
                    } else {
                        m_isMove = true;
                        Sound.SE.playSE ("foley_movement_clock_my_a_01");
                    }

                    // -(54 + 18 * m_SelectPos): slot 0 gives -54, slot 2 gives -90 as in
                    // FieldSetting, and slot 4 gives -126, matching squares 3 to 7.
                    nowangle.z = -(18 * 3) - (18 * m_SelectPos);
                    m_Piece.transform.eulerAngles = nowangle;
                    // The next drag is measured from here, so leftover distance below one step is
                    // dropped.
                    m_FirstTouchPos = SingletonMonoBehaviour<InputManager>.Instance.getTouchPos ();
                }
            }

        }

        protected override void ClearAnimation()
        {
            if (isDemoPlay) {
                isDemoPlay = false;
            }
        }

        protected override void playDemo() {
            isDemoPlay = true;
        }

        protected override void overDemo() {

        }

        /// <summary>
        /// Lays out a round: one table per layer at a shared position, squares fanned 18 degrees
        /// apart with three darkened at each end, and the piece aimed at slot 2 on the first layer.
        /// </summary>
        void FieldSetting() {
            Vector3 pos = Vector3.zero;
            Vector3 rot = Vector3.zero;

            pos = new Vector3 (0f, -1f, -2f);

            Color col = Color.white;

            for(int i = 0; i < m_AnswerNum; i++)
            {
                // Only tables for the answer's layers are placed; the others keep their position,
                // which InitOver sets to m_OutPos.
                m_Tables [i].Table.transform.position = pos;

                for(int j = 0; j < m_AllSquare; j++)
                {
                    // Square j is turned -18 * j degrees, so squares 0 to 10 span 0 to -180
                    // degrees.
                    rot.z = -(18 * j);
                    m_Tables [i].Square [j].transform.parent.transform.eulerAngles = rot;

                    // Edge squares darken toward the ends: j 2 and 8 get 0.6, j 1 and 9 get 0.4,
                    // and j 0 and 10 get 0.2. Squares 3 to 7, the selectable ones, keep whatever
                    // colour they had.
                    if (j < 3 || j >= (m_AllSquare - 3)) {
                        col.r = col.g = col.b = 0.6f;
                        if (j == 1 || j == (m_AllSquare - 2)) {
                            float redcolor;
                            col.g = col.b = redcolor = (col.b - 0.2f);
                            col.r = redcolor;
                        }
                        if (j == 0 || j == (m_AllSquare - 1)) {
                            float redcolor;
                            col.g = col.b = redcolor = (col.b - 0.4f);
                            col.r = redcolor;
                        }
                        m_Tables [i].Square [j].transform.GetComponent<SpriteRenderer> ().color = col;
                    }
                }
            }

            // -90 is the angle for slot 2, which is set below.
            rot.z = -90f;
            m_Piece.transform.eulerAngles = rot;
            m_Piece.transform.position = pos;
            pos = new Vector3(Layer_Pos[0], 0f, -0.2f);
            m_Piece.transform.GetChild(0).transform.localPosition = pos;

            m_SelectPos = 2;

            // z stays at -0.2, so the filter sits at (0, 0.01, -0.2).
            pos.x = 0;
            pos.y = 0.01f;
            objFilter.transform.position = pos;

            // In demo play the shadow shows the current layer's answer, using the same angle
            // formula as play.
            if (isDemoPlay) {
                objShadow.transform.position = m_Piece.transform.position;
                rot = objShadow.transform.eulerAngles;
                rot.z = -(18 * 3) - (18 * m_Answer [m_NowLayer]);
                objShadow.transform.eulerAngles = rot;
                pos = new Vector3 (Layer_Pos [m_NowLayer], 0f, -0.2f - 1.98f);
                objShadow.transform.GetChild (0).transform.localPosition = pos;
            }
        }

        /// <summary>
        /// Runs on a release after a move and compares the selection with the current layer's
        /// answer. A match on the last layer gives Clear, a match on an earlier layer advances to
        /// the next one, and any mismatch sets Failure at once.
        /// </summary>
        void Judge() {
            if(m_SelectPos == m_Answer[m_NowLayer]) {

                // The layer's effect is moved to the piece's child and switched off and then on,
                // so its activation runs again even if it was already active.
                objEffect.transform.GetChild(m_NowLayer).transform.position = m_Piece.transform.GetChild(0).transform.position;
                objEffect.transform.GetChild(m_NowLayer).transform.gameObject.SetActive(false);
                objEffect.transform.GetChild(m_NowLayer).transform.gameObject.SetActive(true);


                if (m_NowLayer < m_AnswerNum - 1) {

                    Sound.SE.playSE ("fx_shining_my_d_01");

                    // The piece's child moves out to the next layer's offset, and the shadow alpha
                    // is zeroed so ShadowControl fades it in again for the new layer.
                    m_NowLayer++;
                    Vector3 newpos = new Vector3 (Layer_Pos [m_NowLayer], 0f, -0.2f);
                    m_Piece.transform.GetChild (0).transform.localPosition = newpos;

                    Color c = objShadow.transform.GetChild (0).GetComponent<SpriteRenderer> ().color;
                    c.a = 0f;
                    SpriteRenderer sr_shadow = objShadow.transform.GetChild (0).transform.GetChild (0).transform.GetComponent<SpriteRenderer> ();
                    SpriteRenderer sr_shadowchild = objShadow.transform.GetChild (0).GetComponent<SpriteRenderer> ();
                    sr_shadowchild.color = c;
                    sr_shadow.color = c;
                } else {
                    // Moves the child to Layer_Pos[m_AnswerNum], one offset past the last layer.
                    m_NowLayer++;
                    Vector3 newpos = new Vector3 (Layer_Pos [m_NowLayer], 0f, -0.2f);
                    m_Piece.transform.GetChild(0).transform.localPosition = newpos;

                    state = eGimmickState.Clear;
                }
            }
            else {
                state = eGimmickState.Failure;
            }
        }

        /// <summary>
        /// Each call raises the shadow alpha by m_Shadow_Speed up to m_Shadow_Alpha, but only demo
        /// play writes it back along with the position and answer angle, so outside demo play the
        /// alpha does not change. After Clear the shadow is parked instead.
        /// </summary>
        void ShadowControl() {
            if (state == eGimmickState.Clear) {
                objShadow.transform.position = m_OutPos;
                return;
            }

            Color c;
            SpriteRenderer sr_shadow = objShadow.transform.GetChild(0).transform.GetChild(0).transform.GetComponent<SpriteRenderer>();
            c = sr_shadow.color;
            if (c.a < m_Shadow_Alpha) {
                c.a += m_Shadow_Speed;
            } else {
                c.a = m_Shadow_Alpha;
            }

            if (isDemoPlay) {
                objShadow.transform.position = m_Piece.transform.position;
                Vector3 rot = objShadow.transform.eulerAngles;
                rot.z = -(18 * 3) - (18 * m_Answer [m_NowLayer]);
                objShadow.transform.eulerAngles = rot;
                Vector3 pos = new Vector3 (Layer_Pos [m_NowLayer], 0f, -0.18f);
                objShadow.transform.GetChild (0).transform.localPosition = pos;

                SpriteRenderer sr_shadowchild = objShadow.transform.GetChild (0).GetComponent<SpriteRenderer> ();
                sr_shadowchild.color = c;
                sr_shadow.color = c;
            }
        }

        /// <summary>
        /// On time up the effects and play shadow are hidden, and each layer's answer is shown by
        /// its own answer shadow at the piece, angled by the same formula. The alpha is read from
        /// the first answer shadow, raised one step per call and applied to all of them, so
        /// repeated calls fade them in together.
        /// </summary>
        protected override void timeUp ()
        {
            objEffect.transform.GetChild (0).transform.position = m_OutPos;
            objEffect.transform.GetChild (1).transform.position = m_OutPos;
            objEffect.transform.GetChild (2).transform.position = m_OutPos;

            objShadow.transform.position = m_OutPos;
            {
                Color c;
                SpriteRenderer sr_shadow = objAnswerShadow[0].transform.GetChild(0).transform.GetChild(0).transform.GetComponent<SpriteRenderer>();
                c = sr_shadow.color;
                if (c.a < m_Shadow_Alpha) {
                    c.a += m_Shadow_Speed;
                } else {
                    c.a = m_Shadow_Alpha;
                }

                for (int i = 0; i < m_AnswerNum; i++) {
                    objAnswerShadow [i].transform.position = m_Piece.transform.position;
                    // Starts from the play shadow's angles so that only z is replaced.
                    Vector3 rot = objShadow.transform.eulerAngles;
                    rot.z = -(18 * 3) - (18 * m_Answer[i]);
                    objAnswerShadow [i].transform.eulerAngles = rot;
                    Vector3 pos = new Vector3 (Layer_Pos [i], 0f, -0.18f);
                    objAnswerShadow [i].transform.GetChild (0).transform.localPosition = pos;

                    SpriteRenderer sr_answershadow = objAnswerShadow[i].transform.GetChild(0).transform.GetChild(0).transform.GetComponent<SpriteRenderer>();
                    SpriteRenderer sr_shadowchild = objAnswerShadow[i].transform.GetChild(0).GetComponent<SpriteRenderer>();
                    sr_shadowchild.color = c;
                    sr_answershadow.color = c;
                }
            }
            base.timeUp ();
        }
        #region ゲームが中断した時の処理
        /// <summary>
        /// Dropping the touch means that a release after resuming does not judge a drag begun
        /// before the interruption.
        /// </summary>
        public override void onResume() {
            base.onResume ();
            m_isFirstTouch = false;
        }
        #endregion
    }
}
