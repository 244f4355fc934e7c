/*
 * Pops a bike's front or rear tyre when the wheel enters this trigger. It plays a pop sound and,
 * in the "Game" scene, records when the sound happened so replay can repeat it. Start registers
 * the transform with the Recorder and attaches a RecordedAnimatedObject that carries the pop clip.
 * OnTriggerEnter works out which player's bike owns the wheel. Then, for each not-yet-popped wheel
 * of an uncrashed pilot, it sets the static Moto2 flag, changes the collider radius, raises
 * angular drag and logs the sound.
 */
using System;
using UnityEngine;

[Serializable]
public class SpikesControl : MonoBehaviour
{
	
	public AudioClip popSound;
	
	private AudioSource myAudio;
	
	private bool isInGame;
	
	private RecordedAnimatedObject soundRec;

	public virtual void Start()
	{
		myAudio = audio;
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame)
		{
			Recorder.Instance.RegisterRecordedObject(transform, GetType().ToString(), false, false);
			soundRec = (RecordedAnimatedObject) gameObject.AddComponent(typeof (RecordedAnimatedObject));
			soundRec.InitScript(popSound, popSound, GUISettingss.volumeFX);
		}
	}
	
	public virtual void OnTriggerEnter(Collider other)
	{
		// Only colliders whose GameObject name contains "Wheel" are handled; everything else is
		// ignored.
		if (!other.gameObject.name.Contains("Wheel"))
		{
			return;
		}
		Transform bike = other.gameObject.transform;
		// Walks up the hierarchy to the "Moto" root. A name containing "2" marks player two;
		// otherwise the bike is player one. If no such root is found, player stays 0 and nothing
		// happens.
		while (bike != null && !bike.name.Contains("Moto"))
		{
			bike = bike.parent;
		}
		int player = 0;
		if (bike != null)
		{
			player = ((bike.name.Contains("2")) ? 2 : 1);
		}
		// The reference is cleared once player has been decided; only the number is used below.
		bike = null;
		if (player == 1 && GUISettingss.isPilotCrashed == false)
		{
			if (GUISettingss.isPilotCrashed == false && !Moto2.frontPopped && other.gameObject.name.Contains("Front"))
			{
				// The static flag is set first, so later trigger entries by the same wheel do
				// nothing until the flag is reset elsewhere. The front collider is cast to
				// SphereCollider and the rear to CapsuleCollider, so another collider type throws
				// InvalidCastException.
				Moto2.frontPopped = true;
				((SphereCollider) other).radius = 0.8f;
				myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
				other.rigidbody.angularDrag = 500;
				if (isInGame)
				{
					soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
				}
			}
			// Front and rear are tested independently. Each wheel pops once, with its own radius
			// and drag: 0.8 and 500 for the front, 0.72 and 10 for the rear.
			if (!GUISettingss.isPilotCrashed && !Moto2.rearPopped && other.gameObject.name.Contains("Rear"))
			{
				Moto2.rearPopped = true;
				((CapsuleCollider) other).radius = 0.72f;
				myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
				other.rigidbody.angularDrag = 10;
				if (isInGame)
				{
					soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
				}
			}
		}
		else
		{
			// Player two follows the same steps using the "2" flags and isPilot2Crashed.
			if (player == 2 && GUISettingss.isPilot2Crashed == false)
			{
				if (GUISettingss.isPilot2Crashed == false && !Moto2.frontPopped2 && other.gameObject.name.Contains("Front"))
				{
					Moto2.frontPopped2 = true;
					((SphereCollider) other).radius = 0.8f;
					myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
					other.rigidbody.angularDrag = 500;
					if (isInGame)
					{
						soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
					}
				}
				if (!GUISettingss.isPilot2Crashed && !Moto2.rearPopped2 && other.gameObject.name.Contains("Rear"))
				{
					Moto2.rearPopped2 = true;
					((CapsuleCollider) other).radius = 0.72f;
					myAudio.PlayOneShot(popSound, GUISettingss.volumeFX);
					other.rigidbody.angularDrag = 10;
					if (isInGame)
					{
						soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
					}
				}
			}
		}
	}
}
