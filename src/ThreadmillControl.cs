using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ThreadmillControl : MonoBehaviour {
    
        private Rigidbody	myRigidbody;			// reference to the Rigidbody
        public  Vector3		axisVect = new Vector3(0.0f, 0.0f, 1.0f);	// torque on this axis
		
		private Transform	myTransform;			// transform of GameObject this script is attached to
		private Transform	bigParent;
		public AudioClip	mySound;
		private Vector3		myAnchor;
		private Vector3     myPos;
		
		private float 		torqueForce = 90000.0f;	// how hard the motor should spin the body
		private float 		rotSpeed = 350f;		// How fast body should rotate (if not a physics object)
		
		private HingeJoint 	myJoint;
		private bool 		isBig;
		private AudioSource efx;
		
		private QuickSoundData[] 	timesSounded;
		private Array 				timesSoundedArray;
		
		private QuickSoundData 		tempSoundData;
		private int 				latestFrame;
		
		private bool 		isInGame;
		private float 		theVolume;
		private float 		tempPitch;
		
	// Use this for initialization
	public virtual void  Start (){
		myRigidbody = rigidbody;
		myTransform = transform;
		
		isInGame = (Application.loadedLevelName==("Game"));
		// The AudioSource has to sit on the grandparent object.
		efx = 			myTransform.parent.parent.gameObject.GetComponent(typeof(AudioSource)) as AudioSource;
		myAnchor = 		Vector3.zero;
		
		if (myRigidbody) {
			myJoint = 	gameObject.GetComponent(typeof(HingeJoint)) as HingeJoint;
			timesSoundedArray = 	new Array();
			// Index 0 is a placeholder, so real sounds start at 1 and playback can always compare
			// against latestFrame+1.
			timesSoundedArray.Add(new QuickSoundData(0.0f,0,0));
			timesSounded = null;
			myPos = 	myTransform.localPosition;
			// Caps the spin that VelocityChange torque would otherwise keep raising every physics
			// step.
			myRigidbody.maxAngularVelocity = 6.1f;
		} else {			
			renderer.material =		(( GameObject.Find("Terrains") as GameObject ).GetComponent(typeof(TerrainControl)) as TerrainControl).GetMaterial();
			if (isInGame) Recorder.Instance.RegisterRecordedObject(transform, this.GetType().ToString(), false, false);			// Recorder integration			
		}
		
		// Its scale decides isBig.
		bigParent = 	myTransform.parent.parent.parent;
	}
	
	// Update is called once per frame
	public virtual void  Update () {
		if (!myRigidbody&&GUISettingss.isPlayStarted) {				// Spinning wheels
			myTransform.Rotate(axisVect * Time.deltaTime * rotSpeed, Space.Self);
		} else if (myRigidbody) 
		if (!GUISettingss.isPlayStarted) {
			// Before play starts the body is kinematic and held at its start position, so torque
			// and collisions cannot move it.
			myRigidbody.isKinematic 	= true;
			if (isInGame) myJoint.anchor =	myAnchor;
			// isBig flips only when the scale crosses 90; a scale of exactly 90 keeps the current
			// state.
			if (!(bigParent.localScale.x >= 90)&&isBig) {
				myJoint.anchor =	myAnchor;
				isBig =				false;
			} else if (!(bigParent.localScale.x <= 90)&&!isBig) {
				myJoint.anchor =	myAnchor;
				isBig =				true;
			}
			myTransform.localPosition = myPos;
		} else {
			if (myRigidbody.isKinematic) myRigidbody.isKinematic = false;
			if ((isInGame)&&(Recorder.Instance.IsRestart)) {
				timesSoundedArray.Clear();
				timesSoundedArray.Add(new QuickSoundData(0.0f,0,0));
				timesSounded = null;
				latestFrame = 0;
			}
			if (GUISettingss.isOnReplay) {
				// Built once per replay from the recorded list; a restart sets it back to null so
				// new sounds are included.
				if (timesSounded==null) 	timesSounded = 		(QuickSoundData[])timesSoundedArray.ToBuiltin(typeof(QuickSoundData));		// Convert once
				if (Recorder.Instance.IsPause) return;
				// Stopping rewinds the playback index so the next replay starts from the first
				// sound.
				if (Recorder.Instance.IsStopping) 		latestFrame = 		0;			// Recorder integration						
				else if (Recorder.Instance.IsPlayback)	PlayFrameData(Time.time-Recorder.Instance.StartTime);
			}
		}
	}
        
    // Physics update happens in the FixedUpdate() function. physics and force updates are done here
    public virtual void FixedUpdate () {
        // if there is a rigidbody then apply physics rotation, otherwise just rotate the wheel
        if (myRigidbody&&!myRigidbody.isKinematic && GUISettingss.isPlayStarted) {
			// Add torque along the _axis
            myRigidbody.AddTorque(axisVect * torqueForce, ForceMode.VelocityChange);
        }   
    }
	public virtual void OnCollisionEnter (Collision other) {
		if (!GUISettingss.isPilotCrashed&&(other.gameObject.name).Contains("Rear")) {
			// The rear wheel gets no drag on a big track and drag 1 on a small one.
			other.rigidbody.angularDrag =	(isBig ? 0.0f : 1.0f);
		}
		if (GUISettingss.isOnReplay) return;				// No sound when on replay
		if (other.contacts.Length>0) {
			ContactPoint 	contactPoint = 	other.contacts[0];
			float 			final_speed = 	Vector3.Dot(other.relativeVelocity, contactPoint.normal.normalized);
			if (!(final_speed<=10.0f)) {
				efx.pitch = 					Random.Range(0.7f, 1.4f);
				// Only hits faster than 10 along the normal make sound; a speed of 60 gives
				// (60-10)*0.02 = 1.0 times volumeFX.
				theVolume =						GUISettingss.volumeFX*((final_speed-10)*0.02f);
				efx.PlayOneShot(mySound, theVolume);
				if (isInGame) {
					tempSoundData =				new QuickSoundData(Time.time-Recorder.Instance.StartTime,FloatToByte(efx.pitch),FloatToByte(theVolume));
					timesSoundedArray.Add(tempSoundData);
				}
			}
		}	
	}
	public virtual void OnCollisionStay (Collision other) {
		if (!GUISettingss.isPilotCrashed&&(other.gameObject.name).Contains("Rear")) {
			other.rigidbody.angularDrag = 	(isBig ? 0 : 1);
		}
	}
	public virtual void OnCollisionExit(Collision other) {
		// Leaving the track always resets the rear wheel's drag to 0.
		if (!GUISettingss.isPilotCrashed&&(other.gameObject.name).Contains("Rear")) other.rigidbody.angularDrag = 	0.0f;
	}
    public virtual void PlayFrameData (float timefr) {			// Needs its own sound function since it has pitch variations
        if (!Recorder.Instance.WillPlaySound) return;
        if (timesSounded.Length>latestFrame+1) {
			// At most one recorded sound plays per frame, once the elapsed replay time reaches the
			// next entry's time.
			if (!(timefr<timesSounded[latestFrame+1].timefr)) {
				latestFrame++;
				efx.pitch = 			ByteToFloat(timesSounded[latestFrame].sPitch);
				efx.PlayOneShot(mySound, ByteToFloat(timesSounded[latestFrame].sVolume));
			}
		}
    }
    public virtual byte FloatToByte (float value) {				// Converting floats to bytes and viceversa to save space
		tempPitch = (value<=2.55f ? value : 2.55f);
        // Stored in hundredths and truncated: 0.857 becomes 85, 1.4 becomes 140; a byte holds up to 2.55.
        return (byte)(tempPitch*100);
    }
    public virtual float ByteToFloat (byte value) {
		tempPitch = value;
        // Reverses FloatToByte, so 85 reads back as 0.85.
        return tempPitch*0.01f;
    }
}
