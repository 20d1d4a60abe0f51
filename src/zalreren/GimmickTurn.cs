/*
 * Runs the turning-table puzzle. There are three tables, each with nine squares on rotating arms,
 * under a filter. The player turns a table by touching one of its squares and dragging sideways.
 * Start builds the table array, then InitPlay fills it from the children of GimmickObject/Turn,
 * where child 0 is the filter and children 1 to 3 are the tables. Play keeps one table selected
 * per touch and turns it by each frame's horizontal drag. InitOver moves everything to m_OutPos
 * and clears the arm rotations.
 */
using UnityEngine;

namespace zalreren 
{
	public class GimmickTurn : Gimmick
	{
		[SerializeField] private const int TABLE_MAX = 3;
		[SerializeField] private const int SQUARE_MAX = 9;

		[SerializeField] private int[] m_Answer;

		[SerializeField] private Vector3 m_OutPos;

		private bool m_isFirstTouch = false;
		private GameObject m_Filter;
		private TABLE[] m_Tables;
		private int m_SelectTable;
		private Vector3 m_FirstTouchPos;

		// Use this for initialization
		protected override void Start () 
		{	
			base.Start();

			// テーブル毎のギミックオブジェクトの親を取得
			this.objParent = GameObject.Find("GimmickObject/Turn");
			this.m_Tables = new TABLE[TABLE_MAX];
			for (int i = 0; i < TABLE_MAX; i++)
			{
				this.m_Tables[i].Square = new GameObject[SQUARE_MAX];
			}
			
			this.m_OutPos = new Vector3(00,5,00);

			this.InitPlay();
		}

		// 開始フィールド設定
		public override void InitPlay() 
		{
			this.m_SelectTable = -1;
			this.m_isFirstTouch = false;
			
			// The answer is set to a single value of 2 on every reset.
			m_Answer = new int[1];
			m_Answer[0] = 2;

			this.m_Filter = this.objParent.transform.GetChild(0).gameObject;

			for (int i = 0; i < TABLE_MAX; i++)
			{
				this.m_Tables[i].Table = this.objParent.transform.GetChild(i + 1).gameObject;
				for (int j = 0; j < SQUARE_MAX; j++)
				{
					// Each square is the first child of an arm, so rotating the arm moves the
					// square.
					this.m_Tables[i].Square[j] = this.m_Tables[i].Table.transform.GetChild(j).transform.GetChild(0).gameObject;
				}
			}

			this.FieldSetting();			

			this.timer = 0f;
			this.isActive = true;
			state = eGimmickState.Wait;
		}
		
		// 終了フィールド設定
		public override void InitOver() 
		{
			base.InitOver();
			
			this.isActive = false;
			state = eGimmickState.Wait;

			this.m_Filter.transform.position = this.m_OutPos;

			for (int i = 0; i < TABLE_MAX; i++)
			{
				Vector3 eulerPos = Vector3.zero;
				this.m_Tables[i].Table.transform.position = this.m_OutPos;
				
				for (int j = 0; j < SQUARE_MAX; j++)
				{
					this.m_Tables[i].Square[j].transform.parent.transform.eulerAngles = eulerPos;
				}
			}
		}
		
		// デモのシーケンス
		protected override void demo()
		{
			base.demo();
			
			// The timer is set back to zero whenever this branch runs, so play starts as soon as
			// the base demo step has left the timer at zero or above.
			if(timer >= 0f)
			{
				timer = 0f;
				this.overDemo();
				this.playTime.StartTime();
				state = eGimmickState.Play;
			}
		}
		
		// 回答シーケンス
		protected override void play() 
		{
			base.play();
			if (this.isTimeUpNow)
			{
				return;
			}

			// Lifting the finger ends the drag and frees the selection for the next touch.
			if (InputManager.Instance.TouchUp)
			{
				this.m_SelectTable = -1;
				this.m_isFirstTouch = false;
			}

			if (InputManager.Instance.TouchDown)
			{
				this.m_FirstTouchPos = InputManager.Instance.getTouchPos();
				this.m_isFirstTouch = true;
			}

			// タッチしていないとき
			if (this.m_isFirstTouch == false)
			{
				// While nothing is touched, the last position keeps following the pointer, so the
				// first drag frame starts from a fresh point.
				this.m_FirstTouchPos = InputManager.Instance.getTouchPos();
				return;
			}

			// タッチしたテーブルの格納
			for (int i = 0; i < TABLE_MAX; i++)
			{
				for (int j = 0; j < SQUARE_MAX; j++)
				{
					// Only the first table hit is stored. It stays selected until release, even if
					// the finger leaves its squares.
					if (	this.m_SelectTable < 0 &&
					    	InputManager.Instance.touchObject == this.m_Tables[i].Square[j]
						)
					{
						Debug.Log("Select");
						this.m_SelectTable = i;
					}
				}
			}

			if (this.m_SelectTable >= 0)
			{
				Vector3 eulerTable = this.m_Tables[this.m_SelectTable].Table.transform.eulerAngles;
				// The horizontal drag since the last frame, divided by 5, gives degrees: moving 10
				// units right lowers z by 2. eulerTable keeps the table's current x and y, so
				// subtracting it also sets those two angles to zero.
				eulerTable.z = (InputManager.Instance.getTouchPos() - this.m_FirstTouchPos).x / 5.0f;
				this.m_Tables[this.m_SelectTable].Table.transform.eulerAngles -= eulerTable;
			}

			this.m_FirstTouchPos = InputManager.Instance.getTouchPos();
		}
		
		protected override void ClearAnimation()
		{
			if (this.isDemoPlay)
			{
				this.isDemoPlay = false;
			}
		}

		protected override void playDemo()
		{
		}
		
		protected override void overDemo()
		{
		}
		
		private void FieldSetting() 
		{
			Vector3 pos = Vector3.zero;
			Vector3 euler = Vector3.zero;
			
			pos = new Vector3(-0.076f, 0.030f, -3.9f);
			this.m_Filter.transform.position = pos;
			
			pos = new Vector3(0.63f, -0.8f, -4f);
			for (int i = 0; i < TABLE_MAX; i++)
			{
				this.m_Tables[i].Table.transform.position = pos;
				for (int j = 0; j < SQUARE_MAX; j++)
				{
					// The arms fan out in 22.5-degree steps: arm 0 at 90, arm 4 at 0 and arm 8 at
					// -90.
					euler.z = 90 - 22.5f * j;
					this.m_Tables[i].Square[j].transform.parent.transform.eulerAngles = euler;
				}
			}
		}
	}
}
