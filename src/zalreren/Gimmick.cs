/*
 * Abstract base for a timed puzzle. Update runs only in the GAME or RESULT game state and
 * dispatches on state to wait, demo, play, clear, failure, end or timeUp. Subclasses override
 * these steps and move state. sub_ClearGimmick lets outside code move Play to Clear. Calls that
 * reach the stage controller branch on mode: ENDLESS uses StageManager, CHALLENGE uses
 * ChallengeManager, and any other mode only logs. Start finds the GimmickTime, the "Player" object
 * and the "Effects/Effect_good" particles. objParent is never assigned here, so subclasses must
 * set it.
 */
using UnityEngine;

namespace zalreren
{
	public abstract class Gimmick : MonoBehaviour
	{
		public eGimmickState state;

		protected GameObject objParent;
		public 	eGimmick 	gimmickKind;

		// 稼働フラグ
		public bool isActive = false;
		
		// 制限時間コンポーネント
		protected GimmickTime playTime = null;

		public Player player = null;

		/// <summary>
		/// Shared by demo and end; nothing in this class resets it, so subclasses decide when it
		/// restarts.
		/// </summary>
		protected float timer = 0.0f;

		public ParticleSystem[] OKEffects = null;
        public PLAY_MODE mode;
		
		/** チラつきを防止するために表示非表示は子からで行う */
		SpriteRenderer[] children;

		/// <summary>
		/// True only during the frame in which play detects the time-up, because every play call
		/// first sets it back to false.
		/// </summary>
		protected bool isTimeUpNow = false;

		// 一定時間に回答した際のスコアの半分の値
		private float halfScore = 25.0f;

		/** クリア演出のかかる時間 */
		public float clearAnimTime = 0.7f;

		/** チュートリアル用ギミックのデモ再生フラグ */
		public bool isDemoPlay = true;

        public void setMode(PLAY_MODE m)
        {
            this.mode = m;
        }
		
		/** プレイを初期化する */
		public virtual void InitPlay() {}
		/** 回答を初期化する */
		public virtual void InitOver() {
			// 見えるようにする
			objParent.SetActive (true);
		}

		// チュートリアル用デモ再生
		protected virtual void playDemo() {}

		// デモ終了
		protected virtual void overDemo() {
		}
		
		/**
		 * @brief	初期化関数
		 */
		protected virtual void Start() {
            Debug.Log(this.mode);
			// 判別用の変数もたせる感じ
			playTime = gameObject.GetComponent<GimmickTime>();

			// Needs an active object named exactly "Player" that carries a Player component.
			player = GameObject.Find("Player").GetComponent<Player>();

			
			// 正解演出関係(子から回らないとダメらしい
			GameObject childEffect = GameObject.Find("Effects/Effect_good");
			// All ParticleSystems under Effect_good are collected, and clear plays each one.
			OKEffects = childEffect.GetComponentsInChildren<ParticleSystem>();
		}
		
		/// <summary>
		/// Runs every frame in Wait but acts only once isActive is true. It then starts the timer
		/// and enters Demo when isDemoPlay is set, otherwise Play.
		/// </summary>
		protected virtual void wait() {
			if (isActive == false)
				return;

			// 時間をスタートさせる
			playTime.On ();
			playTime.StartTime ();


			if (isDemoPlay == false) {
				state = eGimmickState.Play;
			} else {
				playDemo ();
				state = eGimmickState.Demo;
			}
		}
		
		/**
		 * @brief	問題を作る関数
		 */
		protected virtual void CreateAnswer() {
			
		}

		/**
		 * @brief	チュートリアルのデモの処理
		 */
		protected virtual void demo() {
			// The base demo only advances timer; leaving Demo is up to subclasses.
			timer += Time.deltaTime;
		}

		/**
		 * @brief	ゲーム中の処理
		 */
		protected virtual void play() {
			// Cleared before the isActive check, so it also reads false on frames where the
			// gimmick is inactive.
			isTimeUpNow = false;
			
			if (isActive == false) {
				return;
			}
			
			// 制限時間の判定を行う
			if (playTime.IsTimeUp()) {
				// 残りの制限時間チェック。0になったらゲームオーバーにして終わり
                Sound.BGM.fadeOutPrepare("m01_stage_arabian_intro_loop_sus", SystemManager.Instance.VOL_BGM_STAGE, 0.0f, 1.0f);
                Sound.SE.playSE("ui_telop_result_bad_my_b_01", SystemManager.Instance.VOL_SE_RESULT_FAIL);
                Sound.SE.playSE("j_miss_arabian");

                // 普通のモード
                if ( mode == PLAY_MODE.ENDLESS )
                {
                    StageManager.Instance.SetGameover();

                    // チャレンジモード
                }
                else if ( mode == PLAY_MODE.CHALLENGE )
                {
                    ChallengeManager.Instance.SetGameover();

                }else
                {
                    Debug.Log("Gimmick.cs failure Bug");
                }
				// 時間を止める
				playTime.Off ();
				// The timer is stopped and reset and the visuals are hidden before state becomes
				// TimeUp, so Update no longer calls play for this gimmick.
				playTime.ResetThis ();
				// このオブジェクトは非表示に
				objParent.SetActive (false);
				
				// ゲームオーバー状態へ移行
				state = eGimmickState.TimeUp;
				isTimeUpNow = true;
			}
		}

		protected virtual void timeUp() {
            // Both checks only return early while the matching time-up animation is running; the
            // base timeUp has no effect either way and leaves state at TimeUp.
            if(mode == PLAY_MODE.ENDLESS && StageManager.Instance.timeUpGUI.GetComponent<GUITimeUp>().isAnimation)
            {
                return;
            }

            if(mode == PLAY_MODE.CHALLENGE && ChallengeManager.Instance.timeUpGUI.GetComponent<GUITimeUp>().isAnimation)
            {
                return;
            }
        }

		/**
		 * @brief	ゲームオーバー中の処理
		 */
		protected virtual void gameover() {
			// 入力は受け付けない
		}

		/**
		 * @brief	答えを表示する
		 */
		public void ShowLastAnswer() {
			// 表示
			objParent.SetActive(true);
			// デモ再生
			playDemo();
		}

		/**
		 * @brief	答えを表示しない
		 */
		public void HideLastAnswer() {
			// GUIを非表示にする
			objParent.SetActive(false);
		}

		/** 回答を表示している処理 */
		protected virtual void showAnswer() {
			// A tap shows the gimmick again through InitOver and returns to Wait, where the next
			// wait call restarts the timer if isActive.
			if (SingletonMonoBehaviour<InputManager>.Instance.TouchDown) {
				InitOver();
				state = eGimmickState.Wait;
			}
		}

		// スコア算出メソッド
		private float CalculateScore() {
			// タイマーの値を取ってくる
			float time = playTime.GetClearTime();
			float firstAddScore = 2.5f;
			// Example: a clear time of 4 gives 4*2.5+2.5 = 12.5. A time of 9 gives exactly 25, and
			// anything larger is capped at halfScore below.
			float timeScore = time*firstAddScore + firstAddScore;

            // 半分の値を超えていたら半分の値にしておく
            if ( timeScore > halfScore ) {
				timeScore = halfScore;
			}

            float currentPoint = 1.0f;

			// 普通のモード
			if (mode == PLAY_MODE.ENDLESS)
			{
                currentPoint = StageManager.Instance.nowRoom;
			}
			else if(mode == PLAY_MODE.CHALLENGE)
			{
                currentPoint = ChallengeManager.Instance.nowRoom;
            }else
			{
				Debug.Log("Gimmick.cs CalculateScore Bug");
			}
			// 係数部分は実際にプレイしながら調整しないとだめかも
			return (halfScore + timeScore) * (1.0f + 0.1f * currentPoint);
		}

		/**
		 * @brief	正解している時の処理
		 */
		protected virtual void clear() {
			// スコアに足す。
			player.AddScore (CalculateScore());

			// 正解オノマトペを表示。
			Sound.SE.playSE("fx_good_my_b_01");
			// 表示。
			for (int i = 0; i < OKEffects.Length; ++i) {
				// clear sets End, so it runs for a single frame and adds the score once per clear.
				OKEffects[i].Play();
			}
			
			state = eGimmickState.End;
		}

		/**
		 * @brief	回答が不正解な時の処理
		 */
		protected virtual void failure() {
            // Hintモードだったら判定的に色んなとこしゃべらせたいので入れといた
            // もうちょっと上手い方法あったかもしれんけど思いつかんかった
            if(isDemoPlay == false)
			{
				// No time penalty while the demo is still running, so mistakes in the demo cost
				// nothing.
				playTime.Penalty();
			}
			
            Sound.SE.playSE("fx_bad_my_f_01");

            // 普通のモード
            if(mode == PLAY_MODE.ENDLESS)
			{
                StageManager.Instance.RoomMiss();

                // チャレンジモード
            }else if(mode == PLAY_MODE.CHALLENGE)
			{
                ChallengeManager.Instance.RoomMiss();

            }else
			{
				Debug.Log("Gimmick.cs failure Bug");
			}
			
			// Returning to Play lets the player answer again within the remaining time.
			state = eGimmickState.Play;
		}

		/** 
		 * @brief	クリア時の演出処理
		 */
		protected virtual void ClearAnimation() {
			// チュートリアルモードを終了させる
			if (isDemoPlay) isDemoPlay = false;
		}
		
		/** 
		 * @brief	回答を表示したのちの処理
		 */
		private void end() {
			// クリア演出を行っていく
			ClearAnimation();
			
			// タイマーで指定のタイミングを待つようにする
			timer += Time.deltaTime;
			// end runs every frame in End and returns until timer reaches clearAnimTime (0.7 s by
			// default), so the clear effects can play before the gimmick resets. ClearAnimation is
			// called on each of those frames.
			if(timer < clearAnimTime){
				return;
			}
			
			// ここまで来たら終了演出は終わっているということ
			// 時間を止める
			playTime.ResetThis ();
			playTime.Off ();
			Debug.Log("end");
			InitOver();

            // 普通のモード
            if(mode == PLAY_MODE.ENDLESS)
			{
                // EndGimmick is called only while the manager is in its Play state. end itself
                // never changes state, so leaving End depends on other code.
                if ( StageManager.Instance.state == eStageState.Play )
                {
                    StageManager.Instance.EndGimmick();
                }
            }
            // チャレンジモード
            else if ( mode == PLAY_MODE.CHALLENGE )
			{
                if ( ChallengeManager.Instance.state == eChallengeState.Play )
                {
                    ChallengeManager.Instance.EndGimmick();
                }

            }else
			{
				Debug.Log("Gimmick.cs failure Bug");
			}

		}

		protected string GetRandomStoneSE() {
			// Random.Range with int arguments excludes the upper bound, so r is 0, 1 or 2 and each
			// of the three clips is equally likely.
			int r = Random.Range (0, 3);
			if ( r < 1 ) {
				return "foley_movement_stone_my_b_01";
			} else if ( r < 2 ) {
				return "foley_movement_stone_my_b_02";
			} else {
				return "foley_movement_stone_my_b_03";
			}
		}
		
		/**
		 * @brief	更新状態を出力する関数
		 */
		protected virtual void Update ()
		{
            // Outside the GAME and RESULT states the state machine is frozen: no timer checks,
            // scoring or input handling.
            if ( SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.GAME && SingletonMonoBehaviour<GameStateManager>.Instance.getNowGameState() != GameStateManager.GAME_STATE.RESULT ) {
                return;
            }

			switch(state)
			{
			case eGimmickState.Wait:
				wait();
				break;
			case eGimmickState.Demo:
				demo();
				break;
			case eGimmickState.Play:
				play();
				break;
			case eGimmickState.Clear:
				clear();
				break;
			case eGimmickState.Failure:
				failure();
				break;
			case eGimmickState.End:
				end();
				break;
			case eGimmickState.TimeUp:
				timeUp();
				break;
				
			default:
				break;
			}
			
			

		}

	public virtual void onResume(){}

	/// <summary>
	/// Only a gimmick in Play moves to Clear. Because clear moves on to End, a second call does not
	/// score twice.
	/// </summary>
	public void sub_ClearGimmick()
	{
		if(state == eGimmickState.Play){
			state = eGimmickState.Clear;
		}
	}
	}


}
