/*
 * Asks for a review after enough launches and keeps the player's answer in PlayerPrefs.
 * AddLaunchCount increments a stored launch count unless the stored state is NO_POPUP_FOREVER. The
 * Display methods start a one-second wait when the state allows and the count is at least
 * POPUP_COUNT. Update then opens the popup through PopupUtility and zeroes the stored count. It
 * polls the result each frame: YES opens the URL and CANCEL stops future popups, both saving
 * NO_POPUP_FOREVER, while REJECT saves LATE_POPUP. Pressing Fire1 during the wait cancels it.
 */
using UnityEngine;

namespace submit{
public class PopupWindow : MonoBehaviour {
	public enum STATE{
		FIRST=0,
		LATE_POPUP=1,
		NO_POPUP_FOREVER=2,
	}

	private static PopupWindow mInstance = null;
	
	private string   title        = System.String.Empty;
	private string   mes          = System.String.Empty;
	private string	yes_str     = System.String.Empty;
	private string	late_str    = System.String.Empty;
	private string	no_forever_str = System.String.Empty;	

	private static float POPUP_WAIT_TIME = 1.0f;        //ポップアップ発生までの時間
	private static int   POPUP_COUNT		 = 3;           //POPUP呼び出し回数
	private string	url = UrlToReview.url;
	private static string STATE_KEY	= "submit_launch_key_state";
	private static string LAUNCH_COUNT_KEY = "submit_launch_key_count";
	public int mLaunchCount           = 0;

	public  int mState = 0; //0:Firstpopup起動前,1:あとでポップアップ(late),2:二度と表示しない(forever)

	private bool  mIsPopup = false;
	private bool  mIsPopupWait  = false;
	private bool	isPressYes	= false;			// URLを開いたかどうか.
	private GameTimer  mTimer;

	public static PopupWindow Instance {
		get{
			if( mInstance == null ) {
				mInstance = FindObjectOfType(typeof(PopupWindow)) as PopupWindow;
			}
			return mInstance;
		}
	}

	// Use this for initialization
	void Start () {

		// iOS7未満だったら文言を変更.
		if (GetiOSVersion() < 7.0f) {
			title       = string.Empty;
			mes         = UrlToReview.ios6Mes;
			yes_str     = UrlToReview.ios6Yes;
			late_str    = UrlToReview.ios6late;
			no_forever_str = UrlToReview.ios6no_forever;
		}else{
			title       = UrlToReview.title;
			mes         = UrlToReview.mes;
			yes_str     = UrlToReview.yes;
			late_str    = UrlToReview.late;
			no_forever_str = UrlToReview.no_forever;	
		}
		mTimer = new GameTimer ();
		mTimer.limitTime = POPUP_WAIT_TIME;
		mTimer.SetFullTime ();

		// These are read once here. Later PlayerPrefs writes by the static AddLaunchCount do not
		// update these fields.
		mState = PlayerPrefs.GetInt(STATE_KEY,0);
		mLaunchCount = PlayerPrefs.GetInt(LAUNCH_COUNT_KEY,0);
	}
	
	
	// enum　＝ "レビューポップアップ開くなボタン+二度とでない" だったら
	// リクエストカウントを増やさない
	public static void AddLaunchCount(){

		STATE state = (STATE)PlayerPrefs.GetInt (STATE_KEY,(int)STATE.FIRST);
		if (state == STATE.NO_POPUP_FOREVER) {
			Debug.Log ("PopupWindow : STATE.NO_POPUP_FOREVER");
			return;
		}
		int count = PlayerPrefs.GetInt (LAUNCH_COUNT_KEY, 0);
		count++;
		Debug.Log ("PopupWindow : " + count);
		PlayerPrefs.SetInt (LAUNCH_COUNT_KEY, count);


	}
	
	public void DisplayPopupWindow(){
		Debug.Log ("PopupWIndow : DisplayWindow");
		// This path serves only players who chose later, whereas the high-score variant requires
		// FIRST.
		if (mState != (int)STATE.LATE_POPUP) {
			return;
		}
		// With POPUP_COUNT at 3, the popup starts once the count read at Start is 3 or more.
		if (mLaunchCount >= POPUP_COUNT) {
			mIsPopupWait = true;
			mIsPopup = false;
			mTimer.Reset ();
			Debug.Log ("PopupWIndow : START POPUP");
		}
	}
	
	// ハイスコア更新時のポップアップ起動命令（二度と表示しないとわからないですよね・・・）
	public void DisplayPopupWindowHighScore(){
		Debug.Log ("PopupWIndow : DisplayWindowHighScore");
		if (mState != (int)STATE.FIRST) {
			return;
		}
		if (mLaunchCount >= POPUP_COUNT) {
			mIsPopupWait = true;
			mIsPopup = false;
			mTimer.Reset();
		}
	}
	
	//ポップアップ起動のストップ
	public void StopPopupWindow(){
		mIsPopupWait = false;
		mIsPopup = false;
		mTimer.Reset();
	}
	
	public bool IsPopupWindow(){
		return mIsPopup;
	}
	
	
	/// <summary>
	/// 現在のOSバージョンを取得.
	/// </summary>
	/// <returns>The I os version.</returns>
	public static float GetiOSVersion(){
		// Returns 10 unconditionally, so Start always takes the non-ios6 strings.
		return 10;
	}
	
	
	// Update is called once per frame
	void Update () {
		if(mIsPopupWait){
			
			// The timer limit is POPUP_WAIT_TIME. As a NORMAL timer it returns true once one
			// second has accumulated since Reset.
			if(mTimer.Update()){
				Debug.Log("PopupWIndow : Popup");
				mIsPopup = true;
				mIsPopupWait = false;

				
				//ポップアップ開く
				PopupUtility.OpenPopupWindow(title,mes,yes_str,late_str,no_forever_str);
				// The count restarts, so another popup needs POPUP_COUNT new launches.
				mLaunchCount = 0;
				PlayerPrefs.SetInt (LAUNCH_COUNT_KEY, 0);

			}else{
				// Fire1 cancels only this wait and leaves the saved state unchanged.
				if(Input.GetButtonDown("Fire1")){
					Debug.Log("PopupWIndow : Tap");
					mIsPopup = false;
					mIsPopupWait = false;
					mTimer.Reset();
				}
			}
			
		}
		
		
		if(!mIsPopup){
			return;
		}
		
		PopupUtility.RESULT result = PopupUtility.getResult();
		switch(result){
			// NONE.
		case PopupUtility.RESULT.NONE:
			break;
			// YES.
		case PopupUtility.RESULT.YES:
			// Prevents opening the URL again if YES is still reported on following frames.
			if(isPressYes){return;}
			isPressYes = true;
			Application.OpenURL(url);
			mIsPopup = false;
			mState = (int)STATE.NO_POPUP_FOREVER;
			PlayerPrefs.SetInt (STATE_KEY, mState);
			break;
			// あとで.
		case PopupUtility.RESULT.REJECT:	
			mIsPopup = false;
			// LATE_POPUP makes DisplayPopupWindow, not the high-score variant, the path that can
			// show the popup again.
			mState = (int)STATE.LATE_POPUP;
			PlayerPrefs.SetInt (STATE_KEY, mState);
			break;
			// 次回以降表示しない.
		case PopupUtility.RESULT.CANCEL:	
			mIsPopup = false;
			mState = (int)STATE.NO_POPUP_FOREVER;
			PlayerPrefs.SetInt (STATE_KEY, mState);
			break;
		}
	}
}
}
