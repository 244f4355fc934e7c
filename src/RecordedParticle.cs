/*
 * Records and replays a bike particle emitter's emit flag, its horizontal local velocity and
 * whether the rear wheel's AudioSource is playing, one sample per recorded frame. Samples live in
 * Recorder.Instance.ParticleTable under the object's name, with a _2 suffix under a Moto2 root.
 * The component runs only in the Game level. Update reacts to the first set Recorder flag among
 * restart, pause, stopping, playback and recording.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParticleRecordData {
	public float timefr;
	public bool isEmitting;
	public float pVel;
	public bool isPlayingSound;
}

public class RecordedParticle : MonoBehaviour {
	public ParticleEmitter bikeParticleEmitter;
	public bool willPlaySound;

	private bool isRecording;
	private bool isPlayback;
	private List<ParticleRecordData> framesData;

	private ParticleRecordData tempData;
	private int latestFrame;

	private float elapsed;
	private float gap;
	private float t;
	private Vector3 newVel;
	private float tempVel;
	private bool isInGame;
	private AudioSource myAudio;

	public void Start() {
		string currname = gameObject.name;
		if(transform.root.name.Equals("Moto2")) {
			currname += "_2";
		}
		if(!Recorder.Instance.ParticleTable.ContainsKey(currname)) {
			Recorder.Instance.ParticleTable[currname] = new List<ParticleRecordData>();
		}
		framesData = Recorder.Instance.ParticleTable[currname];
		latestFrame = framesData.Count;
		isInGame = Application.loadedLevelName.Equals("Game");
		// The audio comes from a sibling named RearWheel under the same parent.
		myAudio = transform.parent.Find("RearWheel").gameObject.GetComponent<AudioSource>();
		// Outside the Game level the component disables itself, and Update returns early as well.
		enabled = isInGame;
	}

	public void Update() {
		if (!isInGame) {
			return;
		}
		if(Recorder.Instance.IsRestart) {
			isRecording = false;
			isPlayback = false;
			// Unlike respawnable objects, restart here always empties the shared list.
			framesData.Clear();
			latestFrame = 0;
			if(!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
		} else if(Recorder.Instance.IsPause) {
			// Pausing switches the emitter off and pauses the sound. Playback and stopping switch
			// the emitter back on.
			bikeParticleEmitter.enabled = false;
			if (myAudio.isPlaying) {
				myAudio.Pause();
			}
			return;
		} else if(Recorder.Instance.IsStopping) {
			isPlayback = false;
			latestFrame = 0;
			// Stopping and the first playback frame reset the emitter to the first sample, so the
			// list must hold at least one.
			bikeParticleEmitter.emit = framesData[0].isEmitting;
			// Only the x velocity is recorded. y is fixed at 15 and z at 0 whenever velocity is
			// set.
			bikeParticleEmitter.localVelocity = new Vector3(framesData[0].pVel, 15.0f, 0.0f);
			if(!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
			myAudio.Stop();
		} else if(Recorder.Instance.IsPlayback) {
			if(!bikeParticleEmitter.enabled) {
				bikeParticleEmitter.enabled = true;
			}
			if(!isPlayback) {
				isPlayback = true;
				latestFrame = 0;
				bikeParticleEmitter.emit = framesData[0].isEmitting;
				bikeParticleEmitter.localVelocity = new Vector3(framesData[0].pVel, 15.0f, 0.0f);
			}
			
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		} else if(Recorder.Instance.IsRecording && latestFrame < Recorder.Instance.CurrentFrame) {
			RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
		}
	}

	public void RecordTimeFrame(float timefr) {
		// The first call only arms recording, so sampling begins on the next call.
		if(!isRecording) {
			isRecording = true;
		} else if(isRecording) {
			tempData = new ParticleRecordData();
			tempData.timefr = timefr;
			tempData.isEmitting = bikeParticleEmitter.emit;
			tempData.pVel = bikeParticleEmitter.localVelocity.x;
			tempData.isPlayingSound = myAudio.isPlaying;
			framesData.Add(tempData);
			latestFrame++;
		}
	}

	public void PlayFrameData(float timefr) {
		if(framesData.Count > latestFrame && timefr >= framesData[latestFrame].timefr) {
			latestFrame++;
		}

		if(framesData.Count > latestFrame) {
			if(latestFrame == 0) {
				elapsed = timefr;
				gap = framesData[latestFrame].timefr;
			} else {
				elapsed = timefr - framesData[latestFrame - 1].timefr;
				gap = framesData[latestFrame].timefr - framesData[latestFrame - 1].timefr;
			}
			// The blend weight is fixed at 0.9 where RecordedObject uses its factor. Apart from
			// that, t is worked out the same way.
			t = (elapsed / gap) * 0.9f;
			bikeParticleEmitter.emit = framesData[latestFrame].isEmitting;
			
			// Sound starts only when Recorder allows it, but it stops whenever the sample says it
			// was silent.
			if (framesData[latestFrame].isPlayingSound && !myAudio.isPlaying && Recorder.Instance.WillPlaySound) {
				myAudio.Play();
			} else if (!framesData[latestFrame].isPlayingSound && myAudio.isPlaying) {
				myAudio.Stop();
			}
			tempVel = bikeParticleEmitter.localVelocity.x;
			tempVel = Mathf.Lerp(tempVel, framesData[latestFrame].pVel, t);
			bikeParticleEmitter.localVelocity = new Vector3(tempVel, 15.0f, 0.0f);
		} else {
			myAudio.Stop();
			bikeParticleEmitter.emit = false;
		}
	}
}
