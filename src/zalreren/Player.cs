/*
 * Controls the player character as a single instance that persists across scenes. Its state
 * decides whether the question mark fades in or out. A treasure pickup plays a scripted walk that
 * leaves to the left, reappears on the right and walks back to the start. During that walk it
 * raises a flag that others can read, and on arrival it tells the stage or challenge manager that
 * the treasure is in. It also alternates footstep sounds on animation events and keeps the score
 * shown by guiScore.
 */
using UnityEngine;

namespace zalreren 
{
	/// <summary>
	/// プレイヤー
	/// </summary>
	public class Player : SingletonMonoBehaviour<Player> 
	{
		public enum eState
		{
			Wait,
			Think,
			Move,
			Treasure,
			StageClear,
			Dead,
		}
		public eState state;

		private const float animTime = 0.3f;

		public float moveSpeed;

		private Animator anim;
		private QuestionMark qMark;
		public GUINumber guiScore;
		public float score;

		/// <summary>
		/// Flips on each footstep so the two sounds alternate.
		/// </summary>
		private bool flagSEFoot = true;
		private string footSE1;
		private string footSE2;

		private Vector3 resetPos;
		private float rightOffset;
		private float leftOffset;
		private bool isMovedOut;
		private float workTime;
		private int animCount;

		public bool IsMovedOut()
		{
			return this.isMovedOut;
		}

		void Awake () 
		{
			// A duplicate Player from a later scene is destroyed, so only the first one persists.
			if (this != SingletonMonoBehaviour<Player>.Instance)
			{
				Destroy(this.gameObject);
			}
			else
			{
				DontDestroyOnLoad(this.gameObject);
			}
		}

		void Start () 
		{
			this.anim = GetComponent<Animator>();
			this.qMark = GetComponentInChildren<QuestionMark>();

			footSE1 = "foley_footstep_s_my_a_01_lp";
			footSE2 = "foley_footstep_s_my_a_02_lp";

			this.resetPos = this.transform.localPosition;
			// These x limits set the treasure walk: the player exits to the left past -1.5 and
			// comes back in at 2.5.
			this.rightOffset = 2.5f;
			this.leftOffset = -1.5f;
			this.isMovedOut = false;
			this.score = 0;

			this.state = Player.eState.Wait;

			this.guiScore.ResetThis();
		}
		
		// Update is called once per frame
		void Update () 
		{
			// 考え中は?を表示
			if(state == eState.Think) qMark.Show();
			else qMark.Hide();

			// 戻りシーケンス
			if(state == eState.Treasure) UpdateTreasure();
		}

		/// <summary>
		/// 足音アニメイベント
		/// </summary>
		public void PlaySEFoot()
		{
			if(flagSEFoot)
			{
				Sound.SE.playSE ( footSE1 );
				flagSEFoot = false;
			}
			else
			{
				Sound.SE.playSE ( footSE2 );
				flagSEFoot = true;
			}
		}

		private void MoveBack()
		{
			Vector3 pos = this.transform.position;
			pos.x -= this.moveSpeed * Time.deltaTime;
			this.transform.position = pos;
		}

		/// <summary>
		/// お宝をスカっと拾うと外部から呼ばれる
		/// </summary>
		public void GrabTreasure()
		{
			this.anim.SetTrigger("Grab");
			// Both timed steps of the treasure walk last animTime, which is 0.3 seconds.
			this.workTime = animTime;
			this.animCount = 0;
			this.isMovedOut = false;
			this.state = Player.eState.Treasure;
		}

		/// <summary>
		/// 拾った時の独自アニメーション
		/// </summary>
		private void UpdateTreasure()
		{
			// The steps run in order: 0 waits out the grab, 1 walks left and exits, 2 walks in
			// from the right to the start, and 3 waits out the reverse animation, then returns to
			// Wait.
			switch(this.animCount)
			{
			case 0:
				// 数秒アニメさせる
                this.workTime -= Time.deltaTime;
                if( this.workTime <= 0f )
				{
					this.animCount++;
				}
				break;

			case 1:
				// 少し下がる
				this.MoveBack();
				// 途中でお宝看板を外す
				if( this.transform.localPosition.x <= (this.leftOffset / 2f) )
				{
					// Half of leftOffset is -0.75, so isMovedOut turns true partway through the
					// exit and stays true until the next grab or reset.
					this.isMovedOut = true;
				}
				// 位置調整して次へ
				if( this.transform.localPosition.x < this.leftOffset )
				{
					this.transform.localPosition =  new Vector3( this.rightOffset , this.resetPos.y , this.resetPos.z);
					this.animCount++;
				}
				break;

			case 2:
				// 戻る
				this.MoveBack();

				// 位置調整して次へ
				if( this.transform.localPosition.x < this.resetPos.x )
				{
					this.transform.localPosition =  this.resetPos;
					this.anim.SetTrigger("Reverse");
					this.workTime = animTime;
					this.animCount++;

					// Endless mode reports to StageManager; every other mode reports to
					// ChallengeManager.
					if( SingletonMonoBehaviour<SystemManager>.Instance.getNowPlayMode() == PLAY_MODE.ENDLESS )
					{
						SingletonMonoBehaviour<StageManager>.Instance.RoomTreasureIn();
					}
					else
					{
						SingletonMonoBehaviour<ChallengeManager>.Instance.RoomTreasureIn();
					}
				}
				break;

			case 3:
				// 数秒アニメさせる
                this.workTime -= Time.deltaTime;
                if( this.workTime <= 0f )
				{
					this.state = Player.eState.Wait;
				}
				break;
			}
		}

		public void AddScore( float newScore )
		{
			this.score += newScore;
			this.guiScore.SetScore( this.score );
		}

		public void SetMove()
		{
			this.anim.SetTrigger("Walk");
			this.state = eState.Move;
		}

		public void SetWait()
		{
			this.anim.SetTrigger("Wait");
			this.state = eState.Wait;
		}

		public void SetThink()
		{
			this.anim.SetTrigger("Wait");
			this.state = eState.Think;
		}

		public void SetClear()
		{
			this.anim.SetTrigger("Clear");
			this.state = eState.StageClear;
		}

		/// <summary>
		/// プレイヤーを初期化
		/// </summary>
		public void ResetThis()
		{
			this.SetWait();
			// The Wait trigger that SetWait just set is reset right away, so it is not left
			// pending on the Animator.
			this.anim.ResetTrigger("Wait");
			
			this.isMovedOut = false;
			this.score = 0;
			this.guiScore.ResetThis();
		}
	}
}
