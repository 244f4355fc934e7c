/*
 * Acts as the single shared record and playback controller: Awake publishes the instance, and
 * components such as RecordedAnimatedObject and RecorderRollerSound poll its flags and StartTime
 * each frame to decide whether to record, replay, reset or hold. It also owns the data tables
 * those components fill, keyed by object name, plus separate sound lists for each bike. For the
 * two bikes it keeps its own lists of spawn and kill events, stamped with seconds since StartTime.
 * During playback it replays them by instantiating and destroying static bike prefabs. The
 * expected order is StartRecording, StopRecording, StartPlayback (optionally PausePlayBack and
 * StartPlayback again), then StopPlayBack or SetRestart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Recorder : MonoBehaviour
{
  /// <summary>
  /// Prefabs indexed by isMale: 0 for true and 1 for false; 2 and 3 are the matching ghost copies
  /// used when withGhosts is set.
  /// </summary>
  public GameObject[] bikes;

  public bool isRecording = false; // Start Recording, FALSE by default.

  public bool isPlayback = false; // Start Playback, FALSE by default.

  public bool isStopping = false; // In this state you will NOT record anything.

  public bool isPause = false; // Pause both, record and playback.

  public bool isPlaybackEnded = false;

  public bool isRestart = false; // Set this to TRUE when you want to restart the
                    //  recording using the same GameObjects.

  private bool willPlaySound = false;
  /// <summary>
  /// Shared by both bikes; the latest RegisterBike or RegisterBike2 call decides it for both.
  /// </summary>
  private bool withGhosts = false;

  /// <summary>
  /// Counts ticks of sampleInterval seconds while recording; RecorderRollerSound samples only when its
  /// own count lags this one, so with 0.2 it samples about five times a second.
  /// </summary>
  private int currentFrame = 0;

  /// <summary>
  /// Style of bike 1 at index 0 and bike 2 at index 1; replay applies the latest registered style
  /// to every spawn of that bike.
  /// </summary>
  private int[] bikeStyles;


  private float startTime = 0; // used as the 0.00 time of the recording
                               //  and of the playback.

  private float currLatestTime = 0;
  /// <summary>
  /// Holds only the component added by the latest RegisterRecordedObject call.
  /// </summary>
  private RecordedObject recObj;

  /// <summary>
  /// Per-object tables keyed by name; other components fill and read them through the public
  /// properties.
  /// </summary>
  private Dictionary<string, List<RecordData>> mainTable;
  private Dictionary<string, List<ParticleRecordData>> particleTable;
  private Dictionary<string, List<AnimatedSoundData>> soundTable;

  private List<MotoSoundData> sounds;
  private List<MotoSoundData> sounds2;

  private List<RiderSoundData> riderSounds;
  private List<RiderSoundData> riderSounds2;

  private List<CrashedSoundData> crashSounds;
  private List<CrashedSoundData> crashSounds2;

  /// <summary>
  /// Spawn and kill events for bike 1 and bike 2; entry 0 is a kill sentinel that playback never
  /// replays, since it always looks one entry ahead.
  /// </summary>
  private List<InstanceData> framesData;
  private List<InstanceData> framesData2;

  /// <summary>
  /// Index of the last replayed event in framesData and framesData2 respectively.
  /// </summary>
  private int latestFrame = 0;
  private int latestFrame2 = 0;

  /// <summary>
  /// Current replayed bike for each side, with its ghost below; both are destroyed when a kill
  /// event plays.
  /// </summary>
  private GameObject staticBike;
  private GameObject staticBike2;

  private GameObject staticBikeGH;
  private GameObject staticBikeGH2;

  private float sampleInterval = 0.2f;

  /// <summary>
  /// Set in Awake, so Instance is null for any caller that runs before it.
  /// </summary>
  private static Recorder instance = null;
  public static Recorder Instance
  {
    get { return instance; }
  }

  public bool IsRecording
  {
    get { return isRecording; }
  }

  public bool IsPlayback
  {
    get { return isPlayback; }
  }

  public int CurrentFrame
  {
    get { return currentFrame; }
  }

  public bool IsRestart
  {
    get { return isRestart; }
  }

  public bool IsStopping
  {
    get { return isStopping; }
  }

  public bool IsPause
  {
    get { return isPause; }
  }

  public bool WillPlaySound
  {
    get { return willPlaySound; }
  }

  public float StartTime {
    get { return startTime; }
  }

  public bool IsPlaybackEnded
  {
    get { return isPlaybackEnded; }
    set { isPlaybackEnded = value; }
  }

  /// <summary>
  /// Publishes the singleton and creates the shared tables; the bike event lists are created later,
  /// in Start.
  /// </summary>
  public void Awake()
  {
    instance = this;

    mainTable = new Dictionary<string, List<RecordData>>();
    particleTable = new Dictionary<string, List<ParticleRecordData>>();
    soundTable = new Dictionary<string, List<AnimatedSoundData>>();

    sounds = new List<MotoSoundData>();
    sounds2 = new List<MotoSoundData>();

    riderSounds = new List<RiderSoundData>();
    riderSounds2 = new List<RiderSoundData>();

    crashSounds = new List<CrashedSoundData>();
    crashSounds2 = new List<CrashedSoundData>();
  }

  // Use this for initialization
  private void Start()
  {
    framesData = new List<InstanceData>();
    framesData2 = new List<InstanceData>();

    // StartTime is still 0 here, so the sentinel's time is the raw scene time.
    framesData.Add(new InstanceData(true, 0, Time.time - StartTime,
                 Vector3.zero, Quaternion.identity, true));

    framesData2.Add(new InstanceData(true, 0, Time.time - StartTime,
                 Vector3.zero, Quaternion.identity, true));

    bikeStyles = new int[2];

    latestFrame = 0;
    latestFrame2 = 0;
  }

  public Dictionary<string, List<RecordData>> MainTable
  {
    get { return mainTable; }
  }

  public Dictionary<string, List<ParticleRecordData>> ParticleTable
  {
    get { return particleTable; }
  }

  public Dictionary<string, List<AnimatedSoundData>> SoundTable
  {
    get { return soundTable; }
  }

  public List<MotoSoundData> Sounds
  {
    get { return sounds; }
  }

  public List<MotoSoundData> Sounds2
  {
    get { return sounds2; }
  }

  public List<RiderSoundData> RiderSounds
  {
    get { return riderSounds; }
  }

  public List<RiderSoundData> RiderSounds2
  {
    get { return riderSounds2; }
  }

  public List<CrashedSoundData> CrashSounds
  {
    get { return crashSounds; }
  }

  public List<CrashedSoundData> CrashSounds2
  {
    get { return crashSounds2; }
  }

  /// <summary>
  /// Adds a RecordedObject by type name and starts its list with the given factor; the overload
  /// below uses 0.9.
  /// </summary>
  public void RegisterRecordedObject(Transform trns, float factor,
                                     string scriptName, bool deleteParent,
                                     bool canRespawn)
  {
    recObj = (RecordedObject)(trns.gameObject.AddComponent("RecordedObject"));
    recObj.StartList(factor, scriptName, deleteParent, canRespawn);
  }

  public void RegisterRecordedObject(Transform trns, string scriptName,
                                     bool deleteParent, bool canRespawn)
  {
    recObj = (RecordedObject)(trns.gameObject.AddComponent("RecordedObject"));
    recObj.StartList(0.9f, scriptName, deleteParent, canRespawn);
  }

  public void Update()
  {
    // This tick runs before the IsPlaybackEnded check, so that flag does not stop it.
    if (isRecording && Time.time - currLatestTime > sampleInterval)
    {
      currLatestTime = Time.time;
      currentFrame++;
    }

    if (IsPlaybackEnded)
      return;

    // isRestart stays set until StartRecording clears it, so this branch rebuilds the sentinels
    // every frame until then.
    if (IsRestart)
    {
      framesData.Clear();
      framesData2.Clear();

      framesData.Add(new InstanceData(true, 0, Time.time - StartTime,
                      Vector3.zero, Quaternion.identity, true));

      framesData2.Add(new InstanceData(true, 0, Time.time - StartTime,
                        Vector3.zero, Quaternion.identity, true));

      latestFrame = 0;
      latestFrame2 = 0;

      isPlayback = false;
    }
    else if (IsPause)
    {
      return;
    }
    else if (IsStopping)
    {
      // Rewinds but keeps the recorded events, so a later StartPlayback replays them from the
      // start.
      latestFrame = 0;
      latestFrame2 = 0;

      isPlayback = false;
    }
    else if (IsPlayback)
    {
      // Each call replays at most one due event per bike per frame.
      PlayFrameData(Time.time - StartTime);
      PlayFrameData2(Time.time - StartTime);
    }
  }

  /// <summary>
  /// Clears the restart flag and zeroes the clock and tick count; ignored while recording or during
  /// playback.
  /// </summary>
  public void StartRecording()
  {
    if (!isRecording && !isPlayback) // Prevents to start some other action during
                     // a state's transition.
    {
      isRestart = false;
      isRecording = true;

      startTime = Time.time;
      currLatestTime = startTime;
      currentFrame = 0;
        isPlaybackEnded = false;
    }
  }

  public void StopRecording()
  {
    if (isRecording)
    {
      isRecording = false;
        isPlaybackEnded = false;
    }
  }

  /// <summary>
  /// Ends playback and removes replayed bikes and loose parts by their scene names; isStopping then
  /// makes every polling component rewind.
  /// </summary>
  public void StopPlayBack()
  {
    isPlayback = false;
    isPause = false;
    isStopping = true;
    isPlaybackEnded = false;

    GameObject _staticBike1 = GameObject.Find("Moto_Static(Clone)");
    GameObject _staticBike1GH = GameObject.Find("Moto_StaticGH(Clone)");

    GameObject _s_FrontWheel1 = GameObject.Find("S_FrontWheel");
    GameObject _s_FrontWheel2 = GameObject.Find("S_FrontWheel2");
    GameObject _s_Manubrio = GameObject.Find("S_Manubrio");
    GameObject _s_RearWheel1 = GameObject.Find("S_RearWheel");
    GameObject _s_RearWheel2 = GameObject.Find("S_RearWheel2");

    GameObject _s_FrontFlatTire = GameObject.Find("S_Pinchazo Trasero");
    GameObject _s_RearFlatTire = GameObject.Find("S_Pinchazo Delantero");
                                 
    // Second-bike clones carry the 2 suffix that PlayFrameData2 appends to their names.
    GameObject _staticBike2 = GameObject.Find("Moto_Static(Clone)2");
    GameObject _staticBike2GH = GameObject.Find("Moto_StaticGH(Clone)2");

    GameObject _s_FrontWheel1_2 = GameObject.Find("S_FrontWheel");
    GameObject _s_FrontWheel2_2 = GameObject.Find("S_FrontWheel2");
    GameObject _s_Manubrio_2 = GameObject.Find("S_Manubrio");
    GameObject _s_RearWheel1_2 = GameObject.Find("S_RearWheel");
    GameObject _s_RearWheel2_2 = GameObject.Find("S_RearWheel2");

    GameObject _s_FrontFlatTire_2 = GameObject.Find("S_Pinchazo Trasero");
    GameObject _s_RearFlatTire_2 = GameObject.Find("S_Pinchazo Delantero");


    Destroy(_staticBike1);
    Destroy(_staticBike1GH);

    Destroy(_s_FrontWheel1);
    Destroy(_s_FrontWheel2);
    Destroy(_s_Manubrio);
    Destroy(_s_RearWheel1);
    Destroy(_s_RearWheel2);

    Destroy(_s_FrontFlatTire);
    Destroy(_s_RearFlatTire);

    Destroy(_staticBike2);
    Destroy(_staticBike2GH);

    Destroy(_s_FrontWheel1_2);
    Destroy(_s_FrontWheel2_2);
    Destroy(_s_Manubrio_2);
    Destroy(_s_RearWheel1_2);
    Destroy(_s_RearWheel2_2);

    Destroy(_s_FrontFlatTire_2);
    Destroy(_s_RearFlatTire_2);
  }

  public void PausePlayBack()
  {
    isPause = true;
    currLatestTime = Time.time - startTime; // keeps the playback's progress.
    isPlaybackEnded = false;
  }

  /// <summary>
  /// Also clears recording and stopping, so components switch from recording or rewinding to replay
  /// on their next Update.
  /// </summary>
  public void StartPlayback(bool willPlaySound)
  {
    isRecording = false;
    isStopping = false;

    this.willPlaySound = willPlaySound;

    // The CenterEyeAnchor audio source, when that object exists, plays or stops to match
    // willPlaySound.
    GameObject center = GameObject.Find("CenterEyeAnchor");
    if (center)
    {
      if (willPlaySound)
        center.GetComponent<AudioSource>().Play();
      else
        center.GetComponent<AudioSource>().Stop();
    }

    // Example: playback started at 10 s and paused at 14 s stores 4; resuming at 20 s sets
    // startTime to 16, so elapsed time continues from 4.
    if (!isPause)
      startTime = Time.time;
    else
      startTime = Time.time - currLatestTime; // lets the playback continue
                          // from where it was paused.

    isPause = false;
    isPlayback = true;
    currLatestTime = startTime;
    isPlaybackEnded = false;
  }

  /// <summary>
  /// Drops the bike, main-table and sound-list data and sets isRestart so components clear their
  /// own lists. particleTable and soundTable are not cleared here, though each
  /// RecordedAnimatedObject empties its SoundTable list on the restart frame.
  /// </summary>
  public void SetRestart()
  {
    isPause = false;
    isStopping = false;
    isRecording = false;
    isPlayback = false;
    isPlaybackEnded = false;

    isRestart = true;

    currentFrame = 0;

    mainTable.Clear();

    riderSounds.Clear();
    riderSounds2.Clear();

    sounds.Clear();
    sounds2.Clear();

    crashSounds.Clear();
    crashSounds2.Clear();
  }

  /// <summary>
  /// Adds a spawn event for bike 1 at the current elapsed time; the style is kept separately in
  /// bikeStyles[0].
  /// </summary>
  public void RegisterBike(bool isMale, int bikeStyle, Vector3 pos, Quaternion rot, bool withGhost)
  {
    framesData.Add(new InstanceData(isMale,bikeStyle, Time.time - StartTime,pos, rot, false));
    bikeStyles[0] = bikeStyle;
    withGhosts = withGhost;
  }

  /// <summary>
  /// Adds a kill event; its placeholder sex, style and pose are ignored, since kill events only
  /// destroy.
  /// </summary>
  public void KillBike()
  {
    framesData.Add(new InstanceData(true,0,Time.time - StartTime,
        Vector3.zero, Quaternion.identity,true));
  }

  public void RegisterBike2(bool isMale, int bikeStyle, Vector3 pos, Quaternion rot, bool withGhost)
  {
    framesData2.Add(new InstanceData(isMale, bikeStyle, Time.time - StartTime, pos, rot, false));
    bikeStyles[1] = bikeStyle;
    withGhosts = withGhost;
  }

  public void KillBike2()
  {
    framesData2.Add(new InstanceData(true, 0, Time.time - StartTime,
        Vector3.zero, Quaternion.identity, true));
  }

  /// <summary>
  /// Replays the next bike 1 event once elapsed time reaches it. A kill destroys the current bike,
  /// its ghost and the parts found by name; a spawn instantiates a new static bike at the recorded
  /// pose.
  /// </summary>
  public void PlayFrameData(float timefr)
  {
    if (framesData.Count > (latestFrame + 1) &&
      timefr >= framesData[latestFrame + 1].timefr)
    {
      latestFrame++;
     
      if(framesData[latestFrame].isToDestroy)
      {
        Destroy(staticBike);
        Destroy(staticBikeGH);

        GameObject _s_FrontWheel1 = GameObject.Find("S_FrontWheel");
        GameObject _s_FrontWheel2 = GameObject.Find("S_FrontWheel2");
        GameObject _s_Manubrio = GameObject.Find("S_Manubrio");
        GameObject _s_RearWheel1 = GameObject.Find("S_RearWheel");
        GameObject _s_RearWheel2 = GameObject.Find("S_RearWheel2");

        GameObject _s_FrontFlatTire = GameObject.Find("S_Pinchazo Trasero");
        GameObject _s_RearFlatTire = GameObject.Find("S_Pinchazo Delantero");

        Destroy(_s_FrontWheel1);
        Destroy(_s_FrontWheel2);
        Destroy(_s_Manubrio);
        Destroy(_s_RearWheel1);
        Destroy(_s_RearWheel2);
        Destroy(_s_FrontFlatTire);
        Destroy(_s_RearFlatTire);

        // With ghosts, the part names are looked up a second time to remove the ghost's copies.
        if (withGhosts)
        {
          GameObject _s_FrontWheel1_GH = GameObject.Find("S_FrontWheel");
          GameObject _s_FrontWheel2_GH = GameObject.Find("S_FrontWheel2");
          GameObject _s_Manubrio_GH = GameObject.Find("S_Manubrio");
          GameObject _s_RearWheel1_GH = GameObject.Find("S_RearWheel");
          GameObject _s_RearWheel2_GH = GameObject.Find("S_RearWheel2");

          GameObject _s_FrontFlatTire_GH = GameObject.Find("S_Pinchazo Trasero");
          GameObject _s_RearFlatTire_GH = GameObject.Find("S_Pinchazo Delantero");

          Destroy(_s_FrontWheel1_GH);
          Destroy(_s_FrontWheel2_GH);
          Destroy(_s_Manubrio_GH);
          Destroy(_s_RearWheel1_GH);
          Destroy(_s_RearWheel2_GH);
          Destroy(_s_FrontFlatTire_GH);
          Destroy(_s_RearFlatTire_GH);
        }
      }
      else
      {
        // The prefab index follows isMale, and the new bike gets its style through SendMessage on
        // its TRIAL child.
        staticBike = (GameObject)Instantiate(bikes[framesData[latestFrame].isMale ? 0 : 1],
                        framesData[latestFrame].pos,
                        framesData[latestFrame].rot);

        staticBike.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[0]);

        // Ghost mode moves the static bike and all its children to layer 15 and adds a ghost
        // prefab at the same pose.
        if(withGhosts)
        {
          SetLayerRecursively(staticBike,   15);

          staticBikeGH = (GameObject)Instantiate(bikes[framesData[latestFrame].isMale ? 2 : 3],
                          framesData[latestFrame].pos,
                          framesData[latestFrame].rot);

          staticBikeGH.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[0]); 
        }
      }
    }
  }

  /// <summary>
  /// Same replay as PlayFrameData, but for bike 2: it has its own list, index and style, uses layer
  /// 20 in ghost mode and adds a 2 suffix to clone names.
  /// </summary>
  public void PlayFrameData2(float timefr)
  {
    if (framesData2.Count > (latestFrame2 + 1) &&
      timefr >= framesData2[latestFrame2 + 1].timefr)
    {
      latestFrame2++;

      if (framesData2[latestFrame2].isToDestroy)
      {
        Destroy(staticBike2);
        Destroy(staticBikeGH2);

        GameObject _s_FrontWheel1_2 = GameObject.Find("S_FrontWheel");
        GameObject _s_FrontWheel2_2 = GameObject.Find("S_FrontWheel2");
        GameObject _s_Manubrio_2 = GameObject.Find("S_Manubrio");
        GameObject _s_RearWheel1_2 = GameObject.Find("S_RearWheel");
        GameObject _s_RearWheel2_2 = GameObject.Find("S_RearWheel2");

        GameObject _s_FrontFlatTire_2 = GameObject.Find("S_Pinchazo Trasero");
        GameObject _s_RearFlatTire_2 = GameObject.Find("S_Pinchazo Delantero");

        Destroy(_s_FrontWheel1_2);
        Destroy(_s_FrontWheel2_2);
        Destroy(_s_Manubrio_2);
        Destroy(_s_RearWheel1_2);
        Destroy(_s_RearWheel2_2);
        Destroy(_s_FrontFlatTire_2);
        Destroy(_s_RearFlatTire_2);

        if (withGhosts)
        {
          GameObject _s_FrontWheel1_GH = GameObject.Find("S_FrontWheel");
          GameObject _s_FrontWheel2_GH = GameObject.Find("S_FrontWheel2");
          GameObject _s_Manubrio_GH = GameObject.Find("S_Manubrio");
          GameObject _s_RearWheel1_GH = GameObject.Find("S_RearWheel");
          GameObject _s_RearWheel2_GH = GameObject.Find("S_RearWheel2");

          GameObject _s_FrontFlatTire_GH = GameObject.Find("S_Pinchazo Trasero");
          GameObject _s_RearFlatTire_GH = GameObject.Find("S_Pinchazo Delantero");

          Destroy(_s_FrontWheel1_GH);
          Destroy(_s_FrontWheel2_GH);
          Destroy(_s_Manubrio_GH);
          Destroy(_s_RearWheel1_GH);
          Destroy(_s_RearWheel2_GH);
          Destroy(_s_FrontFlatTire_GH);
          Destroy(_s_RearFlatTire_GH);
        }
      }
      else
      {
        staticBike2 = (GameObject)Instantiate(bikes[framesData2[latestFrame2].isMale ? 0 : 1],
                        framesData2[latestFrame2].pos,
                        framesData2[latestFrame2].rot);

        staticBike2.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[1]);
        // The suffix lets StopPlayBack find this clone apart from bike 1's.
        staticBike2.name += "2";

        if (withGhosts)
        {
          SetLayerRecursively(staticBike2, 20);

          staticBikeGH2 = (GameObject)Instantiate(bikes[framesData2[latestFrame2].isMale ? 2 : 3],
                          framesData2[latestFrame2].pos,
                          framesData2[latestFrame2].rot);

          staticBikeGH2.transform.Find("TRIAL").gameObject.SendMessage("ChangeStyle", bikeStyles[1]);
          staticBikeGH2.name += "2";
        }
      }
    }
  }

  /// <summary>
  /// Sets the layer depth first on the object and every descendant.
  /// </summary>
  public void SetLayerRecursively(GameObject obj, int newLayer) //GHOST
  {
    obj.layer = newLayer;

    foreach (Transform child in obj.transform)
    {
      SetLayerRecursively(child.gameObject, newLayer);
    }
  }
}
