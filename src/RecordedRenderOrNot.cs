/*
 * Records when a renderer is shown or hidden and replays those switches. InitScript must run
 * first. It starts the list with a hidden entry at time zero, and RecordShowData appends each
 * change. During playback, Update applies the current entry and then moves to the next one once
 * its time arrives.
 */
using UnityEngine;
using System.Collections.Generic;

public class BooleanData {
	public float timefr;
	public bool state;

	public BooleanData(float timefr, bool state) {
		this.timefr = timefr;
		this.state = state;
	}
}

public class RecordedRenderOrNot : MonoBehaviour {
	private List<BooleanData> frameData;
	private int latestFrame;
	private Renderer myRenderer;

	public RecordedRenderOrNot() { }

	public void Update() {
		if(Recorder.Instance.IsRestart) {
			frameData.Clear();
			frameData.Add(new BooleanData(0.0f, false));
			latestFrame = 0;
		} else if(Recorder.Instance.IsPause) {
			return;
		} else if(Recorder.Instance.IsStopping) {
			latestFrame = 0;
			// Stopping hides the renderer; playback shows the recorded state.
			myRenderer.enabled = false;
		} else if(Recorder.Instance.IsPlayback) {
			myRenderer.enabled = frameData[latestFrame].state;
			PlayFrameData(Time.time - Recorder.Instance.StartTime);
		}
	}

	public void InitScript() {
		frameData = new List<BooleanData>();
		frameData.Add(new BooleanData(0.0f, false));
		latestFrame = 0;
		myRenderer = renderer;
	}

	public void RecordShowData(float timefr, bool state) {
		frameData.Add(new BooleanData(timefr, state));
	}

	private void PlayFrameData(float timefr) {
		// At most one entry is applied per frame. Entries closer together than a frame show up one
		// frame late each.
		if(frameData.Count > latestFrame + 1 && timefr >= frameData[latestFrame + 1].timefr) {
			latestFrame++;
			myRenderer.enabled = frameData[latestFrame].state;
		}
	}
}
