/*
 * Turns a track bar into a one-shot explosive: it blows up only while the front and rear wheels
 * touch it at the same moment, and other hard hits play a pitched impact sound. Update restores
 * the intact bar whenever play has not started or a replay is showing. In the "Game" level each
 * impact sound is stored as time, pitch and volume, and during replay PlayFrameData plays the
 * stored sounds back in time order.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class BarDetonator : MonoBehaviour
{
	public AudioClip sndExplosion;
	public AudioClip obstacleSound;
	public Renderer[] otherRenderers;
	
	
	private bool hasDetonated;
	private Collider[] nearColliders;
	private Collider iterCollider;
	private int colLayer;
	private DetonatorForce detForce;
	private AudioSource myAudio;
	private bool touchedFrontWheel;
	private bool touchedRearWheel;
	private Rigidbody myRigidbody;
	private QuickSoundData[] timesSounded;
	private UnityScript.Lang.Array timesSoundedArray;
	private QuickSoundData tempSoundData;
	private bool isIngame;
	private float impactvel;
	private float theVolume;
	private int latestFrame;
	
	private int i;
	private int j;
	
	private Transform myTransform;
	private bool wereEnabled;
	private TrackElementControl parentControl;
	
	public void Start(){
		myRigidbody = rigidbody;
		
		myTransform = transform.Find("Collider");
		parentControl = (transform.parent.gameObject.GetComponent(typeof(TrackElementControl)) as TrackElementControl);
		detForce = GetComponent(typeof(DetonatorForce)) as DetonatorForce;
		myAudio = audio;
		
		isIngame = Application.loadedLevelName.Equals("Game");
		
		timesSoundedArray = new UnityScript.Lang.Array();
		// Placeholder at time zero: PlayFrameData always reads latestFrame+1, so real sounds start
		// at index 1 and index 0 is never played.
		timesSoundedArray.Add(new QuickSoundData(0, 0, 0));
		timesSounded = null;
		
		wereEnabled = false;
		
		// wereEnabled is true if any extra renderer starts enabled; Update later writes this value
		// back to all of them.
		for(j=0; j<otherRenderers.Length; j++)
			if(otherRenderers[j].enabled){
				wereEnabled = true;
				break;
			}
		
	}

	public void Update(){
		
		if(!GUISettingss.multiplayer)
		if(!GUISettingss.isPlayStarted || GUISettingss.isOnReplay){
			// Stopping the coroutine before clearing hasDetonated keeps a pending SetLayer(8) from
			// landing after the reset.
			StopCoroutine("DetonateMe");
			hasDetonated = false;
			SetLayer(11);
			gameObject.renderer.enabled = true;
			
			
			// Outside the game level a static element shows the extra renderers when its rigidbody
			// is kinematic and hides them otherwise; a dynamic element hides them.
			if(!isIngame && !parentControl.isDynamic){
				if(myRigidbody.isKinematic && !wereEnabled)
					wereEnabled = true;
				else if(!myRigidbody.isKinematic && wereEnabled)
					wereEnabled = false;
			} else if (parentControl.isDynamic && wereEnabled)
					wereEnabled = false;
			
			for(j=0; j<otherRenderers.Length; j++)
				if(otherRenderers[j] != null)
					otherRenderers[j].enabled = wereEnabled;
		}
		
		// A restart discards recorded sounds and reseeds the placeholder, so a new recording again
		// starts at index 1.
		if(isIngame && Recorder.Instance.IsRestart){
			timesSoundedArray.Clear();
			timesSoundedArray.Add(new QuickSoundData(0, 0, 0));
			timesSounded = null;
			latestFrame = 0;
		}
		
		if (GUISettingss.isOnReplay) {
			
			if(timesSounded == null)
				timesSounded = (QuickSoundData[]) timesSoundedArray.ToBuiltin(typeof(QuickSoundData));
				
			if(Recorder.Instance.IsPause)
				return;
			
			// Stopping rewinds to the placeholder so the next playback starts from the first
			// sound.
			if(Recorder.Instance.IsStopping)
				latestFrame = 0;
			
			else
			if(Recorder.Instance.IsPlayback)
				PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}
	
	public void OnCollisionEnter(Collision collision){
		
		if(GUISettingss.isOnReplay)	return;
		
		// Wheels are recognised by object name; OnCollisionExit clears the same flags, so
		// detonation needs both wheels in contact at once.
		if(!touchedFrontWheel && collision.gameObject.name == "FrontWheel")
			touchedFrontWheel = true;
		
		else if(!touchedRearWheel && collision.gameObject.name == "RearWheel")
			touchedRearWheel = true;
		
		if(!hasDetonated && touchedFrontWheel && touchedRearWheel && !GUISettingss.isOnReplay){
			nearColliders = Physics.OverlapSphere(transform.position, 200);
				
			foreach(Collider iterCollider in nearColliders)
				if(iterCollider.name == "CADERA"){
					if(!(iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed)
						(iterCollider.transform.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl).isCrashed = true;
					break;
				}
			
			hasDetonated = true;
			StartCoroutine("DetonateMe");
		}
		else if(collision.contacts.Length > 0){
			// Closing speed along the first contact normal; e.g. impactvel 35 with volumeFX 1
			// gives volume (35-10)*0.02 = 0.5, while 10 or less plays nothing.
			impactvel = Vector3.Dot(collision.relativeVelocity, collision.contacts[0].normal.normalized);
			
			if(impactvel > 10){
				myAudio.pitch = UnityEngine.Random.Range(0.7f, 1.4f);
				theVolume = GUISettingss.volumeFX*((impactvel-10)*0.02f);
				
				myAudio.PlayOneShot(obstacleSound, theVolume);
				
				if(isIngame){
					tempSoundData = new QuickSoundData(Time.time - Recorder.Instance.StartTime,
					                                   FloatToByte(myAudio.pitch), FloatToByte(theVolume));
					timesSoundedArray.Add(tempSoundData);
				}
			}
		}
	}
	
	public void OnCollisionExit(Collision collision){
		
		if(touchedFrontWheel && collision.gameObject.name == "FrontWheel")
			touchedFrontWheel = false;
		
		else if(touchedRearWheel && collision.gameObject.name == "RearWheel")
			touchedRearWheel = false;

		
	}
	
	public virtual IEnumerator DetonateMe()
	{
		(GetComponent(typeof(Detonator)) as Detonator).Explode();
		myAudio.PlayOneShot(sndExplosion, GUISettingss.volumeFX);
		gameObject.renderer.enabled = false;
		
		for(j=0; j<otherRenderers.Length; j++)
			if(otherRenderers[j] != null)
				otherRenderers[j].enabled = false;
		
		// Waits six times the explosion clip's length before moving to layer 8; Update puts it
		// back on 11 once play stops.
		yield return new WaitForSeconds(6 * sndExplosion.length);
		
		SetLayer(8);
		
	
	}
	
	public virtual void PlayFrameData(float timefr){
		if(!Recorder.Instance.WillPlaySound)
			return;
		
		// Plays at most one sound per call, when the replay clock reaches the next stored time;
		// entries are appended in time order, so this forward-only scan stays in step.
		if(timesSounded.Length > latestFrame + 1 && timefr >= timesSounded[latestFrame+1].timefr){
			latestFrame++;
			myAudio.pitch = ByteToFloat(timesSounded[latestFrame].sPitch);
			myAudio.PlayOneShot(obstacleSound, ByteToFloat(timesSounded[latestFrame].sVolume));
		}
	}
	
	public virtual byte FloatToByte(float thePitch){
		// Values above 2.55, what a byte holds in hundredths, are capped; e.g. 1.4 replays as 1.4,
		// 0.73 as 0.73.
		float value = (thePitch <= 2.55f)? thePitch : 2.55f;
		return (byte)(value*100);
	}
	
	public virtual float ByteToFloat(byte thePitch){
		float value = (float)thePitch;
		// Inverse of FloatToByte: e.g. 140 becomes 1.4.
		return value*0.01f;
	}
	
	public virtual void SetLayer(int newLayer)
	{
		gameObject.layer = newLayer;
		
		// Expects the children of the "Collider" child to be named Part1 to PartN, N being its
		// child count; a missing name makes Find return null and .gameObject throw.
		for(i=1; i <= myTransform.childCount; i++)
			myTransform.Find("Part"+i).gameObject.layer = newLayer;
	}
}
