/*
 * Pauses this object's particle system and looping audio while the Recorder is paused, ended or
 * stopping, and plays them again otherwise. Either component may be missing, in which case it is
 * skipped.
 */
using System;

[Serializable]
public class PauseScript : UnityEngine.MonoBehaviour
{
	private UnityEngine.ParticleSystem cloud;

	private UnityEngine.AudioSource tloop;

	public virtual void Start()
	{
		cloud = (UnityEngine.ParticleSystem)this.gameObject.GetComponent(typeof(UnityEngine.ParticleSystem));
		tloop = (UnityEngine.AudioSource)this.gameObject.GetComponent(typeof(UnityEngine.AudioSource));
	}

	public virtual void Update()
	{
		if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
		{
			if ((bool)cloud)
			{
				cloud.Pause();
			}
			if ((bool)tloop && tloop.isPlaying)
			{
				tloop.Pause();
			}
		}
		else
		{
			if ((bool)cloud)
			{
				cloud.Play();
			}
			if ((bool)tloop && !tloop.isPlaying)
			{
				tloop.Play();
			}
		}
	}

	public virtual void Main()
	{
	}
}
