using UnityEngine;

/// <summary>
/// The sound of a crashed bike: the crash itself and the engine fading out.
/// </summary>
[System.Serializable]
public class MotoSound : MonoBehaviour
{
	public virtual void PlayCrash()
	{
	}

	public virtual void PlayFade()
	{
	}
}
