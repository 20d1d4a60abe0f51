/*
 * Scrolls the child sprites of this object to the left in a loop. When a child passes resetXPos it
 * wraps to the right edge, and each wrap is counted per child. A rewind runs the scroll backwards
 * and undoes the counted wraps until the children are back at their starting x, then snaps all of
 * them home and stops. Start must run before FirstPos, SetColors or Update, because it fills the
 * child and start-position arrays.
 */
using UnityEngine;

namespace zalreren 
{
	/// <summary>
	/// 背景オブジェクトの移動
	/// </summary>
	public class BackMove : MonoBehaviour {

		public float fixedSpeed = 0.5f;
		public float moveSpeed;
		public float resetXPos = -1.0f;

		public bool isRandomScale;
		public float resetScaleMin = 1f;
		public float resetScaleMax = 1f;

		/// <summary>
		/// Net number of times each child has wrapped forward. Rewinding uses these up before it
		/// checks the start position.
		/// </summary>
		private int[] loopNum;
		
		public enum eState
		{
			Wait,
			MoveFwd,
			MoveBack
		}
		public eState state;
		
		private Vector3[] firstPos;
		private Transform[] children;

		#region MOVE_COMMAND
		
		/// <summary>
		/// 背景を移動させる
		/// </summary>
		public void SetMoveFwd()
		{
			this.moveSpeed = this.fixedSpeed;
			
			this.state = eState.MoveFwd;
		}
		
		/// <summary>
		/// 背景を戻す
		/// </summary>
		public void SetMoveBack()
		{
			if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.CHALLENGE )
			{
				// The rewind speed grows with the current room number. For example, room 4 with
				// fixedSpeed 0.5 rewinds at 2 units per second.
				this.moveSpeed = SingletonMonoBehaviour<ChallengeManager>.Instance.nowRoom * this.fixedSpeed;
			}
			else
			{
				this.moveSpeed = SingletonMonoBehaviour<StageManager>.Instance.nowRoom * this.fixedSpeed;
			}
			
			this.state = eState.MoveBack;
		}
		
		/// <summary>
		/// 背景を停止
		/// </summary>
		public void SetWait()
		{
			this.state = eState.Wait;
		}
		
		#endregion
		
		/// <summary>
		/// 初期化
		/// </summary>
		public void FirstPos()
		{
			// 子オブジェクトの初期化
			for(int i=0;i<this.transform.childCount;i++)
			{
				this.children[i].localPosition = this.firstPos[i];
			}
		}

		/// <summary>
		/// 子オブジェクトの色を設定
		/// </summary>
		/// <param name="col">Col.</param>
		public void SetColors(Color col)
		{
			for(int i=0;i<this.transform.childCount;i++)
			{
				children[i].GetComponent<SpriteRenderer>().color = col;
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			children = new Transform[transform.childCount];
			firstPos = new Vector3[transform.childCount];
			
			this.moveSpeed = this.fixedSpeed;
			loopNum = new int[transform.childCount];

			// 子オブジェクトの取得
			for(int i=0;i<this.transform.childCount;i++)
			{
				this.children[i] = transform.GetChild(i);
				
				this.firstPos[i] = this.children[i].localPosition;

				this.loopNum[i] = 0;
			}
		}
		
		// Update is called once per frame
		void Update () 
		{
			switch(this.state)
			{
			case eState.MoveFwd:
				for(int i=0;i<this.transform.childCount;i++)
				{
					Vector3 pos = this.children[i].localPosition ;

					pos.x -= this.moveSpeed * Time.deltaTime;

					// 位置に達成
					if( pos.x <= this.resetXPos )
					{
						// With resetXPos at -1 the span is 2: a child at -1.005 moves to 0.995, so
						// the overshoot is kept.
						pos.x += this.resetXPos * -2f ;

						if( this.isRandomScale )
						{
							float value = Random.Range( resetScaleMin , resetScaleMax );
							this.children[i].localScale = new Vector3(value , value , 1f);
						}

						this.loopNum[i]++;
					}

					this.children[i].localPosition = pos;
				}
				break;

			case eState.MoveBack:
				for(int i=0;i<this.transform.childCount;i++)
				{
					Vector3 pos = this.children[i].localPosition ; 
					
					pos.x += this.moveSpeed * Time.deltaTime;
					
					if(this.loopNum[i] > 0)
					{
						// ループ分戻す
						if( pos.x >= -this.resetXPos )
						{
							// This mirrors the forward wrap. Passing +1 sends the child 2 units
							// left and uses up one counted loop.
							pos.x += this.resetXPos * 2f ;

							if( this.isRandomScale )
							{
								float value = Random.Range( resetScaleMin , resetScaleMax );
								this.children[i].localScale = new Vector3(value , value , 1f);
							}

							this.loopNum[i]--;
						}
					}
					else
					{
						// 最初の位置まで戻した
						if( pos.x >= this.firstPos[i].x )
						{
							// The first child to reach its start restores every child and leaves
							// the loop, so the children after it skip this frame's move.
							this.FirstPos();
							this.state = eState.Wait;
							break;
						}
					}

					this.children[i].localPosition = pos;
				}
				break;
			}
		}
	}
}
