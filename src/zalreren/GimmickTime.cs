using UnityEngine;

namespace zalreren 
{
	/// <summary>
	/// ギミック：時間
	/// </summary>
	public class GimmickTime : MonoBehaviour 
	{
		public enum eState
		{
			Wait,
			Move
		}
		public eState state;

		public float maxTime = 10f;
		public float curTime;
		public float penaltyRatio = 0.5f;

		public GUITime guiTime;

		public GameObject timeEffect;

		/// <summary>
		/// 残り時間を設定
		/// </summary>
		/// <param name="val">Sets a value.</param>
		public void SetTime(float val)
		{
			this.curTime = val;
		}

		/// <summary>
		/// 残り時間を動かすOFF
		/// </summary>
		public void Off()
		{
			// Without a GUITime, the state is left unchanged.
			if (this.guiTime == null) return;
			state = eState.Wait;
			this.guiTime.Off();
		}

		/// <summary>
		/// 残り時間を動かすON
		/// </summary>
		public void On()
		{
			if (this.guiTime == null) return;
			state = eState.Move;
			this.guiTime.On();
		}

		#region func MonoBehaviour

		// Use this for initialization
		void Start () 
		{
			// These objects are looked up by scene path, so they must exist when Start runs.
			this.timeEffect = GameObject.Find("Effects/Effect_Scoreup");

			this.curTime = this.maxTime;
			guiTime = GameObject.Find("GUI/Game_GUI/Time").GetComponent<GUITime>();
		}
		
		// Update is called once per frame
		void Update () 
		{
			// The clock runs only while the game state is GAME and this gimmick is in Move.
			if(SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.GAME ) return;

			if(state == eState.Move)
			{
				// curTime can go below zero. IsTimeUp reports time up only below zero, so exactly
				// 0 does not count.
				this.curTime -= Time.deltaTime;
				
				this.guiTime.SetValue ( this.curTime );
			}
		}

		#endregion

		/// <summary>
		/// クリア時の残り時間を返す
		/// </summary>
		public float GetClearTime()
		{
			// This fires the effect and stops the clock. Each call fires the trigger again.
			timeEffect.GetComponent<Animator>().SetTrigger("On");

			this.state = eState.Wait;
			return this.curTime;
		}

		/// <summary>
		/// ペナルティで残り時間を減らす
		/// </summary>
		public void Penalty()
		{
			// Each penalty removes maxTime * penaltyRatio. With 10 and 0.5, that is 5 seconds, and
			// the result may drop below zero.
			this.curTime -= this.maxTime * this.penaltyRatio;
		}

		/// <summary>
		/// 時間ギミック TimeUp Check
		/// </summary>
		public bool IsTimeUp()
		{
			if (this.curTime < 0)
			{
				this.state = eState.Wait;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gimmickによってコール
		/// </summary>
		public void StartTime() 
		{
			state = eState.Move;
		}

		/// <summary>
		/// ギミックコンポーネントの状態を初期化する
		/// </summary>
		public void ResetThis()
		{
			// This refills the time and the display but leaves state as it is.
			this.curTime = this.maxTime;
			this.guiTime.SetMaxTime( this.maxTime );
			this.guiTime.SetValue ( this.curTime );
		}

		public void StopTime() 
		{
			this.state = eState.Wait;
			this.guiTime.StopTime();
		}
	}
}
