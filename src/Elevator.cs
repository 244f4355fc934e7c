/*
 * Drives a platform that rises to local height 6, waits, sinks to 0 and waits again, using
 * velocity-change forces on its rigidbody. Update adapts the joint range to the track's scale only
 * while play is stopped; FixedUpdate runs the cycle, state 2 moving up and state 1 moving down,
 * and lowers the motor sound's pitch near each end.
 */
using UnityEngine;
using System;

[Serializable]
public class Elevator : MonoBehaviour
{
	public float force;
	public float waitTime;
	
	private int state;
	private bool isWaiting;
	private float timer;
	private float offsetTime;
	private float bounceSpeed;
	private float innerWaitTime;
	private ConfigurableJoint myJoint;
	private Vector3 myAnchor;
	private bool isBig;
	private Vector3 origPos;
	private Rigidbody myRigidbody;
	private Transform myTransform;
	private Vector3 dirVect;
	private bool isInGame;
	private RecordedAnimatedObject soundRec;
	private AudioSource myAudio;
	
	public void Start(){
		
		myAudio = audio;
		myAudio.volume = GUISettingss.volumeFX;
		myTransform = transform;
		myRigidbody = rigidbody;
		offsetTime = Time.time;	
		myJoint = GetComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
		state = 2;
		
		myAudio.pitch = 1;
		dirVect = Vector3.up;
		myAnchor = myJoint.anchor;
		origPos = transform.localPosition;
		
		isInGame = Application.loadedLevelName.Equals("Game");
	}
	
	public void Update(){
		
	myAudio.volume = GUISettingss.volumeFX;
	
	myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
		
		if((!isInGame || !GUISettingss.multiplayer) && GUISettingss.isPlayStarted || GUISettingss.multiplayer && GUISettingss.isPlayStarted && GUISettingss.isPlayStarted2)	return;
	
		// The grandparent's x scale picks the range: limit 150 below 90, 300 above it; isBig makes
		// each switch happen once, and exactly 90 changes nothing.
		if(myTransform.parent.parent.localScale.x < 90 && isBig){
			myJoint.anchor = myAnchor;
			SoftJointLimit newLimitLinear = myJoint.linearLimit;
			newLimitLinear.limit = 150;
			myJoint.linearLimit = newLimitLinear;
			isBig=false;
		}
		else if(myTransform.parent.parent.localScale.x > 90 && !isBig){
			myJoint.anchor = myAnchor;
			SoftJointLimit newLimitLinear = myJoint.linearLimit;
			newLimitLinear.limit = 300;
			myJoint.linearLimit = newLimitLinear;	
			isBig=true;		
		}
	}
	
	public void FixedUpdate(){
		if(isInGame && GUISettingss.multiplayer ||  GUISettingss.isPlayStarted){
				// While waiting, dirVect still points the way the platform last moved, so the 100×
				// push pins it at the end it reached.
				myRigidbody.AddForce(dirVect * force * (isWaiting? 100: 1), ForceMode.VelocityChange);
		}else{
			myTransform.localPosition = origPos;
			state = 2;
			return;
		}
		if(isWaiting){
			timer = Time.time - offsetTime;
			
			if(timer > innerWaitTime){
				isWaiting = false;
				myAudio.Play();
			}		
				
			return;
		}

			
		
		// Lerp(1, 0.2, t) clamps t to 0..1, so y 0.5 or y 5.5 both give pitch 0.6; between 1 and 5
		// the pitch stays as last set.
		if(state == 1){
			dirVect = -Vector3.up;
			if(myTransform.localPosition.y <= 1)
				myAudio.pitch = Mathf.Lerp(1, 0.2f, 1 - myTransform.localPosition.y);
			else if(myTransform.localPosition.y >= 5)
				myAudio.pitch = Mathf.Lerp(1, 0.2f, myTransform.localPosition.y - 5f);	
			
			if(myTransform.localPosition.y <= 0.1f){
				myTransform.localPosition = new Vector3(myTransform.localPosition.x, 0, myTransform.localPosition.z);
				if(myAudio.isPlaying)	myAudio.Stop();
				state = 2;
				innerWaitTime = waitTime;
				offsetTime = Time.time;
				isWaiting = true;
			}
		}
		else if(state == 2){
			dirVect = Vector3.up;
			if(myTransform.localPosition.y <= 1)
				myAudio.pitch = Mathf.Lerp(1, 0.2f, 1 - myTransform.localPosition.y);
			else if(myTransform.localPosition.y >= 5)
				myAudio.pitch = Mathf.Lerp(1, 0.2f, myTransform.localPosition.y - 5f);	
			// The top snaps to 6 and waits twice waitTime before descending, while the bottom
			// waits waitTime once.
			if(myTransform.localPosition.y >= 5.9f){
				myTransform.localPosition = new Vector3(myTransform.localPosition.x, 6, myTransform.localPosition.z);
				if(myAudio.isPlaying)	myAudio.Stop();
				isWaiting = true;
				myAudio.Stop();
				innerWaitTime = waitTime * 2;
				state = 1;
				offsetTime = Time.time;
			}
		}
	}
}
