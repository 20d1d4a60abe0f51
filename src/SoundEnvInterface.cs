/*
 * Wraps BGM and SE system mute in null-checked calls, so callers get false or a no-op when a
 * manager is absent. Pause events are forwarded to the platform component on this same GameObject.
 */
using UnityEngine;
/// <summary>
/// Sound env interface.
/// </summary>
public class SoundEnvInterface : MonoBehaviour {

	public bool GetBGMMute()
	{
		return Sound.BGM != null && Sound.BGM.GetSystemMute();
	}

	public bool GetSEMute()
	{
		return Sound.SE != null && Sound.SE.GetSystemMute();
	}
	
	public void SoundBGMMute(bool mute)
	{
		if(Sound.BGM != null)
		{
			Sound.BGM.SetSystemMute(mute);
		}
	}
	
	public void SoundSEMute(bool mute)
	{
		if(Sound.SE != null)
		{
			Sound.SE.SetSystemMute(mute);
		}
	}
	
	public void SoundAllMute(bool mute)
	{
		SoundBGMMute(mute);
		SoundSEMute(mute);
	}

	public void OnApplicationPauseAdd(bool pause)
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			// Needs SoundEnvInterfaceIOS on this GameObject when running on iPhone, and the
			// Android sibling when running on Android.
			gameObject.GetComponent<SoundEnvInterfaceIOS>().OnApplicationPauseAdd(pause);
		}
		if(Application.platform == RuntimePlatform.Android){
			gameObject.GetComponent<SoundEnvInterfaceAndroid>().OnApplicationPauseAdd(pause);
		}
	}
}
