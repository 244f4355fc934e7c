/*
 * Drives a platform held down by a constant force that, once something touches it from above, is
 * pushed up after delayTime until delayTime + waitTime. OnCollisionEnter starts the cycle,
 * FixedUpdate applies the forces and plays the rise and fall sounds, and Update rescales the force
 * and joint range while play is stopped. In the "Game" level both sounds are recorded with indices
 * 0 and 1 for replay.
 */
using UnityEngine;
using System;

[Serializable]
public class Lift : MonoBehaviour
{
	public float pushForce;
	public float delayTime;
	public float waitTime;
	public AudioClip upListSound;
	public AudioClip downLiftSound;
	
	private bool isWaiting;
	private float timer;
	private float offsetTime;
	private float innerTime;
	private ConfigurableJoint myJoint;
	private Rigidbody myRigidbody;	
	private bool isBig;
	private bool isSounding;
	private bool isInGame;
	private Transform myTransform;
	private RecordedAnimatedObject soundRec;
	private AudioSource myAudio;
	
	public void Start(){
		
		myAudio = audio;
		myTransform = transform;
		myRigidbody = rigidbody;
		myJoint = GetComponent(typeof(ConfigurableJoint)) as ConfigurableJoint;
		
		isInGame = Application.loadedLevelName.Equals("Game");
		
		if(isInGame){
			Recorder.Instance.RegisterRecordedObject(myTransform, GetType().ToString(), true, false);	
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			soundRec.InitScript(upListSound, downLiftSound, GUISettingss.volumeFX);
		}		

	}
	
	public void Update(){
	
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
		
		if(GUISettingss.isPlayStarted)	return;
		
		if(myTransform.parent.parent.localScale.x < 90 && isBig){
			myJoint.anchor = new Vector3(0, 1.025001f, 0);
			// pushForce is halved or doubled as the scale crosses 90, so the inspector value is
			// the small-scale force; the joint limit switches between 10 and 11.45.
			pushForce *= 0.5f;
			SoftJointLimit newLimitLinear = myJoint.linearLimit;
			newLimitLinear.limit = 10;
			myJoint.linearLimit = newLimitLinear;
			
			isBig=false;
		}
		else if(myTransform.parent.parent.localScale.x > 90 && !isBig){
			myJoint.anchor = new Vector3(0, 1.025001f, 0);
			SoftJointLimit newLimitLinear = myJoint.linearLimit;
			newLimitLinear.limit = 11.45f;
			myJoint.linearLimit = newLimitLinear;
			pushForce *= 2;
			isBig = true;			
		}
	}
	
	public void FixedUpdate(){
	
	if(!GUISettingss.isPlayStarted)
				return;
		
		if(isWaiting){
			timer = Time.time - offsetTime;
			
			// timer%60 wraps after 60 seconds, so delayTime + waitTime must stay below 60 for the
			// cycle to end.
			if(timer%60 > delayTime){
				myRigidbody.AddForce(Vector3.up * pushForce);
				if(!isSounding){
					myAudio.PlayOneShot(upListSound, GUISettingss.volumeFX);
					if(isInGame && GUISettingss.isCameraReady)
						soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);
					isSounding = true;
				}
			}	
			
			// The fall sound plays once, because isWaiting is cleared in the same step.
			if(timer%60 >delayTime + waitTime ){
				isWaiting = false;
				myAudio.PlayOneShot(downLiftSound, GUISettingss.volumeFX);
				if(isInGame && GUISettingss.isCameraReady)
					soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 1);
				
			}		
			
			return;
		}
		// Outside a cycle this constant downward force pulls the platform back down.
		myRigidbody.AddForce(Vector3.up * -pushForce);

	}
	
	public void OnCollisionEnter(Collision collision){
		
		if(GUISettingss.isOnReplay)	return;
		
		if(((!isWaiting)) && collision.gameObject.layer != 8 && collision.gameObject.layer != 10 && collision.gameObject.layer != 12 &&
			myTransform.InverseTransformPoint(collision.gameObject.transform.position).y > myTransform.localPosition.y) {
			isWaiting = true;
			isSounding = false;
			offsetTime = Time.time;
		}
	}
}
