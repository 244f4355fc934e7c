/*
 * Logs rider sound clip numbers with time stamps and replays them with PlayOneShot. InitScript
 * must run first. It picks Recorder.Instance.RiderSounds or RiderSounds2, depending on whether the
 * root name contains 2, and appends a -1 marker. AddFrameData appends an entry each time a sound
 * is triggered. During playback, PlayFrameData plays the next entry once its time has passed, and
 * a negative number stops the source.
 */
using UnityEngine;
using System.Collections.Generic;

public class RiderSoundData {
	public float timeFr;
	public sbyte clipNumber;

	public RiderSoundData(float timeFr, int clipNumber) {
		this.timeFr = timeFr;
		// The sbyte cast keeps -1 as the stop marker and allows clip indices up to 127.
		this.clipNumber = (sbyte) clipNumber;
	}
}

public class RecordedPilotSound : MonoBehaviour {
	private List<RiderSoundData> framesData;
	private AudioClip[] clips;
	private int currentClip;
	private AudioSource mySource;
	private int latestFrame;
	private int playerNumber;
	private float myVolume;
	private bool isPlayback;
	private bool isPlayPaused;

	public RecordedPilotSound() { }

	public void InitScript(AudioClip[] clips, float theVolume) {
		playerNumber = transform.root.name.Contains("2") ? 2 : 1;
		framesData = playerNumber == 1 ? Recorder.Instance.RiderSounds : Recorder.Instance.RiderSounds2;
		latestFrame = framesData.Count;
		framesData.Add(new RiderSoundData(0.0f, -1));
		this.clips = clips;
		mySource = audio;
		myVolume = theVolume;
	}

	public void AddFrameData(int cNumber) {
		framesData.Add(new RiderSoundData((Time.time - Recorder.Instance.StartTime), cNumber));
	}

	public void Update() {
		if(Recorder.Instance.IsPlaybackEnded) {
			mySource.Stop();
			return;
		}
		if(Recorder.Instance.IsRestart) {
			framesData.Clear();
			framesData.Add(new RiderSoundData(0.0f, -1));
			mySource.Stop();
			latestFrame = 0;
			isPlayback = false;
			isPlayPaused = false;
			mySource.dopplerLevel = 0.55f;
		} else if(Recorder.Instance.IsPause) {
			if(mySource.isPlaying) {
				// The pause is remembered only if sound was playing, so the first playback frame
				// after it skips playing.
				isPlayPaused = true;
			}
			return;
		} else if(Recorder.Instance.IsStopping) {
			latestFrame = 0;
			isPlayback = false;
			isPlayPaused = false;
			mySource.Stop();
		} else if(Recorder.Instance.IsPlayback) {
			if(!isPlayback) {
				latestFrame = 0;
				mySource.Stop();
				isPlayback = true;
				// Doppler is off during playback and set back to 0.55 on restart.
				mySource.dopplerLevel = 0.0f;
			}
			if(isPlayPaused) {
				isPlayPaused = false;
				return;
			}
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}

	public void PlayFrameData(float timefr) {
		if(!Recorder.Instance.WillPlaySound) {
			return;
		}
		// latestFrame points at the last entry played, so the next one is compared. Entry 0, the
		// marker, is never played.
		if(framesData.Count > latestFrame + 1 && timefr >= framesData[latestFrame + 1].timeFr) {
			latestFrame++;
			if(framesData[latestFrame].clipNumber < 0) {
				mySource.Stop();
				return;
			}
			try {
				mySource.PlayOneShot(clips[framesData[latestFrame].clipNumber], myVolume);
			} catch(System.Exception) {
				Debug.Log(framesData[latestFrame].clipNumber);
				Debug.Log(clips.Length);
			}
		}
	}
}
