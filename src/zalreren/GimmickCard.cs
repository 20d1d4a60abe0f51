/*
 * Runs a memory-card round: the answer faces animate during a demo, and in play every answer card
 * must be pressed without pressing any other card. Start builds the answer through AnswerCard, and
 * InitPlay binds the cards. InitPlay also picks each card's face from the answer's kind order,
 * lays out one to three clear marks and resets the face components, which get a reference back to
 * this object. play reacts to touch down: each answer card sets its flag and the last one stops
 * the clock, while any other card sets Failure. Clear needs every flag plus isClear.
 */
using UnityEngine;
using UnityEngine.UI;

namespace zalreren
{
    /**
        "隠者の記憶"
        星、月、太陽のカードを覚える
    */
    public class GimmickCard : Gimmick {

        /// <summary>
        /// Card roots under the parent's first child; the length is that child's child count.
        /// </summary>
        GameObject[] cardArray;
        /// <summary>
        /// Face object on each card, chosen in InitPlay from the answer's kind order; it shares
        /// cardArray's indices.
        /// </summary>
        GameObject[] cardKindArray;
        public GameObject[] clearMark;
        /// <summary>
        /// Fixed slots in two rows of three; InitPlay indexes this per card, so there can be at
        /// most six cards.
        /// </summary>
        Vector3[] cardPos = {	new Vector3 (-0.7f,-0.2f,-1f), 
								new Vector3 (0.0f,-0.2f,-1f), 
								new Vector3 (0.7f,-0.2f,-1f), 
								new Vector3 (-0.7f,-1.0f,-1f), 
								new Vector3 ( 0.0f,-1.0f,-1f), 
								new Vector3 (0.7f,-1.0f,-1f) };
		/// <summary>
		/// Clear mark layouts for one, two and three answers, centred at y 0.72 and spaced 0.4
		/// apart.
		/// </summary>
		Vector3[] clearMarkPos1 = {	new Vector3 (0f,0.72f,-1f)};
		Vector3[] clearMarkPos2 = {	new Vector3 (-0.2f,0.72f,-1f), 
									new Vector3 (0.2f,0.72f,-1f)};
		Vector3[] clearMarkPos3 = {	new Vector3 (-0.4f,0.72f,-1f), 
									new Vector3 (0f,0.72f,-1f),
									new Vector3 (0.4f,0.72f,-1f)};
        public Color colorFrame;
		/// <summary>
		/// Indices into cardArray of the cards that must be pressed.
		/// </summary>
		public int[] answerID;
		public int answerNum;
        public eCard answerKind;
        /// <summary>
        /// One flag per answer, in answerID order, set when that card is pressed.
        /// </summary>
        public bool[] isTouch;
        public int clearNum;
        /// <summary>
        /// InitPlay resets it to false, and play requires it, together with every answer touched,
        /// before Clear.
        /// </summary>
        public bool isClear;

        public int hermitianNum;

        public AnswerCard answerPrefab;
        AnswerCard ans;

        protected override void Start ()
        {

            base.Start ();

            gimmickKind = eGimmick.Card;

            objParent = GameObject.Find ("GimmickObject/Card");

            // Arrays are sized once here and refilled by InitPlay each round, so the card count is
            // fixed for the life of this object.
            cardArray = new GameObject[objParent.transform.GetChild (0).transform.childCount];
            cardKindArray = new GameObject[cardArray.Length];
            // Three marks are always bound, whatever answerNum is.
            clearMark = new GameObject[3];
            ans = GetComponent<AnswerCard> ();
            
            // Runs first because InitPlay reads the answer and the isTouch flags.
            CreateAnswer();

            InitPlay();
            
        }

        protected override void CreateAnswer() {
            
            // Endless mode uses the full level range; otherwise the challenge settings supply the
            // bounds.
            if (mode == PLAY_MODE.ENDLESS) {
                ans.SetLevel (eLevel.Level0, eLevel.Level4);
            } else {
                ans.SetLevel (SingletonMonoBehaviour<ChallengeManager>.Instance.levelMin, SingletonMonoBehaviour<ChallengeManager>.Instance.levelMax);
            }

            answerNum = ans.answer.answerNum;
            answerKind = ans.answer.cardKind;
            answerID = new int[answerNum];
            for (int i = 0; i < answerID.Length; i++)
            {
                answerID[i] = ans.answer.answerID[i];
            }
            // One flag per answer; InitPlay clears them again every round.
            isTouch = new bool[answerNum];
        }

        public override void InitPlay()
        {
            
            isClear = false;
            clearNum = 0;
            hermitianNum = 0;

            for (int i = 0; i < cardArray.Length; i++)
            {
                cardArray[i] = objParent.transform.GetChild (0).transform.GetChild (i).gameObject;

				// Re-enabled each round; pressing an answer card and InitOver disable it.
				cardArray [i].GetComponent <BoxCollider> ().enabled = true;

                		 // A kind other than Star, Moon or Sun leaves the entry unchanged from the
                		 // previous round.
                		 if(ans.answer.cardKindOrder[i] == eCard.Star)	cardKindArray[i] = cardArray[i].GetComponent<GimmickObjectCard>().CardStar;
                	else if(ans.answer.cardKindOrder[i] == eCard.Moon)	cardKindArray[i] = cardArray[i].GetComponent<GimmickObjectCard>().CardMoon;
                	else if(ans.answer.cardKindOrder[i] == eCard.Sun)	cardKindArray[i] = cardArray[i].GetComponent<GimmickObjectCard>().CardSun;

				cardArray [i].transform.position = cardPos[i];

            }

            for(int i = 0; i < clearMark.Length; i++)
            {
                     // Mark groups by kind: child 1 for Star, child 3 for Moon, child 2 for Sun.
                     if(ans.answer.cardKind == eCard.Star)  clearMark[i] = objParent.transform.GetChild (1).gameObject.transform.GetChild(i).gameObject;
                else if(ans.answer.cardKind == eCard.Moon)  clearMark[i] = objParent.transform.GetChild (3).gameObject.transform.GetChild(i).gameObject;
                else if(ans.answer.cardKind == eCard.Sun)   clearMark[i] = objParent.transform.GetChild (2).gameObject.transform.GetChild(i).gameObject;

                // All three marks are activated, but only the first answerNum are moved below; the
                // rest stay where InitOver left them.
                clearMark[i].SetActive(true);

                clearMark [i].transform.GetChild (0).gameObject.GetComponent<GimmickObjectCardScale> ().gimmickCard = this.gameObject;
            }

            if (ans.answer.answerNum == 1) {
                clearMark [0].transform.position = clearMarkPos1 [0];
            }

            if (ans.answer.answerNum == 2) {
                clearMark [0].transform.position = clearMarkPos2 [0];
                clearMark [1].transform.position = clearMarkPos2 [1];
            }

            if (ans.answer.answerNum == 3) {
                clearMark [0].transform.position = clearMarkPos3 [0];
                clearMark [1].transform.position = clearMarkPos3 [1];
                clearMark [2].transform.position = clearMarkPos3 [2];
            }


            // In demo play playDemo shows the faces and starts the answers' animation; otherwise
            // the faces are shown fully transparent and out of demo mode.
            if (isDemoPlay) {
                playDemo ();
            } else
            {
                for (int i = 0; i < cardKindArray.Length; i++) {
                    cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().isDemo = false;
                    cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().setAlpha(0.0f);
                    cardKindArray[i].SetActive(true);
                }
            }

			for(int i = 0; i < cardArray.Length; i++)
            {
                cardArray[i].GetComponent<GimmickObjectCard>().CardFrameBlue.GetComponent<SpriteRenderer>().color = colorFrame;
            }

			// Flags the answer faces; InitOver clears the flag again.
			for (int i = 0; i < ans.answer.answerID.Length; i++)
            {
                cardKindArray[ans.answer.answerID[i]].GetComponent<GimmickObjectCardAnimation>().isAnswer = true;
            }
            for(int i = 0; i < cardKindArray.Length; i++)
            {
                cardKindArray[i].GetComponent<GimmickObjectCardHermitian>().isHermitian = false;
                cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().isAlphaAnim = false;
                cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().gimmickCard = this.gameObject;

                // Each face gets its own array of mark positions for the current answer count.
                cardKindArray [i].GetComponent<GimmickObjectCardAnimation> ().clearMarkPos = new Vector3[ans.answer.answerNum];
                for (int d = 0; d < cardKindArray [i].GetComponent<GimmickObjectCardAnimation> ().clearMarkPos.Length; d++) {
                    if (ans.answer.answerNum == 1) {
                        cardKindArray [i].GetComponent<GimmickObjectCardAnimation> ().clearMarkPos [d] = clearMarkPos1 [d];
                    }
                    if (ans.answer.answerNum == 2) {
                        cardKindArray [i].GetComponent<GimmickObjectCardAnimation> ().clearMarkPos [d] = clearMarkPos2 [d];
                    }
                    if (ans.answer.answerNum == 3) {
                        cardKindArray [i].GetComponent<GimmickObjectCardAnimation> ().clearMarkPos [d] = clearMarkPos3 [d];
                    }

                }
            }

            timer = 0f;       

            isActive = true;
            for(int i = 0; i <isTouch.Length; i++)
            {
                isTouch[i] = false;
            }
            state = eGimmickState.Wait;
        }

        public override void InitOver () {
            
            base.InitOver ();

			// Frames get colorFrame back.
			for(int i = 0; i < cardArray.Length; i++)
            {
                Debug.Log(i);
                cardArray[i].GetComponent<GimmickObjectCard>().CardFrameBlue.GetComponent<SpriteRenderer>().color = colorFrame;
			}

            // The bound is fixed at six, so cardArray and cardKindArray must hold at least six
            // entries.
            for(int i = 0; i < 6; i++)
            { 
				cardArray [i].GetComponent <BoxCollider> ().enabled = false;

                 cardKindArray[i].GetComponent<Animator>().enabled = true;

                cardArray[i].transform.position = new Vector3(0f, 5f, 0f);


                // A running animation is ended before the face is reset to fully opaque and
                // hidden.
                if(cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().isAnimation) {
                    cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().endAnimation();
                }
                cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().setAlpha(1f);

                cardKindArray[i].GetComponent<GimmickObjectCardHermitian>().isHermitian = false;
                cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().isAlphaAnim = false;
                cardKindArray[i].GetComponent<GimmickObjectCardHermitian>().setFirstPos();
                cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().isAnswer = false;

                cardKindArray[i].SetActive(false);
            }

            for(int i = 0; i < clearMark.Length; i++)
            {
				clearMark[i].transform.position = new Vector3(0f, 5f, 0f);
                clearMark[i].transform.GetChild(0).GetComponent<GimmickObjectCardScale>().initOver();
            }

            isActive = false;
            state = eGimmickState.Wait;
        }

        protected override void demo ()
        {
            // There is no wait: the first call switches to Play and starts the play clock.
            base.demo ();
            overDemo ();
            timer = 0f;
            playTime.StartTime ();
            state = eGimmickState.Play;

        }

        protected override void play()
        {
            base.play ();

            if (isTimeUpNow)
            {
				return ;
            }

            // Presses are ignored once all answers are found.
            if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown && !isAllAnswerTouched())
			{
                for(int i = 0; i < answerID.Length; i++){
                    // The pressed answer card has its collider disabled and its flag set; the
                    // clock stops on the last one, while Clear still waits for isClear below.
                    if(SingletonMonoBehaviour<InputManager>.Instance.touchObject == cardArray[answerID[i]])
                    {
                        cardArray[answerID[i]].GetComponent<BoxCollider>().enabled = false;
                        isTouch[i] = true;
                        Sound.SE.playSE ("fx_shining_my_d_01");
                        if(isAllAnswerTouched()) {
                            playTime.StopTime ();
                        }
                    }
                }
				// A press on a card that is not an answer fails at once; presses on other objects
				// or on nothing are ignored.
				if(!isContainsAnswer() && isTouchCardObject(SingletonMonoBehaviour<InputManager>.Instance.touchObject)) {
                    Debug.Log("Miss");
					state = eGimmickState.Failure;
					return ;
				}

                // Only an answer card reaches this point, and its face starts its alpha and frame
                // animations.
                if(isTouchCardObject(SingletonMonoBehaviour<InputManager>.Instance.touchObject)) {
                    GameObject touchedCardKind = cardKindArray[getTouchCardID(SingletonMonoBehaviour<InputManager>.Instance.touchObject)];
                    touchedCardKind.GetComponent<GimmickObjectCardAnimation>().startAlphaAnim();
                    touchedCardKind.GetComponent<GimmickObjectCardAnimation>().startFrameAnim();
                }
            }

            // Checked every frame, so Clear can come later, once isClear becomes true.
            if(isAllAnswerTouched() && isClear) {
                timer = 0f;
                state = eGimmickState.Clear;
            }

        }

        protected override void clear() {
            base.clear ();
        }

        /// <summary>
        /// Shows every face in demo mode and starts the animation only on the answer faces.
        /// </summary>
        protected override void playDemo() {
            for (int i = 0; i < cardKindArray.Length; i++) {
                cardKindArray[i].SetActive(true);
                cardKindArray[i].GetComponent<GimmickObjectCardAnimation>().isDemo = true;
            }

            for (int i = 0; i < ans.answer.answerID.Length; i++) {
                cardKindArray[ans.answer.answerID[i]].GetComponent<GimmickObjectCardAnimation> ().startAnimation ();
            }
        }

        protected override void overDemo() {
        }

        protected override void ClearAnimation() {
            if (isDemoPlay) {
                isDemoPlay = false;
            }
        }

        /// <summary>
        /// Also true when there are no answers, since the loop finds no false flag.
        /// </summary>
        public bool isAllAnswerTouched() {
            for(int i = 0; i < isTouch.Length; i++)
            {
                if(isTouch[i] == false) return false;
            }
            return true;
        }

        private bool isOverDemo() {
            return false;
        }

        /// <summary>
        /// Null never matches a card, so a press on empty space returns false.
        /// </summary>
        private bool isTouchCardObject(GameObject touched) {
            for (int i = 0; i < cardArray.Length; i++)
            {
				if(touched == null){
					continue;
				}
                if(cardArray[i] == touched){
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when the current touch object is one of the answer cards.
        /// </summary>
        private bool isContainsAnswer() {
            bool found = false;
            for (int i = 0; i < answerID.Length; i++)
            {
                if(SingletonMonoBehaviour<InputManager>.Instance.touchObject == cardArray[answerID[i]])
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Returns -1 when the object is not a card; play calls it only after isTouchCardObject
        /// returns true.
        /// </summary>
        private int getTouchCardID(GameObject touched){
            for(int i = 0; i < cardArray.Length; i++) {
                if(touched == cardArray[i]) {
                    return i;
                }
            }
            return -1;
        }
	}
}
