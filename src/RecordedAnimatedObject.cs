/*
 * Records timed one-shot sound events for a game object and replays them against the shared
 * Recorder clock. InitScript must run first: it picks the event list, either a shared list in
 * Recorder.SoundTable keyed by object name or a private one, and seeds it with a time-zero
 * sentinel. Callers append events through RecordSoundData. Update polls the Recorder flags each
 * frame and clears the list on restart, rewinds on stop and plays due events during playback.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One recorded sound event: seconds since Recorder.StartTime, an index into the owner's two-clip
/// array, and volume and pitch stored as hundredths in a byte.
/// </summary>
public class AnimatedSoundData
{
  public float timefr;
  public byte soundIndex;
  public byte volume;
  public byte pitch;

  /// <summary>
  /// Leaves volume and pitch at 0; such entries suit the fixed-volume path, which ignores both.
  /// </summary>
  public AnimatedSoundData(float timefr, int soundIndex)
  {
    this.timefr = timefr;
    this.soundIndex = (byte)soundIndex;
  }

  public AnimatedSoundData(float timefr, int soundIndex,
    byte volume, byte pitch)
  {
    this.timefr = timefr;
    this.soundIndex = (byte)soundIndex;
    this.volume = volume;
    this.pitch = pitch;
  }
}

public class RecordedAnimatedObject  : MonoBehaviour
{
  /// <summary>
  /// With the first InitScript overload this is the same list object held in Recorder.SoundTable,
  /// so clearing it here also empties that table entry.
  /// </summary>
  List<AnimatedSoundData> frameData;

  /// <summary>
  /// Index of the last event played; entry 0 is the sentinel, so playback starts by looking at
  /// entry 1.
  /// </summary>
  int latestFrame = 0;

  float audioVol;

  AudioSource mySource;
  AudioClip[] clips;

  bool isFixedVolume = false;

  public void Update()
  {
    // Restart is tested before pause, so a restart clears the events even while paused.
    if (Recorder.Instance.IsRestart)
    {
      frameData.Clear();
      frameData.Add(new AnimatedSoundData(0, 0));
      latestFrame = 0;
    }
    else if (Recorder.Instance.IsPause)
    {
      return;
    }
    else if (Recorder.Instance.IsStopping)
    {
      latestFrame = 0;
    }
    else if (Recorder.Instance.IsPlayback)
    {
      PlayFrameData(Time.time - Recorder.Instance.StartTime);
    }
  }

  public void InitScript(AudioClip clip1, AudioClip clip2)
  {
    string tempName = gameObject.name;

    // Objects under a root named Moto2 get a _2 suffix, so the same object name on the second bike
    // keys its own list.
    if (transform.root.name.Equals("Moto2"))
      tempName += "_2";

    if (!Recorder.Instance.SoundTable.ContainsKey(tempName))
      Recorder.Instance.SoundTable[tempName] = new List<AnimatedSoundData>();

    frameData = Recorder.Instance.SoundTable[tempName];

    // Appends a time-zero sentinel; if the key already had a list, the sentinel is added after
    // what is already recorded.
    frameData.Add(new AnimatedSoundData(0, 0));
    
    mySource = audio;
    clips = new AudioClip[] { clip1, clip2 };
    latestFrame = 0;
    isFixedVolume = false;
  }

  public void InitScript(AudioClip clip1, AudioClip clip2, float audioVol)
  {
    frameData = new List<AnimatedSoundData>();  
    frameData.Add(new AnimatedSoundData(0, 0));
    
    mySource = audio;
    clips = new AudioClip[] { clip1, clip2};
    latestFrame = 0;
    this.audioVol = audioVol;
    isFixedVolume = true;
  }

  public void RecordSoundData(float timefr, int soundIndex)
  {
    frameData.Add(new AnimatedSoundData(timefr, soundIndex));
  }

  /// <summary>
  /// Example: volume 0.8 and pitch 1.25 are stored as 80 and 125 and read back as 0.8 and 1.25.
  /// </summary>
  public void RecordSoundData(float timefr, int soundIndex, float volume, float pitch)
  {
    frameData.Add(new AnimatedSoundData(timefr, soundIndex,
    FloatToByte(volume), FloatToByte(pitch)));
  }

  private void PlayFrameData(float timefr)
  {
    if (!Recorder.Instance.WillPlaySound)
      return;

    // Plays at most one event per frame, even if several are due.
    if (frameData.Count > (latestFrame + 1) &&
      timefr >= frameData[latestFrame + 1].timefr)
    {
      latestFrame++;

      if (isFixedVolume)
        mySource.PlayOneShot(clips[frameData[latestFrame].soundIndex], audioVol);
      else
      {
        mySource.pitch = ByteToFloat(frameData[latestFrame].pitch);
        mySource.PlayOneShot(clips[frameData[latestFrame].soundIndex],
          ByteToFloat(frameData[latestFrame].volume));
      }
    }
  }

  private byte FloatToByte(float fValue)
  {
    // Truncates, so 0.756 becomes 75 and only two decimal places survive.
    return ((byte)(fValue * 100));
  }

  private float ByteToFloat(byte bValue)
  {
    return (bValue * 0.01f);
  }
}
