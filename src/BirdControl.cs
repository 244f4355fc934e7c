/*
 * Flies a bird by moving and turning the parent transform, switching at random between straight
 * runs and turns. It also plays a wing-flap animation and a call sound at intervals. Start picks
 * the first path, the turn vector and the timers. Update advances the current path until its limit
 * is passed and then draws the next one. While the Recorder is paused, ended or stopping,
 * animation and audio stop and nothing moves.
 */
using System;

[Serializable]
public class BirdControl : UnityEngine.MonoBehaviour
{
	public float linearSpeed;

	public float angleSpeed;

	/// <summary>
	/// Only the limit that belongs to currPath is non-zero, so the other counter, which stays at 0,
	/// never passes its limit.
	/// </summary>
	private float angleLimit;

	private float currAngle;

	private float distanceLimit;

	private float currDistance;

	private float currPath;

	private int availablePaths;

	private UnityEngine.Vector3 rotationVect;

	private UnityEngine.Transform myTransform;

	private float flapAnimSpeed;

	private float idleAnimSpeed;

	private int state;

	private float timer;

	private float offsetTime;

	private float timerLimit;

	private float soundTime;

	private float soundOffsetTime;

	public BirdControl()
	{
		availablePaths = 2;
		flapAnimSpeed = 2f;
		idleAnimSpeed = 1f;
	}

	public virtual void Start()
	{
		this.animation.wrapMode = UnityEngine.WrapMode.Loop;
		this.animation.Stop();
		// Random.Range(0, 2) with int bounds gives 0 (a straight run) or 1 (a turn).
		currPath = UnityEngine.Random.Range(0, availablePaths);
		// The turn is mostly yaw, left or right at random, with up to 0.1 of pitch and roll mixed
		// in.
		rotationVect = new UnityEngine.Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), (UnityEngine.Random.Range(0, 2) != 0) ? 1f : (-1f), UnityEngine.Random.Range(-0.1f, 0.1f));
		if (currPath == 1f)
		{
			angleLimit = UnityEngine.Random.Range(20, 360);
		}
		else
		{
			distanceLimit = UnityEngine.Random.Range(300f, 600f);
		}
		// The parent is moved, so this object keeps its local pose under it.
		myTransform = this.transform.parent;
		this.animation.CrossFade("Planeo");
		timerLimit = UnityEngine.Random.Range(60f, 180f);
		soundTime = UnityEngine.Random.Range(120f, 240f);
		offsetTime = UnityEngine.Time.time;
		soundOffsetTime = UnityEngine.Time.time;
	}

	public virtual void Update()
	{
		if (Recorder.Instance.IsPause || Recorder.Instance.IsPlaybackEnded || Recorder.Instance.isStopping)
		{
			if (this.animation.isPlaying)
			{
				this.animation.Stop();
			}
			if ((bool)this.audio && this.audio.isPlaying)
			{
				this.audio.Stop();
			}
			return;
		}
		if (!this.animation.isPlaying)
		{
			this.animation.Play();
		}
		// Once a path passes its limit, both counters reset and a new path is drawn. For example,
		// a turn with angleLimit 90 at angleSpeed 30 lasts about 3 seconds.
		if (currAngle > angleLimit || currDistance > distanceLimit)
		{
			currAngle = 0f;
			currDistance = 0f;
			currPath = UnityEngine.Random.Range(0, availablePaths);
			angleLimit = ((currPath != 1f) ? 0 : UnityEngine.Random.Range(20, 360));
			distanceLimit = ((currPath != 0f) ? 0 : UnityEngine.Random.Range(300f, 600f));
			rotationVect = new UnityEngine.Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), (UnityEngine.Random.Range(0, 2) != 0) ? 1f : (-1f), UnityEngine.Random.Range(-0.1f, 0.1f));
		}
		else
		{
			if (currPath == 1f)
			{
				currAngle += angleSpeed * UnityEngine.Time.deltaTime;
				// Eulers run from 0 to 360, so 340 means -20: the tilt turns back past 20 either way.
				if (myTransform.rotation.eulerAngles.x > 20f && myTransform.rotation.eulerAngles.x < 340f)
				{
					rotationVect.x = 0f - rotationVect.x;
				}
				if (myTransform.rotation.eulerAngles.z > 20f && myTransform.rotation.eulerAngles.z < 340f)
				{
					rotationVect.z = 0f - rotationVect.z;
				}
				myTransform.Rotate(rotationVect * angleSpeed * UnityEngine.Time.deltaTime);
			}
			else
			{
				currDistance += linearSpeed * UnityEngine.Time.deltaTime;
			}
			myTransform.position = myTransform.position + myTransform.forward * UnityEngine.Time.deltaTime * linearSpeed;
		}
		// Below three quarters of birdLimitY the bird also climbs at linearSpeed per second, on
		// top of its forward motion.
		if (myTransform.position.y < GUISettingss.birdLimitY * 0.75f)
		{
			float y = myTransform.position.y + UnityEngine.Time.deltaTime * linearSpeed;
			UnityEngine.Vector3 vector = myTransform.position;
			vector.y = y;
			myTransform.position = vector;
		}
		// The timers use Time.time, which keeps running during a pause, so a flap or call that
		// came due while paused starts on resume.
		timer = UnityEngine.Time.time - offsetTime;
		if (timer > timerLimit)
		{
			// State 0 glides until timerLimit passes, then starts Aleteo at double speed. State 1
			// waits for 90% of the clip, then plays it backwards. State 2 waits until the clip is
			// back under 10%, returns to Planeo and draws a new wait.
			switch (state)
			{
			case 0:
				state = 1;
				this.animation["Aleteo"].speed = 2f;
				this.animation.CrossFade("Aleteo");
				break;
			case 1:
				if (this.animation["Aleteo"].time >= this.animation["Aleteo"].length * 0.9f)
				{
					state = 2;
					this.animation["Aleteo"].speed = -2f;
					this.animation.CrossFade("Aleteo");
				}
				break;
			default:
				if (this.animation["Aleteo"].time <= this.animation["Aleteo"].length * 0.1f)
				{
					state = 0;
					this.animation.CrossFade("Planeo");
					timerLimit = UnityEngine.Random.Range(60f, 180f);
					offsetTime = UnityEngine.Time.time;
				}
				break;
			}
		}
		timer = UnityEngine.Time.time - soundOffsetTime;
		// Each call gets a slight random pitch and the current effects volume, then the next call
		// is 120 to 240 seconds away.
		if (timer > soundTime && (bool)this.audio)
		{
			this.audio.pitch = UnityEngine.Random.Range(0.9f, 1.1f);
			this.audio.volume = GUISettingss.volumeFX;
			this.audio.Play();
			soundTime = UnityEngine.Random.Range(120f, 240f);
			soundOffsetTime = UnityEngine.Time.time;
		}
	}

	public virtual void Main()
	{
	}
}
