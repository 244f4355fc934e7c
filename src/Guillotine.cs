/*
 * Runs a blade that falls, rests, rises and rests again: state 1 pushes down to local y -3.1,
 * state 2 pushes up to 0, and isWaiting holds it between phases. Update sets the joint range and
 * forces from the track's scale while play is stopped, FixedUpdate advances the cycle, and a
 * collision while not in state 2 sends the blade back up. In the "Game" level rising and hitting
 * sounds are recorded with indices 0 and 1 for replay.
 */
using UnityEngine;
using System;

[Serializable]
public class Guillotine : MonoBehaviour
{
	public float fallForce;
	public float upForce;
	public float waitTime;
	public AudioClip risingSound;
	public AudioClip fallHitSound;
	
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
	private float innerUpForce;
	private float innerFallForce;
	private bool isInGame;
	private RecordedAnimatedObject soundRec;
	private AudioSource myAudio;
	
	public void Start(){
		
		myAudio = audio;
		myTransform = transform;
		myRigidbody = rigidbody;
		
		offsetTime = Time.time;	
		myJoint = GetComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
		state = 2;
		myAnchor = myJoint.anchor;
		origPos = transform.localPosition;
		// The hit sound comes from the terrain's TerrainControl and replaces any clip set in the
		// inspector.
		fallHitSound = (GameObject.Find("Terrains").GetComponent(typeof(TerrainControl)) as TerrainControl).GetObstacleSound();
		
		innerFallForce = fallForce;
		innerUpForce = upForce;
		
		
		isInGame = Application.loadedLevelName.Equals("Game");
		
		if(isInGame){
			Recorder.Instance.RegisterRecordedObject(myTransform, GetType().ToString(), true, false);	
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			soundRec.InitScript(risingSound, fallHitSound, GUISettingss.volumeFX);
		}		
	}
	
	public void Update(){
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
		
		if((!isInGame || !GUISettingss.multiplayer) && GUISettingss.isPlayStarted || GUISettingss.multiplayer && GUISettingss.isPlayStarted && GUISettingss.isPlayStarted2)	return;
	
		if(myTransform.parent.parent.localScale.x < 90 && isBig){
			
			myJoint.anchor = myAnchor;
			SoftJointLimit newLimitLinear = myJoint.linearLimit;
			// Small scale uses limit 80 and the inspector forces; above 90 the limit is 150 and
			// both forces triple, always recomputed from fallForce and upForce so repeated
			// switches do not compound.
			newLimitLinear.limit = 80;
			myJoint.linearLimit = newLimitLinear;
			
			innerFallForce = fallForce;
			innerUpForce = upForce;
			isBig=false;
		}
		else if(myTransform.parent.parent.localScale.x > 90 && !isBig){
			myJoint.anchor = myAnchor;
			SoftJointLimit newLimitLinear = myJoint.linearLimit;
			newLimitLinear.limit = 150;
			myJoint.linearLimit = newLimitLinear;
			
			innerFallForce = fallForce * 3;
			innerUpForce = upForce * 3;
			isBig=true;		
		}
	}
	
	public void FixedUpdate(){
		// Outside play the blade snaps to its start position and is set to rise, so the cycle
		// restarts in state 2.
		if(!(isInGame && GUISettingss.multiplayer) && !GUISettingss.isPlayStarted){
			myTransform.localPosition = origPos;
			state = 2;
			return;
		}
		if(isWaiting){
			timer = Time.time - offsetTime;
			
			if(timer % 60 > innerWaitTime){
				isWaiting = false;
				// The rising sound plays when a rest ends in state 2, that is after a landing and
				// just before the blade goes up.
				if(state == 2){
					myAudio.PlayOneShot(risingSound, GUISettingss.volumeFX);
					if(isInGame && GUISettingss.isCameraReady)
						soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);					
				}
			}		
				
			return;
		}
		
		
		
		if(state == 1){
			myRigidbody.AddForce(-Vector3.up * innerFallForce);
			
			if(myTransform.localPosition.y <= -3.1f){
				myTransform.localPosition = new Vector3(myTransform.localPosition.x, -3.1f, myTransform.localPosition.z);
				
				state = 2;
				myAudio.PlayOneShot(fallHitSound, GUISettingss.volumeFX);
				if(isInGame && GUISettingss.isCameraReady)
					soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 1);
				
				// After a landing the blade rests three times waitTime before rising; at the top
				// it rests waitTime.
				innerWaitTime = waitTime * 3;
				offsetTime = Time.time;
				isWaiting = true;
			}
		}
		else if(state == 2){
			myRigidbody.AddForce(Vector3.up * innerUpForce);
			if(myTransform.localPosition.y >= -0.2f){
				myTransform.localPosition = new Vector3(myTransform.localPosition.x, 0, myTransform.localPosition.z);
				isWaiting = true;
				
				myAudio.Stop();
				
				innerWaitTime = waitTime;
				state = 1;
				offsetTime = Time.time;
			}
		}
	}
	
	public void OnCollisionEnter(Collision collision){
		
		if(GUISettingss.isOnReplay)	return;
		
		// State 1 covers both the rest at the top and the fall, so a hit during either plays the
		// hit sound, rests three times waitTime and then rises.
		if(state != 2){
			state = 2;
			isWaiting = true;
			
			myAudio.PlayOneShot(fallHitSound, GUISettingss.volumeFX);
				if(isInGame && GUISettingss.isCameraReady)
					soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 1);
			
			innerWaitTime = waitTime * 3;
			offsetTime = Time.time;
		}
	}
	
}
