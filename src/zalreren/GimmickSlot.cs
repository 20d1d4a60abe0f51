/*
 * Runs the slot puzzle. Answer numbers come from the AnswerSlot component; they are shown as demo
 * digits and handed to the slot objects. The puzzle is solved by pressing and releasing a button
 * while every slot matches. Start finds the slot parent, where child 0 holds the slot objects,
 * child 1 the demo numbers and child 2 the button, then builds the answer and lays out the field.
 * InitOver resets the pieces and parks them out of view.
 */
using UnityEngine;

namespace zalreren 
{
	/// <summary>
	/// ギミック「スロット」
	/// </summary>
	public class GimmickSlot : Gimmick 
	{
		private GameObject[] slotArray;
		private GameObject[] slotDemoArray;
		private GameObject slotButton;
		private AnswerSlot ans;

		private Vector3 basePos = new Vector3(-0.2f,-0.1f,-0.1f);
		private Vector3 demoPos = new Vector3( 0.0f, 0.65f ,-0.1f);
		private Vector3 buttonPos = new Vector3( 1.0f,-0.3f,-3.0f);
		private float baseOffset = 0.6f;
		private float demoOffset = 0.3f;

		public int answerMaxID;
		public int[] answerID;

		private eSlotBtnState slotButtonState;
		private enum eSlotBtnState
		{
			Wait,
			Move
		}

		protected override void Start () 
		{
			base.Start();

			this.gimmickKind = eGimmick.Slot;
			this.objParent = GameObject.Find("GimmickObject/Slot");
			this.objParent.SetActive(true);

			slotArray = new GameObject[objParent.transform.GetChild(0).childCount];
			slotDemoArray = new GameObject[objParent.transform.GetChild (1).childCount];
			this.slotButton = objParent.transform.GetChild(2).gameObject;

			this.ans = GetComponent<AnswerSlot>();

			this.CreateAnswer();
			this.InitPlay();
		}
			
		protected override void CreateAnswer()
		{
			// Endless mode always draws from levels 0 to 4; other modes use the range set on
			// ChallengeManager.
			if(mode == PLAY_MODE.ENDLESS)
			{
				ans.SetLevel(eLevel.Level0 , eLevel.Level4);
			}
			else
			{
				ans.SetLevel( SingletonMonoBehaviour<ChallengeManager>.Instance.levelMin , SingletonMonoBehaviour<ChallengeManager>.Instance.levelMax );
			}

			answerMaxID = ans.answer.answerMaxID;
			// Only the first answerMaxID IDs are copied, and every later loop uses answerMaxID as
			// its count.
			answerID = new int[ answerMaxID ];
			for(int i=0;i<answerID.Length;i++)
			{
				answerID[i] = ans.answer.answerID[i];

			}
		}

		/// <summary>
		/// All used entries start at defaultPos. With two entries, each is pushed half an offset
		/// outward; with three, the middle one stays put. With offset 0.6 and three answers around
		/// x -0.2, the slots land at -0.8, -0.2 and 0.4. A single answer stays at defaultPos.
		/// </summary>
		private void OffsetSlot(GameObject[] arr , Vector3 defaultPos , float offset) 
		{
			for(int i=0;i<answerMaxID;i++)
			{
				arr[i].transform.position = defaultPos;
			}
			
			if(answerMaxID == 2)
			{
				arr[0].transform.position += new Vector3( offset * -0.5f ,0,0);
				arr[1].transform.position += new Vector3( offset *  0.5f ,0,0);
			}
			else if(answerMaxID == 3)
			{
				arr[0].transform.position += new Vector3( offset * -1.0f ,0,0);
				arr[2].transform.position += new Vector3( offset *  1.0f ,0,0);
			}
		}

		public override void InitPlay() 
		{
			for(int i=0;i<answerMaxID;i++)
			{
				slotArray[i] = objParent.transform.GetChild(0).GetChild (i).gameObject;
				slotArray[i].GetComponentInChildren<GimmickObjectSlot>().SetAnswer( answerID[i] );
				
				slotDemoArray[i] = objParent.transform.GetChild (1).GetChild(i).gameObject;
				slotDemoArray[i].GetComponentInChildren<GUINumber>().SetScore( answerID[i] );
				slotDemoArray[i].GetComponentInChildren<GUINumber>().DrawNumbers(false);
				// Child 2 of each demo number is shown at 0.4 scale until playDemo hides it and
				// draws the digits.
				slotDemoArray[i].transform.GetChild(2).localScale = Vector3.one * 0.4f;
			}

			// 答えが2つの時は少し左にずらす
			Vector3 slotBasePos = basePos;
			// With two answers the base x becomes 0.0, so the pair sits at -0.3 and 0.3.
			if(answerMaxID < 3) slotBasePos = new Vector3( basePos.x + 0.2f , basePos.y , basePos.z );

			OffsetSlot(slotDemoArray , demoPos , demoOffset);
			OffsetSlot(slotArray , slotBasePos , baseOffset);
			slotButton.transform.position = buttonPos;

			this.timer = 0f;
			this.isActive = true;
			state = eGimmickState.Wait;
		}

		public override void InitOver() 
		{
			base.InitOver();

			for(int i=0;i<answerMaxID;i++)
			{
				slotArray[i].GetComponentInChildren<GimmickObjectSlot>().ResetThis();
				
				slotDemoArray[i].GetComponentInChildren<GUINumber>().SetScore( 0 );
				
				// Everything is parked at y 5, away from the play field, instead of being
				// deactivated.
				Vector3 outPos = new Vector3(0,5,0);
				slotArray[i].transform.position = outPos;
				slotDemoArray[i].transform.position = outPos;
				slotButton.transform.position = outPos;
			}

			this.isActive = false;
			slotButton.GetComponent<Animator>().SetTrigger("Normal");

			state = eGimmickState.Wait;
		}


		protected override void demo()
		{
			base.demo();

			// The demo lasts just over one second before the play timer starts.
			if(timer > 1.0f)
			{
				timer = 0f;
				this.overDemo();
				this.playTime.StartTime();
				state = eGimmickState.Play;
			}
		}

		protected override void play() 
		{
			base.play();

			if(isTimeUpNow)return;

			switch(slotButtonState)
			{
			case eSlotBtnState.Wait:
				if(
					InputManager.Instance.TouchDown && InputManager.Instance.touchObject == slotButton
					)
				{
					Sound.SE.playSE("foley_movement_stone_my_c_01");

					// ボタンを押し込む
					slotButton.GetComponent<Animator>().SetTrigger("TouchDown");
					slotButtonState = eSlotBtnState.Move;
				}
				break;

			// The button stays pressed until the finger lifts. A release whose previous touch was
			// the button judges the answers. A release off the button raises it again without
			// judging.
			case eSlotBtnState.Move:
				if(
					InputManager.Instance.TouchUp && InputManager.Instance.oldTouchObject == slotButton
					)
				{
					// One wrong slot is enough to fail the whole attempt.
					if(this.IsAllClear())
					{
						this.timer = 0f;
						slotButton.GetComponent<Animator>().SetTrigger("Clear");
						state = eGimmickState.Clear;
					}
					else
					{
						slotButton.GetComponent<Animator>().SetTrigger("NG");
						state = eGimmickState.Failure;
					}
				}

				// 答え合わせ前に指を離したら終了
				if(
					InputManager.Instance.TouchUp && InputManager.Instance.touchObject != slotButton
					)
				{
					slotButton.GetComponent<Animator>().SetTrigger("TouchUp");

					Sound.SE.playSE("foley_movement_stone_my_c_01");
					slotButtonState = eSlotBtnState.Wait;
				}
				break;
			}
		}

		private bool IsAllClear() 
		{
			for(int i=0;i<answerMaxID;i++)
			{
				if( slotArray[i].GetComponentInChildren<GimmickObjectSlot>().CheckAnswer() == false)
					return false;
			}
			return true;
		}

		protected override void ClearAnimation()
		{
			base.ClearAnimation();
		}

		protected override void playDemo()
		{
			for(int i=0;i<answerMaxID;i++)
			{
				slotDemoArray[i].transform.GetChild(2).localScale = Vector3.zero;
				slotDemoArray[i].GetComponentInChildren<GUINumber>().DrawNumbers(true);
			}
		}

		protected override void overDemo()
		{

		}
	}
}
