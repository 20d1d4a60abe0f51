/*
 * Plays a two-logo splash on one SpriteRenderer while the next scene preloads. Start begins the
 * async load with activation held and counts an app launch. Update shows the first sprite for
 * dispTime and fades it out over fadeoutTime. It then swaps in the second sprite, fades it in,
 * holds it for dispTime, and passes the pending load to SceneManager.SceneChange. A tap at any
 * time jumps straight to that change, and mIsChangeScene allows only one call.
 */
using UnityEngine;

namespace submit{
public class LogoManager : MonoBehaviour {
	
	// 状態.
	private enum STATE{
		FENNEFEN_LOGO_WAIT,
		FENNEFEN_FADE_OUT,
		WAIT,
		BRIVEREX_LOGO_WAIT,
		BRIVEREX_FADE_OUT,
	}
	
	// 表示時間.
	public float	dispTime = 1.0f;
	// フェードアウト.
	public float	fadeoutTime = 0.5f;
	// 1枚目のロゴスプライト.
	public Sprite	fennefenSprite;
	// 2枚目のロゴスプライト.
	public Sprite	briverexSprite;

	public string nextSceneName = "submit_Launchar_tate";

	private STATE	mState = STATE.FENNEFEN_LOGO_WAIT;
	private STATE	mPreState;
	/// <summary>
	/// mPreState defaults to the first enum value, which equals mState. Without this initial true,
	/// the first state's setup would not run on the first frame.
	/// </summary>
	private bool	mIsChangeState = true;
	private GameTimer	timer;
	private	SpriteRenderer	mSR;
	
	
	private	bool			mIsChangeScene = false;
	private	AsyncOperation	mAsync;
	
	void Start () {
		mSR = GetComponent<SpriteRenderer>();

		mAsync = Application.LoadLevelAsync(nextSceneName);
		// シーンの有効化を行わないように設定.
		mAsync.allowSceneActivation = false;
		Application.targetFrameRate = 60;

		// アプリ立ち上げカウントを増やす.
		PopupWindow.AddLaunchCount();
	}

	void Update(){
		
		// ステートが変わったとき用処理
		if(mState != mPreState){
			mPreState = mState;
			mIsChangeState = true;
		}
		
		switch (mState){
			case STATE.FENNEFEN_LOGO_WAIT:
				if(mIsChangeState){
					mSR.sprite = fennefenSprite;
					mSR.color = AlphaChange(mSR.color, 1, 1);
					timer = new GameTimer(dispTime);
				}
				// A NORMAL timer returns true once dispTime has elapsed.
				if(timer.Update()){
					mState = STATE.FENNEFEN_FADE_OUT;
				}
				break;
			case STATE.FENNEFEN_FADE_OUT:
				if(mIsChangeState){
					timer = new GameTimer(fadeoutTime);
				}
				timer.Update();
				// timeInverseRate takes alpha from 1 down to 0 over the fade.
				mSR.color = AlphaChange(mSR.color,timer.timeInverseRate, 1);
				// 終わり.
				if(timer.IsTimeUp()){
					mState = STATE.WAIT;
				}
				break;
			
			case STATE.WAIT:
				if(mIsChangeState){
					mSR.sprite = briverexSprite;
					timer = new GameTimer(fadeoutTime);
				}
				// 終わり.
				timer.Update();
				// timeRate fades the second sprite in from 0 to 1.
				mSR.color = AlphaChange(mSR.color,timer.timeRate, 1);
				if(timer.IsTimeUp()){
					mState = STATE.BRIVEREX_LOGO_WAIT;
				}
				break;
			case STATE.BRIVEREX_LOGO_WAIT:
				if(mIsChangeState){
					mSR.color = AlphaChange(mSR.color, 1, 1);
					timer = new GameTimer(dispTime);
				}
				if(timer.Update()){
					mState = STATE.BRIVEREX_FADE_OUT;
				}
				break;
			case STATE.BRIVEREX_FADE_OUT:
				// The change is issued once on entry, and the state then idles while Fade takes
				// over.
				if(mIsChangeState && !mIsChangeScene){
					// ゲームシーンに変更指示.
					SceneManager.SceneChange(mAsync);
					mIsChangeScene = true;
				}
				break;
			default:
				break;
		}
		mIsChangeState = false;
		
		// タップされたら切り替える
		if( Input.GetMouseButton(0) && !mIsChangeScene ) {
			// ゲームシーンに変更指示.
			SceneManager.SceneChange(mAsync);
			mIsChangeScene = true;
		}
	}
	
	Color AlphaChange(Color color, float alpha, float maxAlpha=1 )
	{
		Color setColor = color;
		setColor.a = alpha*maxAlpha;
		return setColor;
	}
}
}
