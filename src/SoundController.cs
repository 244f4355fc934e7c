/*
 * Plays an impact sound when the body is hit hard. In the "Game" scene it also logs each impact's
 * time, pitch and volume so that a replay can reproduce them. Start picks the obstacle clip and
 * seeds the log with a zero entry. OnCollisionEnter plays live hits and appends them to the log.
 * During replay, Update turns the log into an array once, and PlayFrameData walks a cursor through
 * it against replay time. A Recorder restart empties the log. Bodies whose parent name contains
 * "Tire" also get an OnCollisionStay that periodically pushes contacts apart.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class SoundController : MonoBehaviour
{

	
	public AudioClip obstacleSound;

	private QuickSoundData[] timesSounded;
	
	private UnityScript.Lang.Array timesSoundedArray;
	
	private QuickSoundData tempSoundData;
	
	private float theVolume;
	
	private int latestFrame;
	
	private bool isIngame;
	
	private float tempPitch;
	
	private AudioSource myAudio;
	
	private bool imTire;

	private float timer;
	
	private float offsetTime;
	
	private int state;

	private Rigidbody myRigidbody;
	
	public virtual void Start()
	{
		myRigidbody = rigidbody;
		// Parents named like tires, rocks, cars, buses, checkpoints, StartGoal or EndGoal keep the
		// obstacleSound assigned in the inspector; all others take the terrain's clip.
		if (!transform.parent.gameObject.name.Contains("Tire") && !transform.parent.gameObject.name.Contains("Rock") && !transform.parent.gameObject.name.Contains("Car") && !transform.parent.gameObject.name.Contains("Bus") && !transform.parent.gameObject.name.Contains("Checkpoint") && transform.parent.gameObject.name != "StartGoal" && transform.parent.gameObject.name != "EndGoal")
		{
			obstacleSound = (GameObject.Find("Terrains").GetComponent(typeof (TerrainControl)) as TerrainControl).GetObstacleSound();
		}
		imTire = transform.parent.gameObject.name.Contains("Tire");
		timesSoundedArray = new UnityScript.Lang.Array();
		// The seed entry at index 0 lets latestFrame start at 0 while PlayFrameData looks at index
		// latestFrame + 1. The first real impact is therefore index 1.
		timesSoundedArray.Add(new QuickSoundData(0, 0, 0));
		timesSounded = null;
		isIngame = Application.loadedLevelName.Equals("Game");
		myAudio = audio;
	}
	
	public virtual void Update()
	{
		if (isIngame && Recorder.Instance.IsRestart)
		{
			timesSoundedArray.Clear();
			timesSoundedArray.Add(new QuickSoundData(0, 0, 0));
			timesSounded = null;
			latestFrame = 0;
		}
		if (GUISettingss.isOnReplay)
		{
			if (timesSounded == null)
			{
				// The array is built on the first replay frame and reused from then on. It is
				// rebuilt only after a restart sets timesSounded back to null.
				timesSounded = (QuickSoundData[]) timesSoundedArray.ToBuiltin(typeof (QuickSoundData));
			}
			if (!Recorder.Instance.IsPause)
			{
				if (Recorder.Instance.IsStopping)
				{
					// Stopping rewinds the cursor so the next playback starts again from the seed
					// entry.
					latestFrame = 0;
				}
				else
				{
					if (Recorder.Instance.IsPlayback)
					{
						PlayFrameData(Time.time - Recorder.Instance.StartTime);
					}
				}
			}
		}
	}
	
	public virtual void OnCollisionEnter(Collision collision)
	{
		if (GUISettingss.isOnReplay)
		{
			return;
		}
		if (collision.contacts.Length > 0)
		{
			ContactPoint contactPoint = collision.contacts[0];
			// The impact speed is the part of the relative velocity along the first contact's
			// normal. Only values above 10 make a sound.
			float impactSpeed = Vector3.Dot(collision.relativeVelocity, contactPoint.normal.normalized);
			if (impactSpeed > 10)
			{
				myAudio.pitch = UnityEngine.Random.Range(0.7f, 1.4f);
				// Example: with volumeFX 1, an impact speed of 35 gives (35 - 10) * 0.02 = 0.5,
				// and a speed of 60 gives 1.0.
				theVolume = GUISettingss.volumeFX * ((impactSpeed - 10) * 0.02f);
				myAudio.PlayOneShot(obstacleSound, theVolume);
				if (isIngame)
				{
					// Pitch and volume are stored as bytes through FloatToByte, which caps at 1. A
					// pitch of 1.3 therefore replays as 1.0, while a volume of 0.5 round-trips as
					// 50 and back to 0.5.
					tempSoundData = new QuickSoundData(Time.time - Recorder.Instance.StartTime, FloatToByte(myAudio.pitch), FloatToByte(theVolume));
					timesSoundedArray.Add(tempSoundData);
				}
			}
		}
	}
	
	public virtual void OnCollisionStay(Collision collision)
	{
		if (!imTire)
		{
			return;
		}
		// Only contacts with objects on layers 11 or 13 count, and only while the tire spins
		// faster than half its maxAngularVelocity.
		if (collision.gameObject.layer == 11 || collision.gameObject.layer == 13)
		{
			if (myRigidbody.angularVelocity.magnitude > myRigidbody.maxAngularVelocity * 0.5f)
			{
				if (state == 0)
				{
					state = 1;
					offsetTime = Time.time;
				}
				timer = Time.time - offsetTime;
				// The timer runs from the first qualifying contact, and state is not cleared when
				// contact ends. Once the timer modulo 60 passes 24, an impulse of 5,000,000 pushes
				// the other rigidbody away. If the other object has no rigidbody, the tire itself
				// is pushed back instead.
				if (timer % 60 > 24)
				{
					Vector3 vector = collision.transform.position - transform.position;
					if (collision.rigidbody != null)
					{
						collision.rigidbody.AddForce(vector.normalized * 5000000, ForceMode.Impulse);
					}
					else
					{
						myRigidbody.AddForce(-vector.normalized * 5000000, ForceMode.Impulse);
					}
					state = 0;
				}
			}
		}
	}
	
	public virtual void PlayFrameData(float timefr)
	{
		if (!Recorder.Instance.WillPlaySound)
		{
			return;
		}
		// At most one entry is advanced per call, so several impacts that fall due in the same
		// frame play on successive frames.
		if (timesSounded.Length > latestFrame + 1 && timefr >= timesSounded[latestFrame + 1].timefr)
		{
			latestFrame++;
			myAudio.pitch = ByteToFloat(timesSounded[latestFrame].sPitch);
			myAudio.PlayOneShot(obstacleSound, ByteToFloat(timesSounded[latestFrame].sVolume));
		}
	}
	
	public virtual byte FloatToByte(float value)
	{
		tempPitch = (!(value <= 1)) ? 1f : value;
		// Example: 0.737 becomes 73, because the byte cast truncates; any value above 1 becomes
		// 100.
		return (byte) (tempPitch * 100f);
	}
	
	public virtual float ByteToFloat(byte value)
	{
		tempPitch = value;
		return tempPitch * 0.01f;
	}
}
