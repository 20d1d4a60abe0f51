/*
 * Accumulates Time.deltaTime toward limitTime and exposes progress as timeRate. Each TYPE decides
 * when Update reports time-up. NORMAL clamps and stays up, ONE_SHOT reports once, LOOP restarts
 * from zero, and LOOP_SMOOTH carries the overshoot into the next cycle. leftTime holds the elapsed
 * amount.
 */
using UnityEngine;

namespace submit{
//--------------------------------------------------
/// <summary>
// タイマークラス.
// type = 0 : NORMAL, false.
// type = 1 : ONE_SHOT, 1回のみ通過.
// type = 2 : LOOP, ループ.
 //type = 3 : LOOP_SMOOTH, 小数点以下を保存するループ.
// type = 4 : LOOP_PINGPONG, 行ったり来たり.
/// </summary>
//--------------------------------------------------
[System.Serializable]
public class GameTimer
{
	public enum TYPE
	{
		NORMAL = 0,
		ONE_SHOT,
		LOOP,
		LOOP_SMOOTH,
		LOOP_PINGPONG,
	}
	public float limitTime;			// かかる時間.
	public float leftTime;			// 時間.
	public TYPE  type;				// 種類.
	bool         mIsEndOneShot;	// 1回通過したことあるかどうか.
	bool		 mIsTimeUp;			// : 作動終了時間.
	public float timeRate { get; private set; }							// オレ様Get.
	
	public float timeInverseRate { 
		get{ return 1-timeRate; } 
	}
	
	public float elapsedTime {
		get { return limitTime - leftTime; }
	}
	
	bool	mIsPingPongUp = true;

	public GameTimer()
	{
	}

	public GameTimer(float _limitTime)
	{
		limitTime = _limitTime;
	}

	public GameTimer(float _limitTime, TYPE _type )
	{
		limitTime = _limitTime;
		type      = _type;
	}

	// 計算実行.
	public bool Update()
	{
		return Update(1);
	}
	
	// 計算実行.
	public bool Update(float scale)
	{
		// リミットタイムゼロは即死エンドタイム.
		if(limitTime == 0)
		{
			// A zero limit would divide by zero below, so the timer reports done at once. ONE_SHOT
			// returns true only on its first call, and other types return true every call with
			// timeRate 1.
			if(type == TYPE.ONE_SHOT)
			{
				// 1回だけ返す.
				if(!mIsEndOneShot)
				{
					mIsEndOneShot = true;
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				timeRate = 1;
				return true;
			}
		}

		// 最小時間から最大時間まで増えたり減ったりする場合があるので注意.
		if(!mIsPingPongUp && type == GameTimer.TYPE.LOOP_PINGPONG)
		{
			leftTime -= Time.deltaTime*scale;
		}
		else
		{
			leftTime += Time.deltaTime*scale;
		}
		switch(type){
		case TYPE.NORMAL:
			// With limitTime 0.5, elapsed 0.3 plus a 0.3 step clamps to 0.5. timeRate becomes 1,
			// and later calls keep returning true until Reset.
			leftTime = Mathf.Min(leftTime, limitTime);
			timeRate = leftTime/limitTime;
			mIsTimeUp = timeRate >= 1.0f;
			break;
		case TYPE.ONE_SHOT:
			leftTime = Mathf.Min(leftTime, limitTime);
			timeRate = leftTime/limitTime;
			mIsTimeUp = timeRate >= 1.0f;
			// 1回だけ返す.
			if(mIsTimeUp && !mIsEndOneShot)
			{
				// Only the first time-up returns true. Later calls return false even though
				// timeRate stays 1.
				mIsEndOneShot = true;
				mIsTimeUp = true;
			}
			else
			{
				mIsTimeUp = false;
			}
			break;
		case TYPE.LOOP:
			leftTime = Mathf.Min(leftTime, limitTime);
			timeRate = leftTime/limitTime;
			mIsTimeUp = timeRate >= 1.0f;
			// ループ.
			if(mIsTimeUp){
				// Elapsed time restarts, but timeRate stays 1 for this call's callers.
				leftTime = 0.0f;
			}
			break;
		case TYPE.LOOP_SMOOTH:
			// With limitTime 1, elapsed 0.9 plus 0.3 gives 1.2, which becomes 0.2 with timeRate
			// 0.2.
			mIsTimeUp = leftTime >= limitTime;
			if(mIsTimeUp)
			{
				// 1秒増やしたのに4秒経っていた場合は0ではなく3秒になるので補完が途切れない.
				leftTime -= limitTime;
			}
			timeRate = leftTime/limitTime;
			break;
		}
		return mIsTimeUp;
	}
	
	// リセット.
	public void Reset()
	{
		leftTime    = 0;
		timeRate    = 0;
		mIsEndOneShot = false;
	}
	
	// フル時間をセットする.
	public void SetFullTime()
	{
		leftTime = limitTime;
		timeRate = 1;
	}
	
	// 残り秒数をセットする.
	public void SetLeftTime(float time)
	{
		leftTime = time;
		timeRate = leftTime/limitTime;
	}

	// 時間の比率をセット
	public void SetTimeRate(float rate)
	{
		timeRate = rate;
		// 時間.
		leftTime = limitTime * rate;
	}
	
	// タイマーを操作したと同時に終わっているかどうか.
	public bool IsTimeUp()
	{
		// This is recomputed from timeRate alone, so it reflects the Set methods and Reset without
		// an Update.
		mIsTimeUp = timeRate >= 1.0f;
		return mIsTimeUp;
	}
}
}
