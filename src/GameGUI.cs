/*
 * Runs the interface for one track run: it times the race, draws the title, timer, best time and
 * instructions into a render texture, and after the finish offers restart, replay, video saving,
 * next track and online rating. Start resets shared GUISettingss state and loads the stored best
 * time. Update advances the timer and, when GUISettingss.ps3 is set, moves the pad selection index
 * navRef, which OnGUI reads to light the matching button. At the finish, UpdateTrackTime records a
 * faster time locally and asks the track server for the all-players best. Changing track advances
 * GUISettingss.listIndex around the list for the current track type and reloads the Game scene.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GameGUI : MonoBehaviour
{
	/// <summary>
	/// Static, so it is shared with other scripts and outlives this component. False hides the
	/// online Same Track and Next Track buttons and shows GUIQuabetix.msgstring in place of the end
	/// message. Start sets it back to true.
	/// </summary>
	[NonSerialized]
	public static bool showEndButtons;

	/// <summary>
	/// Lets DisplayMessage add to the online win counters only once per scene. DisplayMessage runs
	/// on every repaint, and twice per repaint when GUISettingss.ps3 is set.
	/// </summary>
	private bool winCounted;

	public GUIStyle timerStyleHD;

	public GUIStyle timerStyle2HD;

	public GUIStyle trackStyleHD;

	public GUISkin leftSkin;

	public GUISkin centralSkin;

	public GUISkin rightSkin;

	public GUISkin aloneSkin;

	public GUISkin normalSkin;

	public GUISkin windowSkin;

	public GUISkin emptySkin;

	public GUISkin emptySkinPS3;

	public GUIStyle messageSTyle;

	public GUIStyle messageSTylePS3;

	public GUIStyle messageBlackPS3;

	public Texture2D instructionsImage;

	public Texture2D instructionsPS3;

	public Texture2D instructionsXBox;

	public Texture2D[] playbackImgs;

	public GUISkin leftSkinPS3;

	public GUISkin centralSkinPS3;

	public GUISkin rightSkinPS3;

	/// <summary>
	/// Target for all HUD drawing in OnGUI, laid out in a fixed 1024 by 1024 space rather than in
	/// screen pixels.
	/// </summary>
	public RenderTexture capturedGUI;

	public GUINavegation guiNav;

	private float trackTime;

	/// <summary>
	/// Race time in the units FormatTime expects. It grows by deltaTime times conversionFactor
	/// while counting and while the end is not reached.
	/// </summary>
	private float timer;

	/// <summary>
	/// Stored best for the current track, or 6000 when GetTrackTime finds no entry. OnGUI hides the
	/// best-time label while the value is 6000 or more.
	/// </summary>
	private float bestTime;

	private int minutes;

	private int seconds;

	private int fracSec;

	private bool startCounting;

	/// <summary>
	/// Zero until Start resumes after its first yield, so the timer cannot move on the first frame.
	/// </summary>
	private float conversionFactor;

	private LevelControl gameManager;

	private Camera mainCamera;

	private bool isInstructionsGone;

	private GameObject rider;

	/// <summary>
	/// Row of the current track in GUISettingss.trackTimeList, or the list length when the track
	/// has no row. In that case UpdateTrackTime appends one.
	/// </summary>
	private int trackTimeIndex;

	private bool isTimeBeaten;

	/// <summary>
	/// GUI.Window returns this rect on each repaint, so a drag of the new-version window persists.
	/// </summary>
	private Rect loadErrorRect;

	private bool isWindows;

	private int supLimit;

	/// <summary>
	/// Set by the first UpdateTrackTime run, so the calls repeated on later repaints do nothing.
	/// Every restart and track change clears it.
	/// </summary>
	private bool timecheck;

	/// <summary>
	/// Suffix for the mode 0 end message: blank, or two newlines and the all-players best returned
	/// by the server.
	/// </summary>
	private string bestonline;

	private bool facebook;

	private bool twitter;

	/// <summary>
	/// Average score from the server. It becomes -1 after a failed request, which hides the star
	/// row in OnGUI.
	/// </summary>
	private float rating;

	/// <summary>
	/// One texture per star position; RatingToStars writes indexes 0 to 4.
	/// </summary>
	public Texture2D[] stars;

	public Texture2D emptystar;

	public Texture2D halfstar;

	public Texture2D fullstar;

	public Texture2D emptystarY;

	public Texture2D halfstarY;

	public Texture2D fullstarY;

	/// <summary>
	/// Start sets this to true, which also keeps pad navigation within 0 to 2. A successful
	/// SetRating sets it again.
	/// </summary>
	private bool rated;

	public Texture2D logoMini;

	private bool videoSaved;

	/// <summary>
	/// Shared pad selection: 0 Restart, 1 Replay, Play or Pause, 2 Next Track, and 3 the starting
	/// value with no button lit. While unrated, 11 to 15 select the five rating stars.
	/// </summary>
	private int navRef;

	/// <summary>
	/// Edge trigger for stick and d-pad. It is cleared after one step and re-armed only when both
	/// lean axes read zero and no d-pad side is held, so a held stick moves the selection one step.
	/// </summary>
	private bool bodyLeanZero = true;

	/// <summary>
	/// Text of the title label. It shows the track name, then "Ready", "GO" and blank, set by
	/// Start, Update and TimedTitleChange.
	/// </summary>
	private string titlestate;

	/// <summary>
	/// Camera readiness seen on the previous frame, so Update acts only on changes. firstpass stays
	/// true until the first GO.
	/// </summary>
	private bool prevcamReady;

	private bool firstpass;

	/// <summary>
	/// Layout size, reset to 1024 by 1024 on every repaint.
	/// </summary>
	private int maxwidth;

	private int maxheight;

	/// <summary>
	/// Coroutine: the lines before the yield run on the first frame, and conversionFactor is set
	/// one frame later.
	/// </summary>
	public virtual IEnumerator Start()
	{
		winCounted = false;
		GUIQuabetix.msgstring = string.Empty;
		showEndButtons = true;
		GUISettingss.isEndReached = false;
		timer = 0f;
		startCounting = false;
		firstpass = true;
		// Seeding from the current value means Update sees no change on the first frame, even if
		// the camera is already ready.
		prevcamReady = GUISettingss.isCameraReady;
		titlestate = GUISettingss.trackName.Replace("_", " ");
		// The title shows the track name for 12 seconds, then "Ready". This coroutine is not
		// cancelled if "GO" appears first, so whichever pending change finishes last sets the
		// title.
		StartCoroutine_Auto(TimedTitleChange("Ready", 12f));
		videoSaved = false;
		rated = true;
		navRef = 3;
		bestonline = string.Empty;
		timecheck = false;
		// Throws if no object named Manager carrying a LevelControl exists. Restart and replay go
		// through this reference.
		gameManager = (LevelControl)GameObject.Find("Manager").GetComponent(typeof(LevelControl));
		mainCamera = Camera.main;
		bestTime = GetTrackTime();
		isInstructionsGone = !GUISettingss.showInstructions;
		isTimeBeaten = false;
		// Centred 400 by 200 in screen pixels, not in the 1024 layout space.
		loadErrorRect = new Rect((float)Screen.width * 0.5f - 200f, (float)Screen.height * 0.5f - 150f, 400f, 200f);
		isWindows = ((Application.platform == RuntimePlatform.WindowsPlayer) ? true : (Application.platform == RuntimePlatform.WindowsEditor));
		facebook = false;
		twitter = false;
		if (!GUISettingss.ps3)
		{
			StartCoroutine_Auto(GetSocialStatus());
		}
		// After this frame, at 60 frames per second each frame adds about 0.0167 times 0.1667,
		// roughly 0.0028, to timer.
		yield return null;
		conversionFactor = 0.16666667f;
	}

	public virtual IEnumerator TimedTitleChange(string newTitle, float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		titlestate = newTitle;
	}

	public void Update()
	{
		// The name lookups repeat every frame until the rider's CADERA object is found.
		if (rider == null && GameObject.Find("Moto(Clone)") != null)
		{
			rider = GameObject.Find("Moto(Clone)/Rider/CADERA");
		}
		// The reset branch is tested only when counting did not just start. It clears the timer
		// when the checkpoint list is null, or when it is empty while counting and the camera is
		// not ready.
		if (!startCounting && GUISettingss.isCameraReady && !GUISettingss.isOnReplay)
		{
			startCounting = true;
		}
		else if (RuntimeServices.EqualityOperator(GUISettingss.checkpoints, null) || (GUISettingss.checkpoints != null && GUISettingss.checkpoints.length == 0 && startCounting && !GUISettingss.isCameraReady))
		{
			startCounting = false;
			timer = 0f;
		}
		if (startCounting && !GUISettingss.isEndReached)
		{
			timer += Time.deltaTime * conversionFactor;
		}
		// Any of A, B, X or Y on pad 1 or 2 counts, like any key, toward dismissing the
		// instructions.
		bool padButtonPressed = false;
		if (InputManager.GetButton("A", 1) || InputManager.GetButton("B", 1) || InputManager.GetButton("X", 1) || InputManager.GetButton("Y", 1))
		{
			padButtonPressed = true;
		}
		if (InputManager.GetButton("A", 2) || InputManager.GetButton("B", 2) || InputManager.GetButton("X", 2) || InputManager.GetButton("Y", 2))
		{
			padButtonPressed = true;
		}
		// A track needing a newer version also clears the instructions, so the error window stands
		// alone.
		if ((!isInstructionsGone && (Input.anyKeyDown || padButtonPressed)) || GUISettingss.isTrackOfNewVersion)
		{
			isInstructionsGone = true;
		}
		// Set once the rider reaches x 0 or the timer reaches 30; this class does not clear it.
		if ((bool)rider && ((float)rider.transform.position.x >= 0f || !(timer < 30f)))
		{
			LockControl.check = true;
		}
		// The pad menu is read only when GUISettingss.ps3 is set and the end is reached.
		if (GUISettingss.ps3 && GUISettingss.isEndReached)
		{
			if (Input.GetAxis("Body Lean") == 0f && Input.GetAxis("Body Lean 2") == 0f && !InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
			{
				bodyLeanZero = true;
			}
			if (bodyLeanZero && (Input.GetKeyDown("left") || !(Input.GetAxis("Body Lean") >= -0.5f) || !(Input.GetAxis("Body Lean 2") >= -0.5f) || InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2)))
			{
				// While paused, the rest of Update is skipped, including the title updates at the
				// end, so prevcamReady keeps its old value for that frame.
				if (GUINavegation.paused)
				{
					return;
				}
				bodyLeanZero = false;
				navRef--;
				// When rated, the index is clamped to 0 to 2. When unrated, anything under 11
				// jumps to the first star; for example, 3 becomes 2 and then 11.
				if (rated)
				{
					if (navRef < 0)
					{
						navRef = 0;
					}
					if (navRef > 2)
					{
						navRef = 2;
					}
				}
				else if (navRef < 11)
				{
					navRef = 11;
				}
			}
			if (bodyLeanZero && (Input.GetKeyDown("right") || !(Input.GetAxis("Body Lean") <= 0.5f) || !(Input.GetAxis("Body Lean 2") <= 0.5f) || InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2)))
			{
				if (GUINavegation.paused)
				{
					return;
				}
				bodyLeanZero = false;
				navRef++;
				// When rated, the index stops at 2. When unrated, right from 11 walks to 15 and
				// stops, while 3 becomes 4 and is pulled back only on confirm.
				if (rated)
				{
					if (navRef > 2)
					{
						navRef = 2;
					}
				}
				else if (navRef > 15)
				{
					navRef = 15;
				}
			}
			// Confirm tests navRef in order, and more than one test can run in the same press.
			if (Input.GetButtonDown("Brake") || InputManager.GetButtonDown("A", 1) || InputManager.GetButtonDown("A", 2))
			{
				if (GUINavegation.paused)
				{
					return;
				}
				// Restart clears the run state. Multiplayer reloads the scene, while single player
				// asks LevelControl to restart in place.
				if (navRef == 0)
				{
					timecheck = false;
					videoSaved = false;
					startCounting = false;
					GUISettingss.isEndReached = false;
					timer = 0f;
					if (GUISettingss.multiplayer)
					{
						Application.LoadLevel("Game");
					}
					else
					{
						StartCoroutine_Auto(gameManager.RestartLevel());
					}
					isTimeBeaten = false;
				}
				// During a replay this toggles play and pause. Otherwise it starts a replay with
				// sound through StopPlay, which waits one second between stop and start.
				if (navRef == 1)
				{
					if (GUISettingss.isOnReplay)
					{
						if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
						{
							Recorder.Instance.StartPlayback(true);
						}
						else
						{
							Recorder.Instance.PausePlayBack();
						}
					}
					else
					{
						videoSaved = false;
						startCounting = false;
						StartCoroutine_Auto(gameManager.PrepareForReplay());
						isTimeBeaten = false;
						GUISettingss.isOnReplay = true;
						StartCoroutine_Auto(StopPlay(true));
					}
				}
				if (navRef == 2)
				{
					GoToNextTrack();
					return;
				}
				// Index 3 during a replay also moves to the next track.
				if (navRef == 3 && GUISettingss.isOnReplay)
				{
					GoToNextTrack();
					return;
				}
				// Star entries 11 to 15 send ratings 1 to 5; for example, 13 sends 3.
				if (!rated && navRef > 10 && navRef < 16)
				{
					StartCoroutine_Auto(SetRating(navRef - 10));
				}
				else
				{
					// Otherwise the index is normalised: 3 or more drops to 2, and 0 after a
					// restart becomes 3, so no button stays lit.
					if (navRef > 2)
					{
						navRef = 2;
					}
					if (navRef < 1)
					{
						navRef = 3;
					}
				}
			}
		}
		// When the camera becomes ready, the title reads GO and clears 12 seconds later. Clearing
		// firstpass lets a later loss of readiness restore "Ready".
		if (GUISettingss.isCameraReady && !prevcamReady)
		{
			titlestate = "GO";
			firstpass = false;
			StartCoroutine_Auto(TimedTitleChange(string.Empty, 12f));
		}
		if (!GUISettingss.isCameraReady && prevcamReady && !firstpass)
		{
			titlestate = "Ready";
		}
		prevcamReady = GUISettingss.isCameraReady;
	}

	/// <summary>
	/// Advances with wraparound: with 5 tracks, index 4 becomes 5 and wraps to 0. Track types other
	/// than the three named ones use the custom list. An empty list leaves index 0, and the lookup
	/// throws.
	/// </summary>
	public virtual void GoToNextTrack()
	{
		timecheck = false;
		GUISettingss.listIndex++;
		supLimit = 0;
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
		{
			supLimit = GUISettingss.trackList.Length;
		}
		else if (GUISettingss.trackType == Track.ONLINE_TYPE)
		{
			supLimit = GUISettingss.onlineTrackList.Length;
		}
		else if (GUISettingss.trackType == Track.PS3_TYPE)
		{
			supLimit = GUISettingss.ps3TrackList.Length;
		}
		else
		{
			supLimit = GUISettingss.customTrackList.Length;
		}
		if (GUISettingss.listIndex >= supLimit)
		{
			GUISettingss.listIndex = 0;
		}
		if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
		{
			GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
		}
		else if (GUISettingss.trackType == Track.ONLINE_TYPE)
		{
			GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
		}
		else if (GUISettingss.trackType == Track.PS3_TYPE)
		{
			GUISettingss.trackName = GUISettingss.ps3TrackList[GUISettingss.listIndex];
		}
		else
		{
			GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
		}
		GUISettingss.isEndReached = false;
		Application.LoadLevel("Game");
	}

	public virtual void Awake()
	{
	}

	public void OnGUI()
	{
		// Only repaint events draw; all other events return here.
		if (Event.current.type != EventType.Repaint)
		{
			return;
		}
		// All drawing goes into capturedGUI, and the clear wipes colour to transparent while
		// leaving depth. guiNav.OnGUItoTex runs first, with the same target active.
		RenderTexture.active = capturedGUI;
		GL.Clear(false, true, new Color(0f, 0f, 0f, 0f));
		guiNav.OnGUItoTex();
		maxwidth = 1024;
		maxheight = 1024;
		// The new-version window replaces the whole HUD, and the active target is reset before the
		// early return.
		if (GUISettingss.isTrackOfNewVersion)
		{
			GUI.skin = windowSkin;
			loadErrorRect = GUI.Window(50, loadErrorRect, DisplayLoadingErrorWindow, "New Version Required");
			RenderTexture.active = null;
			return;
		}
		GUI.skin = normalSkin;
		GUI.Label(new Rect((float)maxwidth * 0.5f - 200f, 40f, 400f, 60f), titlestate, trackStyleHD);
		GUI.Label(new Rect((float)maxwidth * 0.5f - 100f, 100f, 200f, 50f), FormatTime(timer), timerStyleHD);
		// 6000 is the no-record value from GetTrackTime.
		if (bestTime < 6000f)
		{
			GUI.Label(new Rect((float)maxwidth * 0.5f - 100f, 150f, 200f, 40f), FormatTime(bestTime), timerStyle2HD);
		}
		if (VideoControl.saveVideo)
		{
			GUI.Label(new Rect(10f, (float)maxheight - 60f, 168f, 60f), logoMini);
		}
		if (!isInstructionsGone)
		{
			// With a pad, the Windows player uses instructionsXBox and other platforms use
			// instructionsPS3. Without a pad, both platform branches draw instructionsImage.
			if (GUISettingss.ps3)
			{
				GUI.skin = emptySkin;
				if (GUISettingss.gamePad)
				{
					if (Application.platform == RuntimePlatform.WindowsPlayer)
					{
						GUI.DrawTexture(new Rect((float)maxwidth * 0.5f - 250f, (float)maxheight * 0.5f - 250f, 1280f, 360f), instructionsXBox, ScaleMode.StretchToFill, true);
					}
					else
					{
						GUI.DrawTexture(new Rect((float)maxwidth * 0.5f - 250f, (float)maxheight * 0.5f - 250f, 1280f, 360f), instructionsPS3, ScaleMode.StretchToFill, true);
					}
				}
				else if (Application.platform == RuntimePlatform.WindowsPlayer)
				{
					GUI.DrawTexture(new Rect((float)maxwidth * 0.5f - 200f, (float)maxheight * 0.5f - 250f, 1066f, 320f), instructionsImage, ScaleMode.StretchToFill, true);
				}
				else
				{
					GUI.DrawTexture(new Rect((float)maxwidth * 0.5f - 200f, (float)maxheight * 0.5f - 250f, 1066f, 320f), instructionsImage, ScaleMode.StretchToFill, true);
				}
				GUI.enabled = true;
			}
			else
			{
				GUI.skin = normalSkin;
				GUI.Box(new Rect((float)maxwidth * 0.5f - 400f, (float)maxheight * 0.5f - 240f, 800f, 480f), instructionsImage);
			}
		}
		// The braces pair as follows. End reached while replaying runs the saveVideo, videoSaved,
		// non-ps3 and ps3 chain. End reached outside replay runs the else block further down. End
		// not reached draws nothing more.
		if (GUISettingss.isEndReached)
		{
			if (GUISettingss.isOnReplay)
			{
				// While a video is being saved, no buttons appear. The end of playback sets
				// videoSaved, so the Restart and Next Track box appears once saving stops.
				if (VideoControl.saveVideo)
				{
					if (Recorder.Instance.IsPlaybackEnded)
					{
						videoSaved = true;
					}
				}
				else if (videoSaved)
				{
					GUI.Box(new Rect((float)maxwidth * 0.5f - 200f, (float)maxheight * 0.5f - 100f, 400f, 200f), string.Empty);
					GUI.skin = leftSkin;
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 120f, (float)maxheight * 0.5f - 30f, 120f, 60f), "Restart"))
					{
						timecheck = false;
						videoSaved = false;
						Recorder.Instance.StartPlayback(true);
						startCounting = false;
						GUISettingss.isEndReached = false;
						timer = 0f;
						if (GUISettingss.multiplayer)
						{
							Application.LoadLevel("Game");
						}
						else
						{
							StartCoroutine_Auto(gameManager.RestartLevel());
						}
						isTimeBeaten = false;
					}
					GUI.skin = rightSkin;
					if (GUI.Button(new Rect((float)maxwidth * 0.5f + 0f, (float)maxheight * 0.5f - 30f, 120f, 60f), "Next Track"))
					{
						timecheck = false;
						GUISettingss.listIndex++;
						supLimit = 0;
						if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
						{
							supLimit = GUISettingss.trackList.Length;
						}
						else if (GUISettingss.trackType == Track.ONLINE_TYPE)
						{
							supLimit = GUISettingss.onlineTrackList.Length;
						}
						else if (GUISettingss.trackType == Track.PS3_TYPE)
						{
							supLimit = GUISettingss.ps3TrackList.Length;
						}
						else
						{
							supLimit = GUISettingss.customTrackList.Length;
						}
						if (GUISettingss.listIndex >= supLimit)
						{
							GUISettingss.listIndex = 0;
						}
						if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
						{
							GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
						}
						else if (GUISettingss.trackType == Track.ONLINE_TYPE)
						{
							GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
						}
						else if (GUISettingss.trackType == Track.PS3_TYPE)
						{
							GUISettingss.trackName = GUISettingss.ps3TrackList[GUISettingss.listIndex];
						}
						else
						{
							GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
						}
						GUISettingss.isEndReached = false;
						Application.LoadLevel("Game");
					}
				}
			else if (!GUISettingss.ps3)
			{
				GUI.Box(new Rect((float)maxwidth * 0.5f - 250f, (float)maxheight - 150f, 500f, 160f), string.Empty);
				GUI.skin = leftSkin;
				if (GUI.Button(new Rect((float)maxwidth * 0.5f - 180f, (float)maxheight - 60f, 120f, 60f), "Restart"))
				{
					timecheck = false;
					videoSaved = false;
					startCounting = false;
					GUISettingss.isEndReached = false;
					timer = 0f;
					if (GUISettingss.multiplayer)
					{
						Application.LoadLevel("Game");
					}
					else
					{
						StartCoroutine_Auto(gameManager.RestartLevel());
					}
					isTimeBeaten = false;
				}
				GUI.skin = centralSkin;
				if (GUI.Button(new Rect((float)maxwidth * 0.5f - 60f, (float)maxheight - 60f, 120f, 60f), "Save Video"))
				{
					videoSaved = false;
					VideoControl.saveVideo = true;
					startCounting = false;
					StartCoroutine_Auto(gameManager.PrepareForReplay());
					isTimeBeaten = false;
					GUISettingss.isOnReplay = true;
					StartCoroutine_Auto(StopPlay(false));
				}
				GUI.skin = rightSkin;
				if (GUI.Button(new Rect((float)maxwidth * 0.5f + 60f, (float)maxheight - 60f, 120f, 60f), "Next Track"))
				{
					timecheck = false;
					GUISettingss.listIndex++;
					supLimit = 0;
					if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
					{
						supLimit = GUISettingss.trackList.Length;
					}
					else if (GUISettingss.trackType == Track.ONLINE_TYPE)
					{
						supLimit = GUISettingss.onlineTrackList.Length;
					}
					else if (GUISettingss.trackType == Track.PS3_TYPE)
					{
						supLimit = GUISettingss.ps3TrackList.Length;
					}
					else
					{
						supLimit = GUISettingss.customTrackList.Length;
					}
					if (GUISettingss.listIndex >= supLimit)
					{
						GUISettingss.listIndex = 0;
					}
					if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
					{
						GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
					}
					else if (GUISettingss.trackType == Track.ONLINE_TYPE)
					{
						GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
					}
					else if (GUISettingss.trackType == Track.PS3_TYPE)
					{
						GUISettingss.trackName = GUISettingss.ps3TrackList[GUISettingss.listIndex];
					}
					else
					{
						GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
					}
					GUISettingss.isEndReached = false;
					Application.LoadLevel("Game");
				}
				GUI.skin = leftSkin;
				// From their use here, playbackImgs holds play at 0, pause at 1 and stop at 2.
				if (GUI.Button(new Rect((float)maxwidth * 0.5f - 90f, (float)maxheight - 130f, 90f, 60f), playbackImgs[2]))
				{
					Recorder.Instance.StopPlayBack();
				}
				GUI.skin = rightSkin;
				if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
				{
					if (GUI.Button(new Rect((float)maxwidth * 0.5f, (float)maxheight - 130f, 90f, 60f), playbackImgs[0]))
					{
						Recorder.Instance.StartPlayback(true);
					}
				}
				else if (GUI.Button(new Rect((float)maxwidth * 0.5f, (float)maxheight - 130f, 90f, 60f), playbackImgs[1]))
				{
					Recorder.Instance.PausePlayBack();
				}
			}
			else
			{
				// Each one-item grid receives navRef minus its offset, so only the grid whose
				// offset equals navRef shows as selected. A grid returns its input unless picked,
				// so navRef survives the chain. For example, with navRef 2 the grids receive 2, 1
				// and 0, and only Next Track is lit.
				if (GUINavegation.paused)
				{
					GUI.enabled = false;
				}
				GUI.skin = leftSkinPS3;
				navRef = GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f - 270f, (float)maxheight * 0.5f - 100f, 180f, 96f), navRef, new string[1] { "Restart" }, 1);
				GUI.skin = centralSkinPS3;
				if (Recorder.Instance.IsPause || Recorder.Instance.IsStopping)
				{
					navRef = 1 + GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f - 90f, (float)maxheight * 0.5f - 100f, 180f, 96f), navRef - 1, new string[1] { "Play" }, 1);
				}
				else
				{
					navRef = 1 + GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f - 90f, (float)maxheight * 0.5f - 100f, 180f, 96f), navRef - 1, new string[1] { "Pause" }, 1);
				}
				GUI.skin = rightSkinPS3;
				navRef = 2 + GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f + 90f, (float)maxheight * 0.5f - 100f, 180f, 96f), navRef - 2, new string[1] { "Next Track" }, 1);
				GUI.enabled = true;
			}
		}
		else
		{
			// Runs when the end is reached outside replay.
			int yOffset = 0;
			if (GUISettingss.ps3)
			{
				if (GUISettingss.gameMode == 2)
				{
					yOffset = -68;
				}
				if (GUINavegation.paused)
				{
					GUI.enabled = false;
				}
				GUI.skin = leftSkinPS3;
				navRef = GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f - 270f, (float)maxheight * 0.5f + 20f + (float)yOffset, 180f, 96f), navRef, new string[1] { "Restart" }, 1);
				GUI.skin = centralSkinPS3;
				navRef = 1 + GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f - 90f, (float)maxheight * 0.5f + 20f + (float)yOffset, 180f, 96f), navRef - 1, new string[1] { "Replay" }, 1);
				GUI.skin = rightSkinPS3;
				navRef = 2 + GUI.SelectionGrid(new Rect((float)maxwidth * 0.5f + 90f, (float)maxheight * 0.5f + 20f + (float)yOffset, 180f, 96f), navRef - 2, new string[1] { "Next Track" }, 1);
				GUI.enabled = true;
				// The message is drawn twice, black first and offset by 2, to form a shadow.
				// DisplayMessage runs for both draws, and winCounted prevents a double count.
				GUI.Label(new Rect((float)maxwidth * 0.5f - 198f, (float)maxheight * 0.5f - 138f + (float)yOffset, 400f, 150f), DisplayMessage(), messageBlackPS3);
				GUI.Label(new Rect((float)maxwidth * 0.5f - 200f, (float)maxheight * 0.5f - 140f + (float)yOffset, 400f, 150f), DisplayMessage(), messageSTylePS3);
				// UpdateTrackTime is started on every repaint, and timecheck makes every run after
				// the first return at once.
				if (GUISettingss.gameMode == 0)
				{
					StartCoroutine_Auto(UpdateTrackTime());
				}
			}
			else
			{
				if (GUISettingss.gameMode == 2)
				{
					yOffset = -35;
				}
				if (GUISettingss.trackType == Track.ONLINE_TYPE)
				{
					GUI.Box(new Rect((float)maxwidth * 0.5f - 300f, (float)maxheight * 0.5f - 190f + (float)yOffset, 600f, 350f), string.Empty);
				}
				if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
				{
					GUI.Box(new Rect((float)maxwidth * 0.5f - 300f, (float)maxheight * 0.5f - 190f + (float)yOffset, 600f, 300f), string.Empty);
				}
				if (GUISettingss.trackType == Track.CUSTOM_TYPE)
				{
					GUI.Box(new Rect((float)maxwidth * 0.5f - 300f, (float)maxheight * 0.5f - 190f + (float)yOffset, 600f, 300f), string.Empty);
				}
				if (GUISettingss.trackType == Track.PS3_TYPE)
				{
					GUI.Box(new Rect((float)maxwidth * 0.5f - 300f, (float)maxheight * 0.5f - 190f + (float)yOffset, 600f, 300f), string.Empty);
				}
				// In an online match, the end message shows until a choice is made, then
				// GUIQuabetix.msgstring.
				if (showEndButtons)
				{
					GUI.Label(new Rect((float)maxwidth * 0.5f - 200f, (float)maxheight * 0.5f - 140f, 400f, 300f), DisplayMessage(), messageSTyle);
				}
				else
				{
					GUI.Label(new Rect((float)maxwidth * 0.5f - 200f, (float)maxheight * 0.5f - 70f, 400f, 200f), GUIQuabetix.msgstring, messageSTyle);
				}
				if (GUISettingss.gameMode == 0)
				{
					StartCoroutine_Auto(UpdateTrackTime());
				}
				if (GUIQuabetix.loggedin)
				{
					// Only the endController side gets the buttons; the other side sees the wait
					// prompt from DisplayMessage.
					if (showEndButtons && GUIQuabetix.endController)
					{
						GUI.skin = leftSkin;
						if (GUI.Button(new Rect((float)maxwidth * 0.5f - 120f, (float)maxheight * 0.5f - 20f + (float)yOffset, 120f, 60f), "Same Track"))
						{
							GUIQuabetix.restartGame = true;
							showEndButtons = false;
							GUIQuabetix.msgstring = "Exchanging track information\n\nPlease wait?";
						}
						GUI.skin = rightSkin;
						// listIndex is advanced and wrapped as in GoToNextTrack, but trackName is
						// not set here; GatewayToNext is called instead.
						if (GUI.Button(new Rect((float)maxwidth * 0.5f + 0f, (float)maxheight * 0.5f - 20f + (float)yOffset, 120f, 60f), "Next Track"))
						{
							GUISettingss.listIndex++;
							supLimit = 0;
							if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
							{
								supLimit = GUISettingss.trackList.Length;
							}
							else if (GUISettingss.trackType == Track.ONLINE_TYPE)
							{
								supLimit = GUISettingss.onlineTrackList.Length;
							}
							else if (GUISettingss.trackType == Track.PS3_TYPE)
							{
								supLimit = GUISettingss.ps3TrackList.Length;
							}
							else
							{
								supLimit = GUISettingss.customTrackList.Length;
							}
							if (GUISettingss.listIndex >= supLimit)
							{
								GUISettingss.listIndex = 0;
							}
							GUIQuabetix.instance.GatewayToNext();
							showEndButtons = false;
							GUIQuabetix.msgstring = "Exchanging track information\n\nPlease wait?";
						}
					}
				}
				else
				{
					GUI.skin = leftSkin;
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 240f, (float)maxheight * 0.5f - 20f + (float)yOffset, 120f, 60f), "Restart"))
					{
						timecheck = false;
						videoSaved = false;
						startCounting = false;
						GUISettingss.isEndReached = false;
						timer = 0f;
						if (GUISettingss.multiplayer)
						{
							Application.LoadLevel("Game");
						}
						else
						{
							StartCoroutine_Auto(gameManager.RestartLevel());
						}
						isTimeBeaten = false;
					}
					GUI.skin = centralSkin;
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 120f, (float)maxheight * 0.5f - 20f + (float)yOffset, 120f, 60f), "Replay"))
					{
						videoSaved = false;
						startCounting = false;
						StartCoroutine_Auto(gameManager.PrepareForReplay());
						isTimeBeaten = false;
						GUISettingss.isOnReplay = true;
						StartCoroutine_Auto(StopPlay(true));
					}
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 0f, (float)maxheight * 0.5f - 20f + (float)yOffset, 120f, 60f), "Save Video"))
					{
						videoSaved = false;
						VideoControl.saveVideo = true;
						startCounting = false;
						StartCoroutine_Auto(gameManager.PrepareForReplay());
						isTimeBeaten = false;
						GUISettingss.isOnReplay = true;
						StartCoroutine_Auto(StopPlay(false));
					}
					GUI.skin = rightSkin;
					if (GUI.Button(new Rect((float)maxwidth * 0.5f + 120f, (float)maxheight * 0.5f - 20f + (float)yOffset, 120f, 60f), "Next Track"))
					{
						timecheck = false;
						GUISettingss.listIndex++;
						supLimit = 0;
						if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
						{
							supLimit = GUISettingss.trackList.Length;
						}
						else if (GUISettingss.trackType == Track.ONLINE_TYPE)
						{
							supLimit = GUISettingss.onlineTrackList.Length;
						}
						else if (GUISettingss.trackType == Track.PS3_TYPE)
						{
							supLimit = GUISettingss.ps3TrackList.Length;
						}
						else
						{
							supLimit = GUISettingss.customTrackList.Length;
						}
						if (GUISettingss.listIndex >= supLimit)
						{
							GUISettingss.listIndex = 0;
						}
						if (GUISettingss.trackType == Track.ORIGINAL_TYPE)
						{
							GUISettingss.trackName = GUISettingss.trackList[GUISettingss.listIndex];
						}
						else if (GUISettingss.trackType == Track.ONLINE_TYPE)
						{
							GUISettingss.trackName = GUISettingss.onlineTrackList[GUISettingss.listIndex];
						}
						else if (GUISettingss.trackType == Track.PS3_TYPE)
						{
							GUISettingss.trackName = GUISettingss.ps3TrackList[GUISettingss.listIndex];
						}
						else
						{
							GUISettingss.trackName = GUISettingss.customTrackList[GUISettingss.listIndex];
						}
						GUISettingss.isEndReached = false;
						Application.LoadLevel("Game");
					}
				}
			}
			// The star row shows for online tracks in modes 0 and 1 when GUISettingss.ps3 is not
			// set and rating is above -1. Invisible buttons over the stars exist only until a
			// rating is accepted.
			if (!(rating <= -1f) && GUISettingss.trackType == Track.ONLINE_TYPE && GUISettingss.gameMode < 2 && !GUISettingss.ps3)
			{
				if (!rated)
				{
					GUI.Label(new Rect((float)maxwidth * 0.5f - 57f, (float)maxheight * 0.5f + 60f, 200f, 30f), "Rate this Track");
				}
				GUI.skin = emptySkin;
				GUI.Box(new Rect((float)maxwidth * 0.5f - 75f, (float)maxheight * 0.5f + 90f, 30f, 30f), stars[0]);
				GUI.Box(new Rect((float)maxwidth * 0.5f - 45f, (float)maxheight * 0.5f + 90f, 30f, 30f), stars[1]);
				GUI.Box(new Rect((float)maxwidth * 0.5f - 15f, (float)maxheight * 0.5f + 90f, 30f, 30f), stars[2]);
				GUI.Box(new Rect((float)maxwidth * 0.5f + 15f, (float)maxheight * 0.5f + 90f, 30f, 30f), stars[3]);
				GUI.Box(new Rect((float)maxwidth * 0.5f + 45f, (float)maxheight * 0.5f + 90f, 30f, 30f), stars[4]);
				if (!rated)
				{
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 75f, (float)maxheight * 0.5f + 90f, 30f, 30f), string.Empty))
					{
						StartCoroutine_Auto(SetRating(1));
					}
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 45f, (float)maxheight * 0.5f + 90f, 30f, 30f), string.Empty))
					{
						StartCoroutine_Auto(SetRating(2));
					}
					if (GUI.Button(new Rect((float)maxwidth * 0.5f - 15f, (float)maxheight * 0.5f + 90f, 30f, 30f), string.Empty))
					{
						StartCoroutine_Auto(SetRating(3));
					}
					if (GUI.Button(new Rect((float)maxwidth * 0.5f + 15f, (float)maxheight * 0.5f + 90f, 30f, 30f), string.Empty))
					{
						StartCoroutine_Auto(SetRating(4));
					}
					if (GUI.Button(new Rect((float)maxwidth * 0.5f + 45f, (float)maxheight * 0.5f + 90f, 30f, 30f), string.Empty))
					{
						StartCoroutine_Auto(SetRating(5));
					}
				}
			}
		}
		}
		RenderTexture.active = null;
	}

	/// <summary>
	/// Window callback for GUI.Window id 50. Ok logs out of an online session if there is one, then
	/// loads Settings. DragWindow with no rect lets the whole window be dragged.
	/// </summary>
	public virtual void DisplayLoadingErrorWindow(int windowID)
	{
		GUI.Label(new Rect(20f, 50f, 360f, 200f), "The track " + GUISettingss.trackName + " requires a new version of Motorbike, please Update to the newest version");
		if (GUI.Button(new Rect(150f, 120f, 100f, 60f), "Ok"))
		{
			if (GUIQuabetix.loggedin)
			{
				StartCoroutine_Auto(GUIQuabetix.instance.Logout());
			}
			Application.LoadLevel("Settings");
		}
		GUI.DragWindow();
	}

	/// <summary>
	/// Minutes, seconds and hundredths, each truncated to two digits: 125.5 gives 2, 5 and 50, so
	/// "02:05:50". It also writes the minutes, seconds and fracSec fields.
	/// </summary>
	public virtual string FormatTime(float dataTime)
	{
		minutes = (int)(dataTime * 0.016666668f);
		seconds = (int)(dataTime % 60f);
		fracSec = (int)((dataTime - Mathf.Floor(dataTime)) * 100f);
		return string.Format("{0:00}:{1:00}:{2:00}", minutes, seconds, fracSec);
	}

	/// <summary>
	/// When logged in, it clears receivedHash on every call and returns null while neither winner
	/// is set. Offline, mode 0 reports the time, mode 1 a fixed line, and mode 2 puts Winner and
	/// Loser apart with blank lines; other cases return empty.
	/// </summary>
	public virtual string DisplayMessage()
	{
		if (GUIQuabetix.loggedin)
		{
			string prompt = null;
			GUIQuabetix.receivedHash = string.Empty;
			if (GUIQuabetix.endController)
			{
				prompt = "Please select a track to play.";
			}
			else
			{
				prompt = "Please wait for " + GUIQuabetix.opponent + "\n\nto decide which track to play.";
			}
			if (EndSensor.winner == 1)
			{
				if (!winCounted)
				{
					winCounted = true;
					GUIQuabetix.wins1++;
				}
				return "You are the Winner\n\n" + prompt;
			}
			if (EndSensor.winner == 2)
			{
				if (!winCounted)
				{
					winCounted = true;
					GUIQuabetix.wins2++;
				}
				return GUIQuabetix.opponent + " is the Winner\n\n" + prompt;
			}
			return null;
		}
		if (GUISettingss.gameMode == 0)
		{
			// isTimeBeaten is set by UpdateTrackTime, which the caller starts after drawing this
			// message, so the new-best text appears from the next repaint.
			return isTimeBeaten ? ("Track Completed\n\nNew best time: " + FormatTime(timer)) : ("Track Completed" + bestonline);
		}
		if (GUISettingss.gameMode == 1)
		{
			return "Track Completed\n\nCongratulations!";
		}
		if (GUISettingss.gameMode == 2)
		{
			if (EndSensor.winner == 1)
			{
				return "Winner\n\n\n\n\n\nLoser";
			}
			if (EndSensor.winner == 2)
			{
				return "Loser\n\n\n\n\n\nWinner";
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Entries are "name|time" strings, and the first exact name match wins. For example, a current
	/// track named A with the row "A|45.2" yields 45.2. With no match, the index stays at the list
	/// length and 6000 is returned.
	/// </summary>
	public virtual float GetTrackTime()
	{
		string entryName = string.Empty;
		trackTimeIndex = GUISettingss.trackTimeList.length;
		for (int i = 0; i < GUISettingss.trackTimeList.length; i++)
		{
			entryName = ((string)GUISettingss.trackTimeList[i]).Split("|"[0])[0];
			if (entryName.Equals(GUISettingss.trackName))
			{
				trackTimeIndex = i;
				break;
			}
		}
		return (trackTimeIndex >= GUISettingss.trackTimeList.length) ? 6000f : UnityBuiltins.parseFloat(((string)GUISettingss.trackTimeList[trackTimeIndex]).Split("|"[0])[1]);
	}

	/// <summary>
	/// Runs once per finish; timecheck blocks the repeated calls from OnGUI.
	/// </summary>
	public virtual IEnumerator UpdateTrackTime()
	{
		if (timecheck)
		{
			yield break;
		}
		timecheck = true;
		// The stored time changes only when strictly faster. Because bestTime starts at 6000 when
		// there is no record, any first finish under 6000 is stored.
		if (timer < bestTime)
		{
			bestTime = timer;
			if (trackTimeIndex == GUISettingss.trackTimeList.length) GUISettingss.trackTimeList.Push(string.Empty); // a track's first time
			GUISettingss.trackTimeList[trackTimeIndex] = GUISettingss.trackName + "|" + timer.ToString();
			isTimeBeaten = true;
		}
		// Custom tracks are not sent to the server.
		if (GUISettingss.trackType != Track.CUSTOM_TYPE)
		{
			// The time text plus a fixed suffix is hashed and sent with the escaped track name.
			// The reply is parsed as a time for the all-players best, and a failed request leaves
			// bestonline empty.
			string hash = Md5.Md5Sum(timer.ToString() + "HASH_SALT_PLACEHOLDER");
			WWW gettime = new WWW("http://www.trackserver.example/Motorbike/GetTime.php?Track=" + WWW.EscapeURL(GUISettingss.trackName.Replace(" ", "_")) + "&Time=" + timer + "&Hash=" + hash);
			yield return gettime;
			bestonline = ((!(gettime.error != null)) ? ("\n\nAll Players Best: " + FormatTime(UnityBuiltins.parseFloat(gettime.text))) : string.Empty);
		}
	}

	/// <summary>
	/// The one-second gap separates stopping from restarting playback. withSound is false for video
	/// saving.
	/// </summary>
	public virtual IEnumerator StopPlay(bool withSound)
	{
		Recorder.Instance.StopPlayBack();
		yield return new WaitForSeconds(1f);
		Recorder.Instance.StartPlayback(withSound);
	}

	/// <summary>
	/// For each star i from 1 to 5: full if rating is above i minus 0.25, half if above i minus
	/// 0.75, otherwise empty. For example, 3.4 gives three full stars, a half and an empty one. The
	/// Y textures are used when GUISettingss.ps3 is set.
	/// </summary>
	public virtual void RatingToStars()
	{
		if (GUISettingss.ps3)
		{
			for (int i = 1; i < 6; i++)
			{
				if (rating > i - 0.25f)
				{
					stars[i - 1] = fullstarY;
				}
				else if (rating > i - 0.75f)
				{
					stars[i - 1] = halfstarY;
				}
				else
				{
					stars[i - 1] = emptystarY;
				}
			}
			return;
		}
		for (int j = 1; j < 6; j++)
		{
			if (rating > j - 0.25f)
			{
				stars[j - 1] = fullstar;
			}
			else if (rating > j - 0.75f)
			{
				stars[j - 1] = halfstar;
			}
			else
			{
				stars[j - 1] = emptystar;
			}
		}
	}

	/// <summary>
	/// Only spaces in the track name are replaced before it goes into the query. A failed request
	/// sets rating to -1, which hides the star row.
	/// </summary>
	public virtual IEnumerator GetRating()
	{
		string track = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(track + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.trackserver.example/Motorbike/GetRating.php?Track=" + track + "&Hash=" + hash);
		yield return getrating;
		rating = ((!(getrating.error != null)) ? UnityBuiltins.parseFloat(getrating.text) : (-1f));
		RatingToStars();
	}

	/// <summary>
	/// On success, it stores the returned average, marks the track rated, moves pad focus to Next
	/// Track, and adds the track to ratedTracks. On failure, rating becomes -1 and the star row
	/// hides.
	/// </summary>
	public virtual IEnumerator SetRating(int myRating)
	{
		string track = GUISettingss.trackName.Replace(" ", "_");
		string hash = Md5.Md5Sum(track + "HASH_SALT_PLACEHOLDER");
		WWW getrating = new WWW("http://www.trackserver.example/Motorbike/SetRating.php?Track=" + track + "&Rating=" + myRating + "&Hash=" + hash);
		yield return getrating;
		if (getrating.error != null)
		{
			rating = -1f;
		}
		else
		{
			rating = UnityBuiltins.parseFloat(getrating.text);
			rated = true;
			navRef = 2;
			GUISettingss.ratedTracks.Push(GUISettingss.trackName);
		}
		RatingToStars();
	}

	/// <summary>
	/// Each flag is set when the fetched text contains its word. On a request error both flags keep
	/// the false set in Start.
	/// </summary>
	public virtual IEnumerator GetSocialStatus()
	{
		WWW getsocial = new WWW("http://www.socialfeed.example/Motorbike/socialdesktop.txt");
		yield return getsocial;
		if (!string.IsNullOrEmpty(getsocial.error))
		{
			yield break;
		}
		if (getsocial.text.IndexOf("facebook") > -1)
		{
			facebook = true;
		}
		if (getsocial.text.IndexOf("twitter") > -1)
		{
			twitter = true;
		}
	}

	public virtual void Main()
	{
	}
}
