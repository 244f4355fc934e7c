/*
 * Flips a hinged paddle after a collision that passes the height and layer test in
 * OnCollisionEnter: from delayTime to delayTime + waitTime after that hit, FixedUpdate applies
 * torque each physics step. In the "Game" level it registers with the Recorder and adds a
 * RecordedAnimatedObject so the flip sound can be replayed.
 */
using UnityEngine;
using System;

[Serializable]
public class Flipper : MonoBehaviour
{
	public float pushTorque;
	public float delayTime;
	public float waitTime;
	
	private bool isWaiting;
	private float timer;
	private float offsetTime;
	private float innerTime;
	private HingeJoint myJoint;
	private bool isBig;
	private Rigidbody myRigidbody;	
	private bool isLifting;
	private Vector3 myAnchor;
	private Vector3 myPos;
	private bool isInGame;
	private Transform myTransform;
	private RecordedAnimatedObject soundRec;
	private AudioClip myClip;
	
	private AudioSource myAudio;
	
	
	public void Start(){
		myAudio = audio;
		myTransform = transform;
		myRigidbody = rigidbody;		
		myPos = transform.localPosition;
		myJoint = GetComponent(typeof(HingeJoint)) as HingeJoint;
		myAnchor = myJoint.anchor;
		myClip = myAudio.clip;
		myAudio.volume = GUISettingss.volumeFX;
		isInGame = Application.loadedLevelName.Equals("Game");
		
		if(isInGame){
			Recorder.Instance.RegisterRecordedObject(myTransform, GetType().ToString(), true, false);	
			soundRec = gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject;
			soundRec.InitScript(myClip, null, GUISettingss.volumeFX);
		}
	}
	
	public void Update(){
	
		myRigidbody.isKinematic = !GUISettingss.isPlayStarted;
		
		if(GUISettingss.isPlayStarted)	return;
		
		if(transform.parent.parent.localScale.x < 90 && isBig){
			transform.localPosition = myPos;
			myJoint.anchor = myAnchor;
			// pushTorque is halved or doubled as the scale crosses 90, so the inspector value is
			// the small-scale torque; a first Update at a scale above 90 doubles it.
			pushTorque *= 0.5f;
			isBig=false;
		}
		else if(transform.parent.parent.localScale.x > 90 && !isBig){
			transform.localPosition = myPos;
			myJoint.anchor = myAnchor;
			pushTorque *= 2;
			isBig = true;			
		}
	}
	
	public void FixedUpdate(){
	
		if(!GUISettingss.isPlayStarted)
			return;
		
		if(isWaiting){
			timer = Time.time - offsetTime;
			// The modulo wraps at 60 seconds, so a cycle ends only if delayTime + waitTime stays
			// under 60; e.g. 61 s elapsed reads as 1.
			if(timer%60 > delayTime){
				myRigidbody.AddTorque(Vector3.forward * -pushTorque);
				// isLifting limits the sound and its recording to once per cycle.
				if(!isLifting){
					myAudio.PlayOneShot(myClip, GUISettingss.volumeFX);
					if(isInGame && GUISettingss.isCameraReady)
						soundRec.RecordSoundData(Time.time - Recorder.Instance.StartTime, 0);					
					isLifting = true;
				}
			}	
			
			if(timer%60 >delayTime + waitTime ){
				isWaiting = false;
			}		
			
			return;
		}
	}
	
	public void OnCollisionEnter(Collision collision){
		
		if(GUISettingss.isOnReplay)	return;
		
		// Starts a cycle only when idle, for objects outside layers 8, 10 and 12 whose position in
		// this transform's local space has y below this object's localPosition.y.
		if(((!isWaiting)) && collision.gameObject.layer != 8 && collision.gameObject.layer != 10 && collision.gameObject.layer != 12 &&
			transform.InverseTransformPoint(collision.gameObject.transform.position).y < transform.localPosition.y) {
			isWaiting = true;
			isLifting = false;
			offsetTime = Time.time;
		}
	}
}
