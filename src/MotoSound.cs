using UnityEngine;

/// <summary>
/// The sound of a crashed bike: the crash itself and the engine fading out, on its AudioSource.
/// </summary>
[System.Serializable]
public class MotoSound : MonoBehaviour
{
	public AudioClip crashSound;
	public AudioClip fadeSound;

	public virtual void PlayCrash()
	{
		audio.PlayOneShot(crashSound, GUISettingss.volumeFX);
	}

	public virtual void PlayFade()
	{
		audio.PlayOneShot(fadeSound, GUISettingss.volumeFX);
	}
}
