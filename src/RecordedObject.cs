/*
 * Records a transform's position and rotation while the shared Recorder is recording, then replays
 * them by blending toward each stored frame. StartList must run before Update, because it picks
 * the frame list, the transform and the script to toggle. Update reacts only to the first set
 * Recorder flag in the order restart, pause, stopping, playback, recording. On its first playback
 * frame it makes the rigidbody kinematic and disables the named script so they stop moving the
 * object during replay. Restart turns them back on.
 */
using UnityEngine;
using System.Collections.Generic;

public class RecordedObject : MonoBehaviour {
	private bool isRecording;
	private List<RecordData> framesData;

	private RecordData tempData;
	private Transform obj;
	private int latestFrame;

	private Vector3 destPos;
	private Quaternion destRot;
	private float elapsed;
	private float gap;
	private float t;

	private MonoBehaviour theScript;
	private GameObject theObj;
	private bool deleteParent;
	private bool wasDone;
	private float factor;
	private bool canRespawn;

	public RecordedObject() { }

	public void StartList(float factor, string scriptName, bool deleteParent, bool canRespawn) {
		this.canRespawn = canRespawn;
		string currname = gameObject.name;
		// Objects under a Moto2 or Static(Clone)2 root get a _2 suffix, so their MainTable key
		// differs from the matching object under the other root.
		if (transform.root.name.Equals("Moto2") || transform.root.name.Contains("Static(Clone)2")) {
			currname += "_2";
		}
		// Each Spikes object is renamed with its grandparent's name, giving every spike its own
		// key.
		if (currname == "Spikes") {
			currname = currname + "_" + transform.parent.parent.name;
			gameObject.name = currname;
		}
		// With canRespawn the list lives in MainTable under the name key and outlives this
		// component. Otherwise the list is private and is cleared on restart.
		if (canRespawn) {
			if (!Recorder.Instance.MainTable.ContainsKey(currname)) {
				Recorder.Instance.MainTable[currname] = new List<RecordData>();
			}
			framesData = Recorder.Instance.MainTable[currname];
			// Starting at the stored count lets the recording guard in Update count frames this
			// key already holds.
			latestFrame = framesData.Count;
		} else {
			framesData = new List<RecordData>();
			latestFrame = 0;
		}
		
		obj = transform;
		this.factor = factor;
		// An Obstacle takes its script from its parent object rather than from itself.
		theObj = gameObject.name.Equals("Obstacle") ? obj.parent.gameObject : gameObject;
		theScript = theObj.GetComponent(scriptName) as MonoBehaviour;
		this.deleteParent = deleteParent;
	}

	public void Update() {
		if(Recorder.Instance.IsRestart) {
			isRecording = false;
			wasDone = false;
			if (!canRespawn) {
				framesData.Clear();
			}
			
			latestFrame = 0;
			// The script is only disabled if playback ran, so this restores physics and logic
			// once. Objects with deleteParent are destroyed at that point.
			if(!theScript.enabled) {
				if(obj.rigidbody) {
					obj.rigidbody.isKinematic = false;
					obj.rigidbody.useGravity = true;
				}
				theScript.enabled = true;
				if(deleteParent) {
					Destroy(gameObject);
				}
			}
			if(gameObject.name.Contains("ForkR") && obj.parent == null) {
				Destroy(gameObject);
			}
		} else if(Recorder.Instance.IsPause) {
			return;
		} else if(Recorder.Instance.IsStopping) {
			latestFrame = 0;
			// Stopping destroys objects named with an S_ prefix and snaps the rest back to their
			// first recorded frame.
			if(gameObject.name.StartsWith("S_")) {
				Destroy(gameObject);
			}
			if(deleteParent && obj != null) {
				obj.parent = null;
			}
			if(obj != null && framesData != null && framesData.Count > 0) {
				obj.position = new Vector3(framesData[0].dataPos[0], framesData[0].dataPos[1], framesData[0].dataPos[2]);
				obj.rotation = new Quaternion(framesData[0].dataRot[0], framesData[0].dataRot[1], framesData[0].dataRot[2], framesData[0].dataRot[3]);
			}
		} else if(Recorder.Instance.IsPlayback) {
			if(theScript.enabled && !wasDone) {
				wasDone = true;
				if(obj.rigidbody) {
					obj.rigidbody.isKinematic = true;
					obj.rigidbody.useGravity = false;
				}
				if (!canRespawn) {
					latestFrame = 0;
				}
				else {
					// A respawnable object joins playback at the first stored frame whose time is
					// later than the time since StartTime. If none is later, latestFrame keeps its
					// earlier value.
					for (int i = 0; i < framesData.Count; i++) {
						if (framesData[i].timefr > (Time.time - Recorder.Instance.StartTime)) {
							latestFrame = i;
							break;
						}
					}
				}
				
				if(latestFrame < framesData.Count) {
					obj.position = new Vector3(framesData[latestFrame].dataPos[0], framesData[latestFrame].dataPos[1], framesData[latestFrame].dataPos[2]);
					obj.rotation = new Quaternion(framesData[latestFrame].dataRot[0], framesData[latestFrame].dataRot[1], framesData[latestFrame].dataRot[2], framesData[latestFrame].dataRot[3]);
				}
				// Camera, ForkF and ForkR keep their script running during playback.
				if (!gameObject.name.Contains("Camera") && !gameObject.name.Contains("ForkF") && !gameObject.name.Contains("ForkR")) {
					theScript.enabled = false;
				}
				
				if(deleteParent) {
					obj.parent = null;
				}
			}
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		} else if(Recorder.Instance.IsRecording && latestFrame < Recorder.Instance.CurrentFrame) {
			RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
		}
	}

	public void RecordTimeFrame(float timefr) {
		// The first call only arms recording and clears a private list. Frames are stored from the
		// second call on.
		if(!isRecording) {
			isRecording = true;
			if (!canRespawn) {
				framesData.Clear();
			}
		} else if(isRecording && obj != null) {
			tempData = new RecordData();
			tempData.timefr = timefr;
			tempData.dataPos = new float[] {obj.position.x, obj.position.y, obj.position.z};
			tempData.dataRot = new float[] {obj.rotation.x, obj.rotation.y, obj.rotation.z, obj.rotation.w};
			
			framesData.Add(tempData);
			// latestFrame counts stored frames, which the recording guard in Update compares with
			// Recorder.CurrentFrame.
			latestFrame++;
		}
	}

	public void PlayFrameData(float timefr) {
		// The index moves at most one frame per call, even if several time stamps have passed.
		if(framesData.Count > latestFrame && timefr >= framesData[latestFrame].timefr) {
			latestFrame++;
		}
		
		if(framesData.Count > latestFrame && obj != null) {
			// Frame 0 is measured from time zero. With a first frame at 0.5, time 0.25 and factor
			// 1, t is 0.5.
			if(latestFrame == 0) {
				elapsed = timefr;
				gap = framesData[latestFrame].timefr;
			} else {
				elapsed = timefr - framesData[latestFrame - 1].timefr;
				gap = framesData[latestFrame].timefr - framesData[latestFrame - 1].timefr;
			}
			// t is the fraction of the current frame gap that has passed, scaled by factor.
			// Example: frames at 1.0 and 1.2, time 1.1, factor 0.9 gives t = 0.45. Equal time
			// stamps make gap zero.
			t = (elapsed / gap) * factor;
			destPos = new Vector3(framesData[latestFrame].dataPos[0], framesData[latestFrame].dataPos[1], framesData[latestFrame].dataPos[2]);
			destRot = new Quaternion(framesData[latestFrame].dataRot[0], framesData[latestFrame].dataRot[1], framesData[latestFrame].dataRot[2], framesData[latestFrame].dataRot[3]);
			// A jump of over 300 units snaps to the frame instead of blending across the distance.
			if(Vector3.Distance(obj.position, destPos) > 300.0f) {
				obj.position = destPos;
				obj.rotation = destRot;
			}
			// Blending starts from the current pose, not the previous frame, so each call moves a
			// fraction t of the remaining way.
			obj.position = Vector3.Lerp(obj.position, destPos, t);
			obj.rotation = Quaternion.Slerp(obj.rotation, destRot, t);
		} else if(framesData.Count <= latestFrame && obj.name.Equals("Moto(Clone)")) {
			Recorder.Instance.IsPlaybackEnded = true;
		}
	}
}
