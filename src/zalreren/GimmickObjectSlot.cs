/*
 * Drives one ten-digit rolling wheel that the player turns by flicking it or by holding its up and
 * down arrows, and reports whether the centred digit matches an assigned answer. Start clones one
 * child sprite into ten digits and lays out ten fixed slot positions, then ResetThis centres digit
 * 0. Update runs a small state machine: a touch leads from Wait to Action or straight to a move
 * state, and a move state scrolls all digits until one wraps around. CheckDrag then returns to
 * Action or Wait, depending on whether the finger is still down. OffsetSlot and oldPos make every
 * step exactly one offsetY.
 */
using UnityEngine;
using System;

namespace zalreren
{
	public class GimmickObjectSlot : MonoBehaviour
	{

		const int MAX_NUM = 10;
		public GameObject slotObject;
		public GameObject[] arrows;
		/// <summary>
		/// Clone i gets number[i]; digit 0 keeps the sprite already on the scene child.
		/// </summary>
		public Sprite[] number = new Sprite[MAX_NUM];
		public float moveSpeed = 3.0f;//スロットの移動速度
		public float offsetY;
		public float dragInterval = 50.0f;
		GameObject[] numberObject;//数字の子オブジェクト
		public Vector3[] slotPos;//スロットのポジション
		public Vector3[] oldPos;//スロットのポジション保管
		public eState state = eState.Wait;//現在の状態

		[SerializeField]
		int nowSelected = 5;//現在の値
		[SerializeField]
		int answerID = -1;//正解の値

		eDirection flickDir = eDirection.None;

		public bool upArrowTouch;
		public bool dnArrowTouch;

		public void SetAnswer( int ans)
		{
			answerID = ans;
		}

		public bool CheckAnswer ()
		{
			if (answerID == nowSelected)
				return true;
			return false;
		}

		// Use this for initialization
		void Start ()
		{
			numberObject = new GameObject[MAX_NUM];
			slotPos = new Vector3[MAX_NUM];
			oldPos = new Vector3[MAX_NUM];

			//子オブジェクトを最初から取っておく
			numberObject [0] = transform.FindChild ("number").gameObject;
			//残りのオブジェクトも生成して、親にくっつける
			for (int i = 1; i < MAX_NUM; ++i) {
				numberObject [i] = GameObject.Instantiate (numberObject [0]) as GameObject;
				numberObject [i].transform.parent = transform;
				numberObject [i].GetComponent<SpriteRenderer> ().sprite = number [i];
			}

			//カードがずれていくとき使用するためのポジションを保管しておく
			for (int i = 0; i < MAX_NUM; ++i) {
				// -MAX_NUM / 2 is integer division giving -5, so the slots run from -5 * offsetY
				// (index 0) up to 4 * offsetY (index 9), and slotPos[5] sits at y 0, the centre.
				slotPos [i] = new Vector3 (0, offsetY * (-MAX_NUM / 2) + offsetY * i, transform.position.z);
			}
			// ResetThis reads numberObject and slotPos, so it must run after both loops.
			ResetThis ();
		}
	
		// Update is called once per frame
		void Update ()
		{
			if (SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() == GameStateManager.GAME_STATE.PAUSE) {
				return;
			}
			arrows [0].GetComponent<Animator> ().SetBool ("ArrowTouch", upArrowTouch);
			arrows [1].GetComponent<Animator> ().SetBool ("ArrowTouch", dnArrowTouch);
			switch (state) {
			case eState.Wait:
				if (InputManager.Instance.TouchDown && InputManager.Instance.touchObject == slotObject) {
					state = eState.Action;
				}
				if (InputManager.Instance.TouchDown && InputManager.Instance.touchObject == arrows [0]) {
					upArrowTouch = true;
					state = eState.MoveUp;
				}
				if (InputManager.Instance.TouchDown && InputManager.Instance.touchObject == arrows [1]) {
					dnArrowTouch = true;
					state = eState.MoveDown;
				}
				break;
			case eState.Action:
				if(InputManager.Instance.TouchUp)
				{
					state=eState.Wait;
					upArrowTouch = false;
					dnArrowTouch = false;
				}
				flickDir = InputManager.Instance.GetFlickDir ();
				// This check also runs in a frame where TouchUp just set Wait, so a flick detected
				// then still starts a move; a finger held on an arrow keeps stepping via
				// CheckDrag.
				if (flickDir == eDirection.Up || InputManager.Instance.touchObject == arrows [0]) {
					state = eState.MoveUp;
				}

				if (flickDir == eDirection.Down || InputManager.Instance.touchObject == arrows [1]) {
					state = eState.MoveDown;
				}
				break;
			case eState.MoveUp:
				for (int i = 0; i < MAX_NUM; ++i) {
					numberObject [i].transform.localPosition += new Vector3 (0, moveSpeed * Time.deltaTime, 0);
					// The wrap line is one step above slotPos[9], and the crossing digit jumps to
					// slotPos[0] at the bottom. In the ResetThis layout digit 1 sits one step
					// below centre, so one upward step centres it and nowSelected goes from 0 to
					// 1.
					if (numberObject [i].transform.localPosition.y >= slotPos [9].y + offsetY) {
						Sound.SE.playSE ("foley_movement_slot_my_a_01");
						nowSelected++;
						if (nowSelected > 9)
							nowSelected = 0;
						numberObject [i].transform.localPosition = slotPos [0];
						OffsetSlot (i, offsetY);
						CheckDrag ();
						// Only one step is taken per frame; digits later in the loop are placed by
						// OffsetSlot instead of moving.
						return;
					}
				}
				break;
			case eState.MoveDown:
				for (int i = 0; i < MAX_NUM; ++i) {
					numberObject [i].transform.localPosition -= new Vector3 (0, moveSpeed * Time.deltaTime, 0);
					if (numberObject [i].transform.localPosition.y <= slotPos [0].y - offsetY) {
						Sound.SE.playSE ("foley_movement_slot_my_a_01");
						nowSelected--;
						if (nowSelected < 0)
							nowSelected = 9;
						numberObject [i].transform.localPosition = slotPos [9];
						OffsetSlot (i, -offsetY);
						CheckDrag ();
						return;
					}
				}
				break;
			}
		}
		/// <summary>
		/// Runs after each completed step: a held finger returns to Action so another step can
		/// follow, otherwise the wheel rests and both arrow flags clear.
		/// </summary>
		void CheckDrag ()
		{
			if (InputManager.Instance.TouchOn) {
				state = eState.Action;
			} else {
				state = eState.Wait;
				upArrowTouch = false;
				dnArrowTouch = false;
			}
		}

		/// <summary>
		/// Puts every other digit at its pre-step position plus exactly one offset, discarding the
		/// overshoot left by moveSpeed * deltaTime, then saves all positions, the wrapped one
		/// included, as the base for the next step.
		/// </summary>
		void OffsetSlot (int movedIndex, float offset)
		{
			for (int i = 0; i < MAX_NUM; ++i) {
				if (i != movedIndex) {
					numberObject [i].transform.localPosition = oldPos [i] + new Vector3 (0, offset, 0);
				}
				oldPos [i] = numberObject [i].transform.localPosition;
			}

		}

		public void ResetThis ()
		{
			nowSelected = 0;

			// Digits 0 to 5 go to slotPos 5 down to 0 and digits 6 to 9 to slotPos 9 down to 6, so
			// digit 0 is centred and 9 sits just above it, matching nowSelected 0.
			for (int i = 0, j = MAX_NUM / 2; i <= MAX_NUM / 2; ++i, j--) {
				numberObject [i].transform.localPosition = slotPos [j];
			}
			for (int i = MAX_NUM / 2+1, j = MAX_NUM-1; i < MAX_NUM ; ++i, j--) {
				numberObject [i].transform.localPosition = slotPos [j];
			}
			for (int i = 0; i < MAX_NUM; ++i) {
				// oldPos must match this layout before the first OffsetSlot.
				oldPos [i] = numberObject [i].transform.localPosition;
			}
			answerID = -1;//正解の値
			flickDir = eDirection.None;
			upArrowTouch = false;
			dnArrowTouch = false;
			state = eState.Wait;
		}


		public enum eState
		{
			None = 0,
			Wait,//待機
			Action,
			MoveDown,
			MoveUp,
		}
	}
}
