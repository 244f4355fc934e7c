/*
 * Plays a looping roll sound whose pitch follows how fast the hinged body spins, and keeps that
 * body kinematic until play starts. Start caches components and, in the "Game" scene, registers
 * the transform with the Recorder and attaches a RecorderRollerSound. Each Update first reapplies
 * the joint anchor when the grandparent's x scale crosses 90. It then either freezes the body
 * before play, or, once play has started, runs FixJoint a single time and drives the audio.
 * FixJoint waits 0.25 s, restores position and anchor, and only then releases the body to physics.
 */
using System;
using UnityEngine;

[Serializable]
public class RollerSound : MonoBehaviour
{
	
	private Rigidbody myRigidbody;
	
	private bool isBig;
	
	private HingeJoint myJoint;

	private Vector3 myAnchor;

	private Vector3 lPos;
	
	private Transform myTransform;
	
	private bool isInGame;
	
	private RecorderRollerSound soundRecorder;
	
	private AudioSource myAudio;

	private bool isFixed;
	
	public virtual void Start()
	{
		myAudio = audio;
		myTransform = transform;
		// Local position that FixJoint restores before the body is released.
		lPos = Vector3.up * 0.6f;
		myRigidbody = rigidbody;
		myJoint = (HingeJoint) GetComponent(typeof (HingeJoint));
		myAnchor = myJoint.anchor;
		myAudio.volume = GUISettingss.volumeFX;
		isInGame = Application.loadedLevelName.Equals("Game");
		if (isInGame)
		{
			Recorder.Instance.RegisterRecordedObject(myTransform, GetType().ToString(), true, false);
			soundRecorder = (RecorderRollerSound) gameObject.AddComponent(typeof (RecorderRollerSound));
			soundRecorder.InitScript(GUISettingss.volumeFX);
		}
	}
	
	public virtual void Update()
	{
		// Hysteresis on the grandparent's x scale: the anchor is reapplied when the scale rises
		// above 90 while isBig is false, or drops below 90 while isBig is true. A scale of exactly
		// 90 with isBig false changes nothing.
		if (myTransform.parent.parent.localScale.x >= 90 || !isBig)
		{
			if (myTransform.parent.parent.localScale.x > 90 && isBig == false)
			{
				myJoint.anchor = myAnchor;
				isBig = true;
			}
		}
		else
		{
			myJoint.anchor = myAnchor;
			isBig = false;
		}
		if (GUISettingss.isPlayStarted == false)
		{
			if (!myRigidbody.isKinematic)
			{
				myRigidbody.isKinematic = true;
			}
			isFixed = false;
		}
		else
		{
			// isFixed makes FixJoint start only once per play. It is cleared while play is
			// stopped, so the next start runs FixJoint again.
			if (!isFixed)
			{
				isFixed = true;
				StartCoroutine(FixJoint());
			}
			if (myRigidbody.angularVelocity.magnitude < 1)
			{
				myAudio.Stop();
			}
			else
			{
				if (!myAudio.isPlaying)
				{
					myAudio.volume = GUISettingss.volumeFX;
					myAudio.Play();
				}
				// Example: an angular speed of 5 rad/s gives 5 * 0.1 + 0.5 = 1.0. Below 1 rad/s
				// the sound is stopped, so the lowest pitch actually heard is 0.6.
				myAudio.pitch = (myRigidbody.angularVelocity.magnitude * 0.1f) + 0.5f;
			}
		}
	}
	
	public virtual System.Collections.IEnumerator FixJoint()
	{
		yield return new WaitForSeconds(0.25f);
		transform.localPosition = lPos;
		myJoint.anchor = myAnchor;
		// Physics resumes only after position and anchor are reset, so the body starts from lPos.
		myRigidbody.isKinematic = false;
	}
}
