/*
 * Switches this object's particle emitter on and off in phases that each last 12 to 24 seconds,
 * starting with an off phase. emitting and timeChange record the current phase and when it began.
 */
using System;

[Serializable]
public class IntermitentEmiter : UnityEngine.MonoBehaviour
{
	private float timeOn;

	private float timeOff;

	private bool emitting;

	private float timeChange;

	public virtual void Start()
	{
		emitting = false;
		timeChange = UnityEngine.Time.time;
		timeOn = UnityEngine.Random.Range(12f, 24f);
		timeOff = UnityEngine.Random.Range(12f, 24f);
	}

	public virtual void Update()
	{
		if (emitting)
		{
			if (UnityEngine.Time.time - timeChange > timeOn)
			{
				this.particleEmitter.emit = false;
				emitting = false;
				timeChange = UnityEngine.Time.time;
				timeOff = UnityEngine.Random.Range(12f, 24f);
			}
			// The emitter component is disabled during a Recorder pause, end or stop only while in
			// an on phase, and the phase timer keeps running meanwhile.
			if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
			{
				this.particleEmitter.enabled = false;
			}
			else
			{
				this.particleEmitter.enabled = true;
			}
			return;
		}
		if (UnityEngine.Time.time - timeChange <= timeOff)
		{
			return;
		}
		this.particleEmitter.emit = true;
		emitting = true;
		timeChange = UnityEngine.Time.time;
		timeOn = UnityEngine.Random.Range(12f, 24f);
	}

	public virtual void Main()
	{
	}
}
