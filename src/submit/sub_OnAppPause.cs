/*
 * Forwards Unity's OnApplicationPause to the SoundEnvInterface found at Awake, doing nothing when
 * none exists.
 */
using UnityEngine;

namespace submit{
	public class sub_OnAppPause : MonoBehaviour {
		private	SoundEnvInterface	mSoundEnvInterface;
		
		void Awake()
		{
			mSoundEnvInterface = FindObjectOfType<SoundEnvInterface>();
		}
		
		void OnApplicationPause(bool pauseStatus)
		{
			if ( mSoundEnvInterface ) {
				mSoundEnvInterface.OnApplicationPauseAdd(pauseStatus);
			}
		}
	}
}
