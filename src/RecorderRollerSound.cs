/*
 * Samples whether the attached AudioSource is playing, and its pitch, once per Recorder tick, then
 * replays those samples by starting, stopping and repitching the same source. InitScript must run
 * first to create the list with a silent time-zero entry and store the playback volume. Update
 * polls Recorder each frame in this order: pause pauses the source, stop rewinds and resets pitch,
 * restart empties the list, playback replays, and recording takes a sample when this object's
 * count lags Recorder.CurrentFrame.
 */
using System.Collections.Generic;
using UnityEngine;

public class RecorderRollerSound : MonoBehaviour
{
  private bool isRecording = false;

  private List<RollerSoundData> framesData;

  private AudioSource mySource;

  private float mVolume;
  /// <summary>
  /// Serves as the sample counter while recording and as the playback position while replaying.
  /// </summary>
  private int latestFrame = 0;

  private bool isPlayback = false;

  private float elapsed;
  private float gap;
  private float t;

  public void InitScript(float theVolume)
  {
    framesData = new List<RollerSoundData>();
    framesData.Add(new RollerSoundData(0, false, 100));

    mVolume = theVolume;

    mySource = audio;
    isPlayback = false;
  }

  public void Update()
  {
    if (Recorder.Instance.IsPause)
    {
      mySource.Pause();
      return;
    }
    
    if (Recorder.Instance.IsStopping)
    {
      latestFrame = 0;
      mySource.Stop();
      mySource.pitch = 1;

      isPlayback = false;
    }
    else if (Recorder.Instance.IsRestart)
    {
      isRecording = false;

      framesData.Clear();
      framesData.Add(new RollerSoundData(0, false, 100));

      latestFrame  = 1;

      isPlayback = false;
    }
    else if (Recorder.Instance.IsPlayback)
    {
      // Rewinds once on entering playback, since recording left latestFrame at the sample count.
      if (!isPlayback)
      {
        isPlayback = true;
        latestFrame = 0;
      }

      PlayFrameData(Time.time - Recorder.Instance.StartTime);
    }
    else if (Recorder.Instance.IsRecording && latestFrame < Recorder.Instance.CurrentFrame)
    {
      RecordTimeFrame(Time.time - Recorder.Instance.StartTime);
    }
  }

  public void RecordTimeFrame(float timefr)
  {
    // The first call after recording begins only resets the list and leaves latestFrame unchanged,
    // so the next frame samples right away.
    if (!isRecording)
    {
      isRecording = true;

      framesData.Clear();
      framesData.Add(new RollerSoundData(0, false, 100));
    }
    else if (isRecording)
    {
      framesData.Add(new RollerSoundData(timefr,
                 mySource.isPlaying,
                 FloatToByte(mySource.pitch)));
      latestFrame++;
    }
  }

  public void PlayFrameData(float timefr)
  {
    if (!Recorder.Instance.WillPlaySound)
      return;

    // Unlike Recorder, this catches up over every sample already due, landing on the latest one
    // not after timefr.
    while (framesData.Count > (latestFrame + 1) &&
      timefr >= framesData[latestFrame + 1].timefr)
    {
      latestFrame++;
    }

    if (framesData.Count > latestFrame)
    {
      if (!framesData[latestFrame].isInPlay)
      {
        mySource.Stop();
        return;
      }
      else if (framesData[latestFrame].isInPlay && !mySource.isPlaying)
      {
        mySource.Play();
      }

      // elapsed over gap is the fraction of the gap between the previous and current sample already
      // passed; at index 0 the gap is from time zero, and since entry 0 is not playing this path
      // is reached only after a later sample.
      if (latestFrame == 0)
      {
        elapsed = timefr;
        gap = framesData[latestFrame].timefr;
      }
      else
      {
        elapsed = timefr - framesData[latestFrame - 1].timefr;
        gap = framesData[latestFrame].timefr - framesData[latestFrame - 1].timefr;
      }

      // Since latestFrame's own time is not after timefr, elapsed is at least gap. Samples at 0.2
      // s and 0.4 s with timefr 0.5 give t = 0.3 / 0.2 = 1.5, which Mathf.Lerp clamps to 1, so the
      // source takes the recorded pitch.
      t = elapsed / gap;

      mySource.volume = mVolume;
      mySource.pitch = Mathf.Lerp(mySource.pitch, ByteToFloat(framesData[latestFrame].sPitch), t);
    }
  }

  private byte FloatToByte(float thePitch)
  {
    return ((byte)(thePitch * 100));
  }

  private float ByteToFloat(byte thePitch)
  {
    return (thePitch * 0.01f);
  }
}
