/*
 * Fires a firework's particles and sound once, about timeLimit seconds after Start, and logs the
 * shot to the RecordedFirework on the Fireworks object. During a replay it fires at once in Start
 * and disables itself, so the timer in Update only runs in live play.
 */
using System;

[Serializable]
public class FireworkControl : UnityEngine.MonoBehaviour
{
	public int myIndex;

	public float timeLimit;

	private UnityEngine.AudioSource myAudio;

	private UnityEngine.ParticleEmitter fireworkEmitter;

	private float timer;

	private float offsetTime;

	private RecordedFirework fireworkRecorder;

	public FireworkControl()
	{
		timeLimit = 55f;
	}

	public virtual void Start()
	{
		fireworkRecorder = (RecordedFirework)UnityEngine.GameObject.Find("Fireworks").GetComponent(typeof(RecordedFirework));
		fireworkEmitter = (UnityEngine.ParticleEmitter)this.GetComponent(typeof(UnityEngine.ParticleEmitter));
		myAudio = this.audio;
		if ((bool)myAudio)
		{
			myAudio.pitch = UnityEngine.Random.Range(0.75f, 1.5f);
		}
		if (GUISettingss.isOnReplay)
		{
			fireworkEmitter.emit = true;
			if ((bool)myAudio)
			{
				myAudio.volume = GUISettingss.volumeFX;
				myAudio.Play();
			}
			this.enabled = false;
		}
		else
		{
			offsetTime = UnityEngine.Time.time;
		}
	}

	public virtual void Update()
	{
		if (!GUISettingss.isOnReplay)
		{
			timer = UnityEngine.Time.time - offsetTime;
			// With timeLimit 55 it fires between 55 and 60 seconds after Start. Moving offsetTime
			// 100000 seconds ahead then makes timer negative, and C#'s % keeps the sign, so this
			// test stays false.
			if (timer % 60f > timeLimit)
			{
				fireworkRecorder.RecordData((sbyte)myIndex, this.transform.position);
				fireworkEmitter.emit = true;
				if ((bool)myAudio)
				{
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
				}
				offsetTime = UnityEngine.Time.time + 100000f;
			}
		}
	}

	public virtual void Main()
	{
	}
}
