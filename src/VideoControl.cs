/*
 * Records gameplay to Motorbike.avi on the desktop through quabeTixCapture, switched on by the
 * static saveVideo flag. Update starts capture on the first frame that saveVideo is set. Starting
 * turns vsync off and raises the time scale. Capture stops when a replay's playback ends. While
 * capturing, FixedUpdate adds frames at a fixed game-time interval and Update slows time on long
 * frames. StopCapture writes the video and restores vsync.
 */
using UnityEngine;
using System;

[System.Serializable]
public class VideoControl : MonoBehaviour
{
    public virtual void Start()
    {
        framerate = 30;
        movieStarted = false;
        saveVideo = false;
        // Kept so StopCapture can restore vsync after capture turns it off.
        savedVsyncCount = QualitySettings.vSyncCount;

        // Only Windows uses a backslash; every other platform gets the same forward-slash path.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
            filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "\\Motorbike.avi";
        else if (Application.platform == RuntimePlatform.LinuxPlayer)
            filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "/Motorbike.avi";
        else 
            filePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.DesktopDirectory) + "/Motorbike.avi";

		quabeTixCapture.PrepareAudio(44100);
    }

    private bool saving;
    private bool movieStarted;
    [System.NonSerialized]
    public static bool saveVideo;
    public virtual void Update()
    {
        if (saveVideo)
        {
            // saving is true from the second frame of saveVideo on, so StartCapture cannot run
            // twice in one recording.
            if (!saving && !movieStarted) StartCapture();

            // Capture stops only during a replay, once Recorder reports its playback has ended.
            if (GUISettingss.isOnReplay && movieStarted && Recorder.Instance.IsPlaybackEnded) StopCapture();

            saving = true;
        }
        else saving = false;

        // Each frame longer than 0.1 s lowers the time scale, down to 0.1. For example, deltaTime
        // 0.2 lowers it by 0.5.
        if (saveVideo && movieStarted && Time.deltaTime > 0.1f)
            Time.timeScale = Mathf.Max(Time.timeScale - 5f * (Time.deltaTime - 0.1f), 0.1f);

		quabeTixCapture.recOutput = Recorder.Instance.isRecording;
    }

    private float capTime;
    private int framerate;
    public virtual void FixedUpdate()
    {
        // With framerate 30, a frame is added every 5/30 ≈ 0.167 s of fixed time, which is 6
        // frames per game second.
        if (saveVideo && movieStarted && Time.fixedTime > capTime + 5f / framerate)
        {
            capTime = Time.fixedTime;
            StartCoroutine(quabeTixCapture.AddFrame());
            countNR = 0;
        }
    }

    private int savedVsyncCount;

    private String filePath;
    private int countNR;

    public virtual void StartCapture()
    {
        countNR = 0;
        movieStarted = true;
        QualitySettings.vSyncCount = 0;
        Time.timeScale = 3f;
        quabeTixCapture.PrepareCapture(filePath);
    }

    public virtual void StopCapture()
    {
        movieStarted = false;
        // Clearing saveVideo stops Update from starting a new capture on the next frame.
        saveVideo = false;

        quabeTixCapture.SaveVideo();
        QualitySettings.vSyncCount = savedVsyncCount;
        Time.timeScale = 6f;
    }

    public virtual void Main()
    {
    }
}
