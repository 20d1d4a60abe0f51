/*
 * Polls iOS music-player state every frame and drives BGM and SE mute through the sibling
 * SoundEnvInterface. Update compares the current headphone, OS volume and other-app music values
 * against the previous frame's *Old fields and reacts only to transitions. Other-app music mutes
 * BGM, unplugging mutes all sound, and plugging in or a volume change after an unplug unmutes. On
 * pause the BGM mute is saved and forced on. After resume, polling pauses for pauseWaitFrame
 * frames, then WaitPauseTime restores BGM if it was unmuted and no other app plays.
 */
using UnityEngine;
/// <summary>
/// Sound env interface I.
/// </summary>
public class SoundEnvInterfaceIOS : MonoBehaviour {
	// 何フレーム遅らせて消音解除するか.
	private int timerFrame;
	/// <summary>
	/// The OS volume must move by more than this between frames to count as a change. For example,
	/// 0.50 to 0.52 counts, but 0.50 to 0.505 does not.
	/// </summary>
	private const float volumeDelta = 0.01f;

	/// <summary>
	/// Latched event flags are set in Update and cleared by the accessors below that read them, so
	/// each event is reported once.
	/// </summary>
	private bool isHeadPhonePluggedOut;
	private bool isHeadPhonePluggedIn;
	private bool isOSVolumeChanged;
	
	/// <summary>
	/// These initializers query the player at construction, so the first Update compares against
	/// real values rather than defaults.
	/// </summary>
	bool isHeadPhoneInOld = MusicPlayerInterface.IsHeadPhonePlugged();
	float osVolumeOld     = MusicPlayerInterface.GetOSVolume();
	bool isMusicPlayingOld = MusicPlayerInterface.IsMusicPlaying();

	void Start()
	{
		if(IsOtherAppMusicOn())
		{
			//ミュートオン.
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
		}
	}
	
	public bool IsOtherAppMusicOn()
	{
		// ミュージックアプリ再生中かどうか.
		return MusicPlayerInterface.IsMusicPlaying();
	}
	
	public bool IsHeadPhoneIn()
	{
		// ヘッドフォンジャック挿入中かどうか.
		return MusicPlayerInterface.IsHeadPhonePlugged();
	}
	
	/// <summary>
	/// Read-and-clear: returns true once after an unplug, then false until the next unplug.
	/// </summary>
	bool IsHeadPhonePluggedOut()
	{
		bool bRet = isHeadPhonePluggedOut;
		if(bRet)
		{
			isHeadPhonePluggedOut = false;
		}
		return bRet;
	}
	
	bool IsHeadPhonePluggedIn()
	{
		bool bRet = isHeadPhonePluggedIn;
		isHeadPhonePluggedIn = false;
		return bRet;
	}
	
	public bool IsOSVolumeChanged()
	{
		bool bRet = isOSVolumeChanged;
		isOSVolumeChanged = false;
		return bRet;
	}
	
	void Awake ()
	{
		// The search also finds this object, so a count of two or more means another instance
		// already survives and this whole GameObject is removed.
		if(FindObjectsOfType<SoundEnvInterfaceIOS>().Length >= 2)
		{
			Destroy(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
		}
	}
	void Update()
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer){
			return;
		}
		// ホームボタンによるポーズから復帰してから規定時間内は処理を回避.
		if(isHomePauseReturn)
		{
			WaitPauseTime();
			return;
		}
		// 現在のヘッドフォンの接続、OSの音量を取得.
		bool isHeadPhoneIn = MusicPlayerInterface.IsHeadPhonePlugged();
		float osVolume     = MusicPlayerInterface.GetOSVolume();
		bool isMusicPlaying = MusicPlayerInterface.IsMusicPlaying();
		
		// When another app starts playing, BGM is muted and SE is explicitly left unmuted.
		if(isMusicPlaying && !isMusicPlayingOld)
		{
			// 他のアプリが再生開始.
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
			gameObject.GetComponent<SoundEnvInterface>().SoundSEMute(false);
			Debug.Log("Mute!!App");
		}
		// When other-app playback stops, BGM is unmuted, unless an unplug is still pending.
		if(!isMusicPlaying && isMusicPlayingOld && !isHeadPhonePluggedOut)
		{
			// 他のアプリが再生終了.
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(false);
			Debug.Log("MuteOff!!App");
		}
		// ヘッドフォンが挿されたか.
		if(isHeadPhoneIn && !isHeadPhoneInOld && !isMusicPlaying)
		{
			// Reached only when headphones appear while no other app plays.
			isHeadPhonePluggedIn = true;
			Debug.Log("HeadPhonePluggedIn!!");
			gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
			// 最後に更新.
			isHeadPhoneInOld = isHeadPhoneIn;
			osVolumeOld = osVolume;
			isMusicPlayingOld = isMusicPlaying;
		}
		// ヘッドフォンが抜かれたか.
		else if(!isHeadPhoneIn && isHeadPhoneInOld)
		{
			isHeadPhonePluggedOut = true;
			Debug.Log("HeadPhonePluggedOut!!");
			gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(true);
			// 最後に更新.
			isHeadPhoneInOld = isHeadPhoneIn;
			osVolumeOld = osVolume;
			isMusicPlayingOld = isMusicPlaying;
		}
		// OS音量が変化したか、ヘッドフォンが抜かれた後だけ対象.
		else if(Mathf.Abs(osVolume - osVolumeOld) > volumeDelta)
		{
			// Checked only when no headphone change happened this frame. Unmuting also needs a
			// pending unplug, which IsHeadPhonePluggedOut consumes.
			isOSVolumeChanged = true;
			Debug.Log("VolumeChanged!!");
			// ヘッドフォンで音が出ているときはこれ以上処理を行わない.
			if(IsHeadPhonePluggedOut() && !isMusicPlaying)
			{
				Debug.Log("Mute Off!!");
				gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
			}
		}
		// 最後に更新.
		isHeadPhoneInOld = isHeadPhoneIn;
		// Storing these every polled frame makes each test above fire on one frame per transition.
		osVolumeOld = osVolume;
		isMusicPlayingOld = isMusicPlaying;
	}

	bool isHomePauseReturn = false;
	bool isHomePauseMute = false;
	/// <summary>
	/// timerFrame counts Update calls after resume, and the wait ends when it exceeds 15, which
	/// happens on the 16th call.
	/// </summary>
	const float pauseWaitFrame = 15;
	
	void WaitPauseTime()
	{
		timerFrame++;
		if(timerFrame > pauseWaitFrame)
		{
			// ポーズから戻ってきた時の遅延処理を解除する.
			isHomePauseReturn = false;
			// タイマーも初期化してOK.
			timerFrame = 0;
			// 元がミュートOFFの場合は、他アプリの音が鳴っていなければミュートOFFに戻す.
			if(!IsOtherAppMusicOn())
			{
				// BGM stays muted if it was muted before the pause or if other-app music is
				// playing.
				if(!isHomePauseMute)
				{
					gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(false);
				}
			}
		}
	}
	
	
	public void OnApplicationPauseAdd(bool pause)
	{
		if(Application.platform != RuntimePlatform.IPhonePlayer){
			return;
		}
			
		// ポーズからの復帰中には何もしない.
		if(isHomePauseReturn)
		{
			// A second pause during the wait is ignored, so the saved mute state is not
			// overwritten by the forced mute.
			return;
		}

		// ポーズ中 = ミュート.
		if(pause)
		{
			// ミュートON状態を保存.
			isHomePauseMute = gameObject.GetComponent<SoundEnvInterface>().GetBGMMute();
			// 強制的にミュートON.
			gameObject.GetComponent<SoundEnvInterface>().SoundBGMMute(true);
		}
		else
		{
			// ポーズから復帰したフラグON.
			isHomePauseReturn = true;
		}
	}
}
