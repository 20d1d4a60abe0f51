/*
 * Bridges Android audio events to game mute. It takes audio focus on start and on resume and
 * releases it on pause. Unplugging headphones mutes all sound, while plugging in or a volume press
 * unmutes it.
 */
using UnityEngine;
/// <summary>
/// Sound env interface android.
/// </summary>
public class SoundEnvInterfaceAndroid : MonoBehaviour {

	// Use this for initialization
	void Start () {
		AndroidInterface.SetAudioForcus();
	}

	public void OnApplicationPauseAdd(bool pause) {
		// Calls that arrive on other platforms return here and do nothing.
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}

		if (pause) {
			AndroidInterface.RestoreAudioForcus();
		} else {
			AndroidInterface.SetAudioForcus();
			// After regaining focus and after headphone changes, StartWait runs on the sibling
			// AndroidInterface.
			GetComponent<AndroidInterface>().StartWait();
		}
	}

	public void OnHeadPhonePluggedOut() {
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(true);
		GetComponent<AndroidInterface>().StartWait();
	}

	public void OnHeadPhonePluggedIn() {
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
		GetComponent<AndroidInterface>().StartWait();
	}

	public void OnVolumeButtonPressed() {
		gameObject.GetComponent<SoundEnvInterface>().SoundAllMute(false);
	}

	void OnDestroy() {
		AndroidInterface.DeleteJavaInstatns();
	}
}
