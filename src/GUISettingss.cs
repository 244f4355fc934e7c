/*
 * Runs the pre-race menu and holds game-wide settings in public static fields. Update reads mouse,
 * keyboard and gamepad input, moves focus between four side-by-side panels (rider and bike, track,
 * options, online or second rider) and starts coroutines. OnGUI draws those panels into the
 * capturedGUI render texture during Repaint and writes each control's result back into the same
 * fields. UpdateTrackImage loads the selected track and its thumbnail, downloading online tracks
 * that have no local copy, and GetRating fetches online ratings. A search over the online list
 * runs on a worker thread and hands its result back to Update through searchEnded.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;
using System.Threading;
using UnityScript.Lang;

[System.Serializable]
public class GUISettingss : MonoBehaviour
{
	public GUISkin skinOnlineList;
	public GUISkin skinOnlineStatus;
	/// <summary>
	/// Time of the latest click on the highlighted friend row, or of the latest change of
	/// selection; a second click within 1.8 seconds of it sends an invitation.
	/// </summary>
	private float lastClick = 0;
	/// <summary>
	/// Time the latest invitation was sent; OnGUI cancels a pending invitation once it is older
	/// than 120 seconds.
	/// </summary>
	private float inviteTime;
	/// <summary>
	/// Becomes true the first time a pending invitation times out, and OnGUI then shows a message
	/// saying the proxy option is on; nothing in this class sets it back to false.
	/// </summary>
	[System.NonSerialized]
	public static bool proxyUse = false;
	
	[System.NonSerialized]
	public static bool retrace = false;
	[System.NonSerialized]
	public static bool lineEnded;
	[System.NonSerialized]
	public static bool isLineEdit = true;
	[System.NonSerialized]
	public static bool isObjectInstanced = false;
	[System.NonSerialized]
	public static float maxCubeHeight = 1200f;
	[System.NonSerialized]
	public static float maxLineHeight = 1200f;
	[System.NonSerialized]
	public static float lineWidth = 100;
	[System.NonSerialized]
	public static float blockSize = 160.0f;
	[System.NonSerialized]
	public static float deltaObjectPos = 20.0f;
	[System.NonSerialized]
	public static float maxObstacleAngle = 30f;
	[System.NonSerialized]
	public static float obstacleRotation = 22.5f;
	[System.NonSerialized]
	public static float gridSeparation = 50f;
	[System.NonSerialized]
	public static Rect objectsWindowRect;
	[System.NonSerialized]
	public static bool isSaving = false;
	[System.NonSerialized]
	public static bool isLoading = false;
	[System.NonSerialized]
	public static bool isHelping = false;
	[System.NonSerialized]
	public static bool isTakingImage = false;
	[System.NonSerialized]
	public static int maximumTotalWeight = 110;
	[System.NonSerialized]
	public static bool isLoadingFiles = false;
	[System.NonSerialized]
	public static Array selectedObjects;
	[System.NonSerialized]
	public static float minCamPosZ = -600f;
	[System.NonSerialized]
	public static float maxCamPosZ = -3100f;
	[System.NonSerialized]
	public static float limCamPosX = 2250f;
	[System.NonSerialized]
	public static float limCamPosY = 1300f;
	[System.NonSerialized]
	public static float cameraSpeed = 400f;
	/// <summary>
	/// Real name of the selected track, with spaces. UpdateTrackImage and its helpers overwrite it
	/// on each selection, GetIndexFromName looks it up to restore listIndex, and IsTrackCompleted
	/// compares record names against it.
	/// </summary>
	[System.NonSerialized]
	public static string trackName = "01 - Basics_Bumps";
	[System.NonSerialized]
	public static bool isTerrainLoaded;
	[System.NonSerialized]
	public static float birdLimitX = 3000f;
	[System.NonSerialized]
	public static float birdLimitY = 1400f;
	[System.NonSerialized]
	public static float birdLimitZ = 1500f;
	[System.NonSerialized]
	public static bool isGhostByke = false;
	[System.NonSerialized]
	public static int currentTotalWeight = 0;
	[System.NonSerialized]
	public static float volumeFX = 1;
	[System.NonSerialized]
	public static float volumeBG = 0.5f;
	
	/// <summary>
	/// Labels for trackType 0, 1 and 2; trackType 3 selects ps3TrackList and has no label here.
	/// </summary>
	[System.NonSerialized]
	public static string[] trackTypes = {"Original", "Online", "Custom"};
	[System.NonSerialized]
	public static string player1 = string.Empty;
	[System.NonSerialized]
	public static string player2 = string.Empty;
	[System.NonSerialized]
	public static bool isPlayStarted = false;
	[System.NonSerialized]
	public static bool isPlayStarted2 = false;
	[System.NonSerialized]
	public static bool isCameraReady = false;
	[System.NonSerialized]
	public static bool isCameraReady2 = false;
	[System.NonSerialized]
	public static bool canPlay = false;
	[System.NonSerialized]
	public static bool isPilotCrashed = false;
	[System.NonSerialized]
	public static bool isPilot2Crashed = false;
	[System.NonSerialized]
	public static bool isEndReached = false;
	/// <summary>
	/// Index into terrains, 0 to 3. Loading a track overwrites it with that track's terrainIndex,
	/// so a manual choice holds only until the next track loads.
	/// </summary>
	[System.NonSerialized]
	public static int selectedTerrain = 0;
	
	/// <summary>
	/// Per-player choices, index 0 for the first rider and 1 for the second. The menu wraps pilot
	/// at selPilot.Length (0 to 3), riderStyle after 3, bike after 1 and bikeStyle after 4, so
	/// stepping past the top returns to 0.
	/// </summary>
	[System.NonSerialized]
	public static int[] pilot = new int[2] {0, 0};
	[System.NonSerialized]
	public static int[] bike = new int[2] {0, 0};
	[System.NonSerialized]
	public static int[] riderStyle = new int[2] {0, 0};
	[System.NonSerialized]
	public static int[] bikeStyle = new int[2] {0, 0};
	/// <summary>
	/// Selects the list being browsed: 0 trackList, 1 onlineTrackList, 2 customTrackList, 3
	/// ps3TrackList. Update resets listIndex to 0 whenever it changes.
	/// </summary>
	[System.NonSerialized]
	public static int trackType = 0;
	[System.NonSerialized]
	public static string[] trackList;
	[System.NonSerialized]
	public static string[] onlineTrackList;
	[System.NonSerialized]
	public static string[] customTrackList;
	[System.NonSerialized]
	public static string[] ps3TrackList;
	/// <summary>
	/// Online entries as '|'-separated fields. UpdateTrackImage shows field 1 as the author, and
	/// SearchTracks matches the search text against fields 0 and 1, reading it at the same index as
	/// onlineTrackList.
	/// </summary>
	private string[] longOnlineTrackList;
	private string[] longPS3TrackList;
	/// <summary>
	/// Index into the list chosen by trackType; the slider, arrow buttons, keys and gamepad all
	/// move it and clamp it between 0 and the list's last index.
	/// </summary>
	[System.NonSerialized]
	public static int listIndex = 0;
	[System.NonSerialized]
	public static Vector3 checkpoint = new Vector3(0,0,0);
	[System.NonSerialized]
	public static Quaternion checkpointR;
	[System.NonSerialized]
	public static Array checkpoints;
	[System.NonSerialized]
	public static bool classicControl;
	
	[System.NonSerialized]
	public static Vector3[] currentTrackPoints;
	[System.NonSerialized]
	public static bool startNewGame = true;
	[System.NonSerialized]
	public static bool showInstructions = true;
	[System.NonSerialized]
	public static bool showNavBar = true;
	[System.NonSerialized]
	public static bool showSetBar = true;
	
	[System.NonSerialized]
	public static GameObject radioStation;
	/// <summary>
	/// Panel shown in the centre: 0 rider and bike, 1 track, 2 options, 3 online or second rider.
	/// The panel row's offset is (settingsGroup-1) times -550, or -650 on ps3, so group 1 sits at 0
	/// and group 3 at -1100.
	/// </summary>
	[System.NonSerialized]
	public static int settingsGroup = 1;
	/// <summary>
	/// Narrowest screen width drawn at natural size; on a narrower screen OnGUI scales every
	/// control down so this width fits.
	/// </summary>
	[System.NonSerialized]
	public static int widthLimit = 1280;
	
	/// <summary>
	/// Cleared while an online track download is pending and set when a track loads; navigation and
	/// the launch button check it.
	/// </summary>
	[System.NonSerialized]
	public static bool isOnlineTrackLoaded = true;
	/// <summary>
	/// Same role as isOnlineTrackLoaded for the ps3 list; loading an original or custom track sets
	/// both flags.
	/// </summary>
	[System.NonSerialized]
	public static bool isPS3TrackLoaded = true;
	[System.NonSerialized]
	public static Array ratedTracks = new Array();
	/// <summary>
	/// Records as strings whose first '|' field is a track name; a matching name marks that track
	/// completed in its thumbnail. Start creates the list only when it is null, so records survive
	/// reloading the scene.
	/// </summary>
	[System.NonSerialized]
	public static Array trackTimeList;
	/// <summary>
	/// When true, the login buttons are greyed and the track image button cannot be clicked.
	/// </summary>
	[System.NonSerialized]
	public static bool disabled = false;
	[System.NonSerialized]
	public static bool hideoptions = false;
	
	[System.NonSerialized]
	public static bool activateProxyUse = false;

	/// <summary>
	/// Size of the virtual canvas OnGUI lays out on: 1024 by 1024 on ps3, otherwise the screen size
	/// or the scaled size for narrow screens.
	/// </summary>
	private float maxheight, maxwidth;

	public GUISkin skintop;
	public GUISkin skinmiddle;
	public GUISkin skinbottom;
	public GUISkin skinrest;
	public GUISkin skinleft;
	public GUISkin skincenter;
	public GUISkin skinright;
	public GUISkin skinImage;
	public GUISkin skinArrowLeft;
	public GUISkin skinArrowRight;
	public GUISkin emptySkin;
	public GUISkin skintitle;
	public Texture2D noImage;
	public Texture2D loadingImage;
	public Texture2D checkedImage;
	public RenderTexture rendTexture;
	public RenderTexture rendTexture2;
	
	public GUISkin skinleftPS3;
	public GUISkin skincenterPS3;
	public GUISkin skinrightPS3;
	public GUISkin skintopPS3;
	public GUISkin skinmiddlePS3;
	public GUISkin skinbottomPS3;
	public GUISkin skinrestPS3;
	public GUISkin skinTracksPS3;
	public Texture2D frameImage;

	[System.NonSerialized]
	public static bool firstTime;
	[System.NonSerialized]
	public static Track track;

	[System.NonSerialized]
	public static bool multiplayer;
	[System.NonSerialized]
	public static Vector3 checkpoint2 = new Vector3(0,0,0);
	[System.NonSerialized]
	public static Quaternion checkpointR2;
	[System.NonSerialized]
	public static Array checkpoints2;

	private string trackAuthor= string.Empty;
	/// <summary>
	/// Four terrain names; the terrain picker draws them as three SelectionGrids of one, two and
	/// one rows.
	/// </summary>
	private string[] terrains = {"Spring", "Summer", "Fall", "Winter"};
	private Texture2D trackImage;
	/// <summary>
	/// Float slider value. Update compares it with prevTrackSliderPos each frame to tell a moving
	/// slider from one that has settled, and floors it into listIndex.
	/// </summary>
	private float trackSliderPos;
	private float trackSliderMaxPos;
	private float prevTrackSliderPos;
	/// <summary>
	/// True once the thumbnail for listIndex has loaded, false while the slider moves. The arrows,
	/// the launch button and the gamepad launch all require it.
	/// </summary>
	private bool isImageLoaded;
	private bool isOnlineListLoaded;
	private bool isPS3ListLoaded;
	private bool isTrackFound;
	private int previousTrackType;
	private float rating;
	private int votes;
	/// <summary>
	/// Loop counter kept as a field and shared by IsTrackCompleted, ResetCompletedTrack and
	/// RatingToStars; each sets it before its loop.
	/// </summary>
	private int i = 0;
	/// <summary>
	/// Collects matching entries in SearchTracks before they are copied into onlineTrackList.
	/// </summary>
	private Array resultsArray = new Array();
	/// <summary>
	/// Bound to the search field. Update starts a search when it differs from prevTrackSearch, and
	/// the worker reads prevTrackSearch, so typing during a search does not change the running one.
	/// </summary>
	private string trackSearch = string.Empty;
	private string prevTrackSearch = string.Empty;
	private string[] searchArr;
	private int searchIndex;
	/// <summary>
	/// isSearching keeps Update from starting a second search. searchEnded is set by the worker and
	/// cleared by Update, which then starts UpdateTrackImage on the main thread.
	/// </summary>
	private bool isSearching = false;
	private bool searchEnded = false;
	private string recordTrackName;
	private Thread searchThread;
	private string trackRanking;
	private string hash;
	private WWW getrating;
	[System.NonSerialized]
	public static bool isOnReplay;
	private string displayTrackName = string.Empty;
	private char firstChar;
	private int char2Int;
	/// <summary>
	/// Set by the arrow buttons and cleared when the track loads or the rating arrives. While it is
	/// set, Update ignores slider changes, so the arrow's own load is not repeated from the slider.
	/// </summary>
	private bool isButtonPressed = false;
	/// <summary>
	/// Set by LoadTrackList; GetIndexFromName and GetRating wait on it before reading the online
	/// list.
	/// </summary>
	private bool isAllLoaded = false;
	private bool isAllLoadedPs3 = false;
	private string[] selMode = {"Single Player", "Cooperative", "Competitive"};
	[System.NonSerialized]
	public static int gameMode;
	/// <summary>
	/// Current horizontal offset in pixels of the panel row; AnimateGroup eases it toward the
	/// target for settingsGroup.
	/// </summary>
	private int groupOffset;
	private int prevGroup;
	/// <summary>
	/// Lets one horizontal wheel gesture switch only one panel; it rearms when the delta falls
	/// between -1 and 1.
	/// </summary>
	private bool scrollreleased;
	/// <summary>
	/// Set when the pointer enters the left or right screen edge and switches panels, and cleared
	/// when it returns to the middle 80 percent, so one visit to an edge switches once.
	/// </summary>
	private bool mousehotareas = false;
	/// <summary>
	/// Gamepad focus on ps3. -1 means no control has focus and left/right switch panels. The
	/// up/down handlers use 0 rider buttons, 2 bike, 3 track type, 4 track list, 5 terrain, 6 game
	/// mode, 7 sound volume, 8 music volume, 9 options and 10 the second rider's buttons.
	/// </summary>
	[System.NonSerialized]
	public static int navRef;
	/// <summary>
	/// Highlighted option under focus 9: 0 night mode, 1 instructions, 2 faster render, 3 classic
	/// control.
	/// </summary>
	private int optRef = 0;
	/// <summary>
	/// Highlighted rider button: 0 Rider, 1 Outfit, 2 Bike, 3 Color; but2Ref does the same for the
	/// second rider.
	/// </summary>
	private int butRef  = 0;
	private int but2Ref  = 0;
	private string[] selPilot = {"Jason", "Ryan", "Zoe", "Kate"};
	private string[] selBike = {"Trials", "Enduro"};
	/// <summary>
	/// Edge flags for the D-pad and arrow keys. A press acts only while its flag is true, and the
	/// flag returns to true only when every relevant direction is released, so holding a direction
	/// acts once.
	/// </summary>
	private bool bodyLeanZero = true;
	private bool bodyLeanVertZero = true;
	/// <summary>
	/// Frames an up or down direction has been held after its first step. Past 50 it repeats each
	/// frame, past 200 it moves ten entries per frame, and on release past 50 the final entry's
	/// image and rating load.
	/// </summary>
	private int scrollcount = 0;
	[System.NonSerialized]
	public static bool fastRender;
	[System.NonSerialized]
	public static bool fasterRender;
	[System.NonSerialized]
	public static bool nightMode;
	
	[System.NonSerialized]
	public static Vector2 trackScrollPos;
	
	/// <summary>
	/// True while GetRating runs; new rating requests, gamepad type changes and gamepad list steps
	/// wait until it clears.
	/// </summary>
	public bool isDownloadingRating = false;
	
	[System.NonSerialized]
	public static bool isTrackOfNewVersion = false;
	
	[System.NonSerialized]
	public static bool lite = false;
	[System.NonSerialized]
	public static bool ps3 = false;
	
	public Texture2D[] stars;
	public Texture2D emptystar;
	public Texture2D halfstar;
	public Texture2D fullstar;
	
	/// <summary>
	/// Target texture that OnGUI draws the whole menu into.
	/// </summary>
	public RenderTexture capturedGUI;
	
	public GUINavegation guiNav;
	
	[System.NonSerialized]
	public static bool gamePad = false;

	/// <summary>
	/// Resets the menu state for a fresh visit (focus, panel offset, flags, a blank thumbnail),
	/// then loads the track lists and syncs the slider to listIndex.
	/// </summary>
	public virtual void Start () {
		// While GUIAbout.unlocked is false the username field is reset to the literal "Username".
		if (!GUIAbout.unlocked)
			GUIQuabetix.username = "Username";
		
		firstTime = true;
		
		// The row starts already at its target offset, and with prevGroup equal Update does not
		// animate on the first frame. For example settingsGroup 2 gives -550, or -650 on ps3.
		prevGroup = settingsGroup;
		if (ps3)
			groupOffset = (settingsGroup-1)*(-650);
		else
			groupOffset = (settingsGroup-1)*(-550);
		scrollreleased = true;
		mousehotareas = false;
		navRef = -1;
		optRef = 0;
		butRef = 0;
		but2Ref = 0;
		
		if(trackTimeList == null)
			trackTimeList = new Array();
		
		isOnReplay = false;
		isAllLoaded = false;
		isAllLoadedPs3 = false;
		
		// Blank 200 by 150 texture shown until UpdateTrackImage loads a real thumbnail.
		trackImage = new Texture2D(200,150);
		Screen.showCursor = true;
		isImageLoaded = true;
		isOnlineListLoaded = false;
		isPS3ListLoaded = false;
		
		LoadTrackList();

		trackSliderPos = listIndex;
		// Matching previousTrackType keeps Update from seeing a type change on its first frame,
		// which would reset listIndex to 0 and lose the restored selection.
		previousTrackType = trackType;
		
		isDownloadingRating = false;
		scrollcount = 0;
	}
	
	/// <summary>
	/// Runs once per frame. It starts and collects searches, keeps the slider and listIndex in step
	/// and loads images when the slider settles. On ps3 it also drives all gamepad and arrow-key
	/// navigation, and then it checks the mouse edge areas and the panel animation.
	/// </summary>
	public virtual void Update () {
		// Starts the search on a worker thread when the text changed, only on the online list and
		// only when no search is running.
		if (trackType == 1 && !isSearching && !prevTrackSearch.Equals(trackSearch)) {
			isSearching = true;
			prevTrackSearch = trackSearch;
			if(searchThread != null)
				searchThread.Abort();
			searchThread = new Thread(this.SearchTracks);
			searchThread.Start();
		}
		
		// Collects a finished search here on the main thread, because starting a coroutine is a
		// Unity call.
		if(searchEnded) {
			searchEnded = false;
			
			if(onlineTrackList.Length > 0)
				StartCoroutine(UpdateTrackImage());
		}
		
		// The slider range is the last index of the current list; with 25 online tracks the slider
		// runs from 0 to 24.
		if(trackType == 0)
			trackSliderMaxPos = trackList.Length-1;
		else if(trackType == 1)
			trackSliderMaxPos = (onlineTrackList == null)? 0 : onlineTrackList.Length-1;
		else if(trackType == 3)
			trackSliderMaxPos = (ps3TrackList == null)? 0 : ps3TrackList.Length-1;
		else
			trackSliderMaxPos = customTrackList.Length-1;
		
		// A new list type always starts at its first entry.
		if(trackType != previousTrackType) {
			listIndex = 0;
			trackSliderPos = listIndex;
			StartCoroutine(UpdateTrackImage());
		}
		previousTrackType = trackType;
		
		// The slider did not move this frame but the image is stale. Local lists load as soon as
		// the slider settles. Online and ps3 lists load only on mouse release; while the button is
		// still held, UpdateTempTrackImage shows a cached preview without downloading.
		if((prevTrackSliderPos-trackSliderPos == 0) && !isImageLoaded && !isButtonPressed) {
			if((trackType != 1 && trackType != 3) 
				|| ((trackType == 1 || trackType == 3) && Input.GetMouseButtonUp(0))) {
				// While a download is pending on both flags, the slider snaps back to listIndex
				// instead of choosing a new track.
				if(isOnlineTrackLoaded || isPS3TrackLoaded) {
					listIndex = (int)Mathf.Floor(trackSliderPos);
					StartCoroutine(UpdateTrackImage());
				}
				else
					trackSliderPos = listIndex;
			} else if(trackType == 1 || trackType == 3) {
				if(Input.GetMouseButton(0)) {
					listIndex = (int)Mathf.Floor(trackSliderPos);
					UpdateTempTrackImage();
				}
			}
		} else if (prevTrackSliderPos != trackSliderPos && !isButtonPressed)
			isImageLoaded = false;
		prevTrackSliderPos = trackSliderPos;
		
		// Desktop keyboard stepping, only on the track panel. A negative Body Lean axis steps back
		// and a positive one steps forward, clamped to the list ends.
		if(!ps3 && settingsGroup == 1) {
			if((Input.GetButtonDown("Body Lean") && Input.GetAxis("Body Lean") < -.01f) ||
				(Input.GetButtonDown("Body Lean 2") && Input.GetAxis("Body Lean 2") < -.01f)) {
				listIndex-- ;
			
				if(listIndex >= 0) {
					trackSliderPos = listIndex;
					StartCoroutine(UpdateTrackImage());
				} else
					listIndex = 0;
			
				if(! isDownloadingRating && trackType == 1)
					StartCoroutine(GetRating());
			}
			
			if((Input.GetButtonDown("Body Lean") && Input.GetAxis("Body Lean") > .01f) ||
				(Input.GetButtonDown("Body Lean 2") && Input.GetAxis("Body Lean 2") > .01f)) {
				listIndex++;
				if((trackType == 0 && listIndex < trackList.Length) ||
					(trackType == 1 && listIndex < onlineTrackList.Length) ||
					(trackType == 2 && listIndex < customTrackList.Length)) {
					trackSliderPos = listIndex;
					StartCoroutine(UpdateTrackImage());
				} else {
					if(trackType == 0)
						listIndex = trackList.Length-1;
					else if(trackType == 1)
						listIndex = onlineTrackList.Length-1;
					else if(trackType == 3)
						listIndex = ps3TrackList.Length-1;
					else 
						listIndex = customTrackList.Length-1;
					trackSliderPos = listIndex;
				}
				
				if(! isDownloadingRating && trackType == 1)
					StartCoroutine(GetRating());
			}
		}
		
		// The r key fetches the current online track from the server again.
		if (Input.GetKeyDown("r")) StartCoroutine(RedownloadTrack());
		// Releasing the mouse over the online list refreshes the rating for the entry the click
		// selected.
		if(!isDownloadingRating && Input.GetKeyUp(KeyCode.Mouse0) && trackType == 1 && !isButtonPressed) StartCoroutine(GetRating());
		
		if(ps3) {
			// Rearms left/right once no D-pad left or right button is held on either controller;
			// the arrow keys use GetKeyDown and need no rearming.
			if(!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) &&
				!InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
				bodyLeanZero = true;
			if(!Input.GetKey("down") && !Input.GetKey("up") && !InputManager.GetButton("DPD", 1) && !InputManager.GetButton("DPD", 2) &&
				!InputManager.GetButton("DPU", 1) && !InputManager.GetButton("DPU", 2)) {
				bodyLeanVertZero = true;
				// During auto-repeat only the name changed, so the image and rating for the final
				// entry load once, on release.
				if(scrollcount > 50) {
					scrollcount = 0;
					StartCoroutine(UpdateTrackImage());
					if(! isDownloadingRating && trackType == 1)
						StartCoroutine(GetRating());
				}
			}
			
			if(bodyLeanZero) {
				if(Input.GetKeyDown("left") || InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2)) {
					bodyLeanZero = false;
					
					// A paused menu ends this frame's Update here, after the flag is cleared, so
					// the press is used up.
					if(GUINavegation.paused)
						return;
					
					// Moves focus left and remaps it so it lands only on usable controls,
					// switching panel with it. From 3 the decrement gives 2, which sets
					// settingsGroup 0 and focus 0. From 7 it gives 6, then 5 and group 1. From 10
					// in multiplayer it gives 9 and group 2.
					if(navRef > -1) {
						navRef--;
						if(navRef == 6) navRef = 5;
						if(navRef < 0) navRef = 0;
						if(navRef == 1) navRef = 0;
						if(navRef == 2) settingsGroup = 0;
						if(navRef == 2) navRef = 0;
						if(navRef == 5) settingsGroup = 1;
						if(multiplayer && navRef == 9) settingsGroup = 2;
					}
					else {
						settingsGroup --;
						if(settingsGroup < 0)
							settingsGroup = 0;
					}
				}
			}
			
			if(bodyLeanZero) {
				if(Input.GetKeyDown("right") || InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2)) {
					bodyLeanZero = false;
					
					if(GUINavegation.paused)
						return;
					
					// Moves focus right with the same remapping. The check for 1 runs before the
					// check for 3, so from 0 focus jumps to 3 and the panel becomes 1. From 5 it
					// goes to 7 and panel 2, and from 9 to 10 and panel 3 in multiplayer; single
					// player stops at 9.
					if(navRef > -1) {
						navRef++;
						if(navRef == 6) navRef = 7;
						if(multiplayer) {
							if(navRef > 10) navRef = 10;
						} else {
							if(navRef > 9) navRef = 9;
						}
						if(navRef == 1) navRef = 3;
						if(navRef == 2) navRef = 3;
						if(navRef == 3) settingsGroup = 1;
						if(navRef == 7) settingsGroup = 2;
						if(multiplayer && navRef == 10) settingsGroup = 3;
					}
					else {
						// Without focus, right switches to the next panel, up to 3 in multiplayer
						// and 2 otherwise.
						settingsGroup ++;
						if(multiplayer) {
							if(settingsGroup > 3)
								settingsGroup = 3;
						} else {
							if(settingsGroup > 2)
								settingsGroup = 2;
						}
					}
				}
			}
			
			// Up: the first press steps the focused control once; holding counts frames in
			// scrollcount for auto-repeat.
			if(Input.GetKey("up") || InputManager.GetButton("DPU", 1) || InputManager.GetButton("DPU", 2)) {
				if(bodyLeanVertZero) {
					bodyLeanVertZero = false;
					
					if(GUINavegation.paused)
						return;
					
					if(navRef == 0) {
						butRef--;
						if(butRef < 0) butRef = 0;
					}
					if(navRef == 2) {
						bike[0] = bike[0]-1;
						if(bike[0] < 0)
							bike[0] = 0;
					}
					if(navRef == 3) {
						// Changing the list type waits while a rating or track load is pending;
						// returning skips the rest of this frame.
						if(isDownloadingRating || !isOnlineTrackLoaded || !isPS3TrackLoaded)
							return;
						trackType--;
						if(trackType < 0) trackType = 0;
					}
					if(navRef == 4 && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded) {
						listIndex--;
						if(listIndex >= 0) {
							if(isOnlineTrackLoaded || isPS3TrackLoaded) {
								trackSliderPos = listIndex;
								prevTrackSliderPos = trackSliderPos;
								StartCoroutine(UpdateTrackImage());
							}
						} else
							listIndex = 0;
						if(! isDownloadingRating && trackType == 1)
							StartCoroutine(GetRating());
					}
					if(navRef == 5) {
						selectedTerrain--;
						if(selectedTerrain < 0) selectedTerrain = 0;
					}
					if(navRef == 6) {
						gameMode--;
						if(gameMode < 0) gameMode = 0;
					}
					if(navRef == 7) {
						// Up raises the volume in steps of 0.05 for sounds and 0.025 for music,
						// capped at 1 and 0.5.
						volumeFX+=.05f;
						if(volumeFX > 1) volumeFX = 1;
					}
					if(navRef == 8) {
						volumeBG+=.025f;
						if(volumeBG > 0.5f) volumeBG = 0.5f;
					}
					if(navRef == 9) {
						optRef--;
						if(optRef < 0) optRef = 0;
					}
					if(navRef == 10) {
						but2Ref--;
						if(but2Ref < 0) but2Ref = 0;
					}
				} else {
					// Held: past 50 frames the list moves one entry per frame, and past 200 it
					// moves ten (one plus nine). Only the name updates here; listIndex 40 at frame
					// 201 becomes 30, or 0 if it would go negative.
					scrollcount++;
					if(scrollcount > 50) {
						if(navRef == 4) {
							listIndex--;
							if(scrollcount > 200) listIndex-=9;
							if(listIndex >= 0) {
								trackSliderPos = listIndex;
								UpdateTrackName();
							} else
								listIndex = 0;
						}
						if(navRef == 7) {
							volumeFX+=.025f;
							if(volumeFX > 1) volumeFX = 1;
						}
						if(navRef == 8) {
							volumeBG+=.0125f;
							if(volumeBG > 0.5f) volumeBG = 0.5f;
						}
					}
				}
			}
			
			// Down mirrors up: it steps each control the other way and lowers the volumes.
			if(Input.GetKey("down") || InputManager.GetButton("DPD", 1) || InputManager.GetButton("DPD", 2)) {
				if(bodyLeanVertZero) {
					bodyLeanVertZero = false;
					
					if(GUINavegation.paused)
						return;
					
					if(navRef == 0) {
						butRef++;
						if(butRef > 3) butRef = 3;
					}
					if(navRef == 2) {
						bike[0] = bike[0]+1;
						if(bike[0] > selBike.Length-1)
							bike[0] = selBike.Length-1;
					}
					if(navRef == 3) {
						if(isDownloadingRating || !isOnlineTrackLoaded || !isPS3TrackLoaded)
							return;
						trackType++;
						// The gamepad reaches list types 0 to 2 only.
						if(trackType > 2) trackType = 2;
					}
					if(navRef == 4 && !isDownloadingRating && isOnlineTrackLoaded && isPS3TrackLoaded) {
						listIndex++;
						if((trackType == 0 && listIndex < trackList.Length) ||
							(trackType == 1 && listIndex < onlineTrackList.Length) ||
								(trackType == 2 && listIndex < customTrackList.Length) ||
									(trackType == 3 && listIndex < ps3TrackList.Length)) {
							if(isOnlineTrackLoaded || isPS3TrackLoaded) {
								trackSliderPos = listIndex;
								prevTrackSliderPos = trackSliderPos;
								StartCoroutine(UpdateTrackImage());
							}
						} else {
							if(trackType == 0)
								listIndex = trackList.Length-1;
							else if(trackType == 1)
								listIndex = onlineTrackList.Length-1;
							else if(trackType == 3)
								listIndex = ps3TrackList.Length-1;
							else 
								listIndex = customTrackList.Length-1;
							trackSliderPos = listIndex;
						}
						if(! isDownloadingRating && trackType == 1)
							StartCoroutine(GetRating());
					}
					if(navRef == 5) {
						selectedTerrain++;
						if(selectedTerrain> (terrains.Length-1)) selectedTerrain = terrains.Length-1;
					}
					if(navRef == 6) {
						gameMode++;
						if(gameMode > selMode.Length-1) gameMode = selMode.Length-1;
					}
					if(navRef == 7) {
						volumeFX-=.05f;
						if(volumeFX < 0) volumeFX = 0;
					}
					if(navRef == 8) {
						volumeBG-=.025f;
						if(volumeBG < 0) volumeBG = 0;
					}
					if(navRef == 9) {
						optRef++;
						if(optRef > 3) optRef = 3;
					}
					if(navRef == 10) {
						but2Ref++;
						if(but2Ref > 3) but2Ref = 3;
					}
				} else {
					scrollcount++;
					if(scrollcount > 50) {
						if(navRef == 4) {
							listIndex++;
							if(scrollcount > 200) listIndex+=9;
							if((trackType == 0 && listIndex < trackList.Length) ||
								(trackType == 1 && listIndex < onlineTrackList.Length) ||
								(trackType == 2 && listIndex < customTrackList.Length)) {
								trackSliderPos = listIndex;
								UpdateTrackName();
							} else {
								if(trackType == 0)
									listIndex = trackList.Length-1;
								else if(trackType == 1)
									listIndex = onlineTrackList.Length-1;
								else 
									listIndex = customTrackList.Length-1;
								trackSliderPos = listIndex;
							}
						}
						if(navRef == 7) {
							volumeFX-=.025f;
							if(volumeFX < 0) volumeFX = 0;
						}
						if(navRef == 8) {
							volumeBG-=.0125f;
							if(volumeBG < 0) volumeBG = 0;
						}
					}
				}
			}
		}
		
		// Confirm button on ps3: it acts on the focused control, or gives focus to the current
		// panel. The -1 check comes last, so the press that gives focus does not also act on the
		// control.
		if(ps3 && !GUINavegation.paused) {
			if(Input.GetButtonDown("Brake") ||  Input.GetButtonDown("Brake 2") ||
				InputManager.GetButtonDown("A", 1) || InputManager.GetButtonDown("A", 2)) {
				if(navRef == 9) {
					if(optRef == 0) nightMode = !nightMode;
					if(optRef == 1) showInstructions = !showInstructions;
					if(optRef == 2) fasterRender = !fasterRender;
					if(optRef == 3) classicControl = !classicControl;
				}
				// With the track list focused and its image loaded, the press starts the game
				// through a LoadGame message to this object.
				if(navRef == 4 && isImageLoaded) {
					gameObject.SendMessage("LoadGame");
					return;
				}
				if(navRef == 0) {
					if(butRef == 0) {
						pilot[0]++;
						if(pilot[0] >= selPilot.Length) pilot[0] = 0;
					}
					if(butRef == 1) {
						riderStyle[0]++;
						if(riderStyle[0] > 3) riderStyle[0] = 0;
					}
					if(butRef == 2) {
						bike[0]++;
						if(bike[0] > 1) bike[0] = 0;
					}
					if(butRef == 3) {
						bikeStyle[0]++;
						if(bikeStyle[0] > 4) bikeStyle[0] = 0;
					}
				}
				if(navRef == 10) {
					if(but2Ref == 0) {
						pilot[1]++;
						if(pilot[1] >= selPilot.Length) pilot[1] = 0;
					}
					if(but2Ref == 1) {
						riderStyle[1]++;
						if(riderStyle[1] > 3) riderStyle[1] = 0;
					}
					if(but2Ref == 2) {
						bike[1]++;
						if(bike[1] > 1) bike[1] = 0;
					}
					if(but2Ref == 3) {
						bikeStyle[1]++;
						if(bikeStyle[1] > 4) bikeStyle[1] = 0;
					}
				}
				// Entering a panel puts focus on its first control: panel 0 gives 0, 1 gives 4, 2
				// gives 9, and 3 in multiplayer gives 10.
				if(navRef == -1) {
					if(settingsGroup == 0)
						navRef = 0;
					if(settingsGroup == 1)
						navRef = 4;
					if(settingsGroup == 2)
						navRef = 9;
					if(multiplayer && settingsGroup == 3)
						navRef = 10;
				}
			}
		}
		
		// B, Menu or Y drops focus back to panel switching.
		if(ps3 && navRef > -1)
			if(InputManager.GetButton("B", 1) || InputManager.GetButton("B", 2))
				navRef = -1;
		if(ps3 && navRef > -1)
			if(Input.GetButtonDown("Menu") || Input.GetButtonDown("Menu 2") || InputManager.GetButton("Y", 1) || InputManager.GetButton("Y", 2))
				navRef = -1;
		
		// A pointer in the left 10 percent switches one panel left; mousehotareas blocks repeats
		// until the pointer is back in the middle.
		if(new Rect(0, 0, Screen.width*(.1f), Screen.height).Contains(Input.mousePosition)
			&& !mousehotareas && navRef == -1) {
			settingsGroup --;
			if(settingsGroup < 0) settingsGroup = 0;
			mousehotareas = true;
		}
		if(new Rect(Screen.width*(.9f), 0, Screen.width*(.1f), Screen.height).Contains(Input.mousePosition)
			&& !mousehotareas && navRef == -1) {
			settingsGroup ++;
			if(settingsGroup > 3) settingsGroup = 3;
			mousehotareas = true;
		}
		if(new Rect(Screen.width*(.1f), 0, Screen.width*(.8f), Screen.height).Contains(Input.mousePosition)
			&& mousehotareas && navRef == -1)
			mousehotareas = false;
		// Any panel change, from any source, starts the slide animation.
		if(prevGroup != settingsGroup)
			StartCoroutine(AnimateGroup());
		prevGroup = settingsGroup;

	}
	
	/// <summary>
	/// Eases groupOffset toward (settingsGroup-1) times -550, or -650 on ps3, for 1.5 seconds. Each
	/// frame starts from the offset already reached and uses a weight of 0.5 times the elapsed
	/// seconds, so it closes a growing share of the remaining gap: at one second, SmoothStep at 0.5
	/// moves about halfway. The int cast drops fractions.
	/// </summary>
	public virtual IEnumerator AnimateGroup() {
	    var tTime = Time.time;
		while(Time.time < tTime+1.5f) {
		    if(ps3)
				groupOffset = (int)Mathf.SmoothStep(groupOffset, ((settingsGroup-1)*(-650)), 0.5f*(Time.time-tTime));
			else
				groupOffset = (int)Mathf.SmoothStep(groupOffset, ((settingsGroup-1)*(-550)), 0.5f*(Time.time-tTime));
			yield return null;
		}
	}

	public virtual void Awake () {	}
	
	/// <summary>
	/// Draws the menu into capturedGUI during Repaint only, first clearing it to transparent and
	/// letting guiNav draw its part. Then it lays out either the ps3 layout on a 1024 canvas or the
	/// desktop layout fitted to the screen, each as one wide group slid by groupOffset, followed by
	/// the panel tabs.
	/// </summary>
	public virtual void OnGUI () {

		if(Event.current.type != EventType.Repaint)
			return;
		// Every draw call until the end goes into capturedGUI; the active target is set back to
		// null at the end, so later rendering goes to the screen.
		RenderTexture.active = capturedGUI;
		
		GL.Clear(false, true, new Color(0,0,0,0));
		maxwidth = 1024;
		maxheight = 1024;

		guiNav.OnGUItoTex();
		
		if(navRef == -1) {
			Event e = Event.current;
			if(e.type == EventType.ScrollWheel) {
				if(e.delta.x < -4)
					if(scrollreleased) {
						settingsGroup --;
						if(settingsGroup < 0) settingsGroup = 0;
						scrollreleased = false;
					}
				if(e.delta.x > 4)
					if(scrollreleased) {
						settingsGroup ++;
						if(settingsGroup > 3) settingsGroup = 3;
						scrollreleased = false;
					}
				if(e.delta.x < 1 && e.delta.x > -1)
					scrollreleased = true;
			}
		}
				
		if(ps3) {
			var hoffset = 1000;

			// The group spans all panels, and its x places the chosen panel in the middle. With
			// groupOffset 0 it starts at -488, so the track thumbnail at local 878 starts at 390
			// and, 245 wide, is centred on 512 of the 1024 canvas.
			GUI.BeginGroup(new Rect(groupOffset - hoffset + (maxwidth)*.5f,80, hoffset*2 + 800, maxheight));
		
			GUI.skin = null;
			GUI.DrawTexture(new Rect(hoffset-800, (maxheight)*.5f-220, 400, 400), rendTexture, ScaleMode.StretchToFill, false, 0);
			// A blank box over the rider preview dims it unless focus is on controls 0 to 2.
			if(navRef < 0 || navRef > 2) GUI.Box(new Rect(hoffset-800,maxheight*.5f-220, 400, 400), string.Empty);
			
			// Only the focused panel's controls are enabled; the rest are drawn greyed.
			if(navRef == 0) GUI.enabled = true; else GUI.enabled = false;
			
			GUI.skin = skinrestPS3;
			
			// Four one-item SelectionGrids act as one vertical list. Each gets butRef minus its
			// row, shows highlighted only when that is 0, returns 0 when clicked and otherwise
			// returns the value it was given, so adding the row back restores butRef. With butRef
			// 2 the rows return 2, 1+1, 2+0 and 3-1, all 2. The same pattern drives trackType,
			// selectedTerrain and settingsGroup.
			butRef = GUI.SelectionGrid(new Rect(hoffset-920, (maxheight)*.5f - 130, 100,50), butRef, new string[] {"Rider"}, 1);
			butRef = 1+GUI.SelectionGrid(new Rect(hoffset-920, (maxheight)*.5f - 70, 100,50), butRef-1, new string[] {"Outfit"}, 1);
			butRef = 2+GUI.SelectionGrid(new Rect(hoffset-920, (maxheight)*.5f - 10, 100,50), butRef-2, new string[] {"Bike"}, 1);
			butRef = 3+GUI.SelectionGrid(new Rect(hoffset-920, (maxheight)*.5f + 50, 100,50), butRef-3, new string[] {"Color"}, 1);
			
			if(multiplayer) {
				GUI.skin = null;
				GUI.DrawTexture(new Rect(hoffset + 1100, (maxheight)*.5f-220, 400, 400), rendTexture2, ScaleMode.StretchToFill, false, 0);
				if(navRef < 10) GUI.Box(new Rect(hoffset + 1100, (maxheight)*.5f - 220, 400, 400), string.Empty);
			
				if(navRef == 10) GUI.enabled = true; else GUI.enabled = false;
			
				GUI.skin = skinrestPS3;
			
				but2Ref = GUI.SelectionGrid(new Rect(hoffset + 1500, (maxheight)*.5f - 130, 100,50), but2Ref, new string[] {"Rider"}, 1);
				but2Ref = 1+GUI.SelectionGrid(new Rect(hoffset + 1500, (maxheight)*.5f - 70, 100,50), but2Ref-1, new string[] {"Outfit"}, 1);
				but2Ref = 2+GUI.SelectionGrid(new Rect(hoffset + 1500, (maxheight)*.5f - 10, 100,50), but2Ref-2, new string[] {"Bike"}, 1);
				but2Ref = 3+GUI.SelectionGrid(new Rect(hoffset + 1500, (maxheight)*.5f + 50, 100,50), but2Ref-3, new string[] {"Color"}, 1);
			}

			if(navRef == 3) GUI.enabled = true; else GUI.enabled = false;
			
			var offset = 180;
			
			GUI.skin = skintopPS3;
			trackType = GUI.SelectionGrid(new Rect(hoffset-450 + offset, (maxheight)*.5f - 100, 100,50), trackType, new string[] {trackTypes[0]}, 1);
			GUI.skin = skinmiddlePS3;
			// The Online type is greyed until the online list has entries and Custom while the
			// custom list is empty; enabled is then restored for the focused panel.
			if(!isOnlineListLoaded && GUI.enabled)
				GUI.enabled = false;
			trackType = 1+GUI.SelectionGrid(new Rect(hoffset-450 + offset, (maxheight)*.5f - 50, 100,50), trackType-1, new string[] {trackTypes[1]}, 1);
			if(navRef == 3) GUI.enabled = true;
			GUI.skin = skinbottomPS3;
			if(customTrackList.Length <= 0 && GUI.enabled)
				GUI.enabled = false;
			trackType = 2+GUI.SelectionGrid(new Rect(hoffset-450 + offset, (maxheight)*.5f - 0, 100,50), trackType-2, new string[] {trackTypes[2]}, 1);
			if(navRef == 3) GUI.enabled = true;

			if(navRef == 4) GUI.enabled = true; else GUI.enabled = false;
			
			GUI.skin = skinrestPS3; 
			
			GUI.Label(new Rect(hoffset-310+offset, (maxheight)*.5f - 160, 170,40), displayTrackName);
			GUI.Label(new Rect(hoffset-140+offset, (maxheight)*.5f - 160, 130,40), trackAuthor);
			// Stars show only for online tracks with a positive rating; UpdateTrackImage sets
			// rating to -1, which hides them until GetRating answers.
			if(rating > 0 && trackType == 1) {
				GUI.skin = emptySkin;
				GUI.Label(new Rect(hoffset-218+offset, (maxheight)*.5f - 120,16,16), stars[0]);
				GUI.Label(new Rect(hoffset-202+offset, (maxheight)*.5f - 120,16,16), stars[1]);
				GUI.Label(new Rect(hoffset-186+offset, (maxheight)*.5f - 120,16,16), stars[2]);
				GUI.Label(new Rect(hoffset-170+offset, (maxheight)*.5f - 120,16,16), stars[3]);
				GUI.Label(new Rect(hoffset-154+offset, (maxheight)*.5f - 120,16,16), stars[4]);
			}
			
			GUI.skin = null;
			GUI.DrawTexture(new Rect(hoffset-302+offset, (maxheight)*.5f - 92, 245, 184), trackImage, ScaleMode.StretchToFill, false, 0);
			
			GUI.skin = skinrestPS3; 
			
			GUI.Label(new Rect(hoffset-270+offset, (maxheight)*.5f - 100, 220, 200), frameImage, string.Empty);

			GUI.skin = skinTracksPS3;

			// The list can shrink, for example after a search, so the slider value is clamped
			// before it is drawn.
			if(trackSliderPos > trackSliderMaxPos)
				trackSliderPos = trackSliderMaxPos;
			trackSliderPos = GUI.VerticalSlider(new Rect(hoffset-310+offset, (maxheight)*.5f - 100,50,200), trackSliderPos, 0, trackSliderMaxPos);

			if(GUINavegation.loading)
				GUI.Label(new Rect(hoffset-220+offset, (maxheight)*.5f + 110, 200,40), "Loading...");
			
			if(navRef == 5) GUI.enabled = true; else GUI.enabled = false;
			GUI.skin = skintopPS3;
			selectedTerrain = GUI.SelectionGrid(new Rect(hoffset-10+offset, (maxheight)*.5f - 100, 100,50), selectedTerrain, new string[] {terrains[0]}, 1);
			GUI.skin = skinmiddlePS3;
			selectedTerrain = 1+GUI.SelectionGrid(new Rect(hoffset-10+offset, (maxheight)*.5f - 50, 100,100), selectedTerrain-1, new string[] {terrains[1],terrains[2]}, 1);
			GUI.skin = skinbottomPS3;
			selectedTerrain = 3+GUI.SelectionGrid(new Rect(hoffset-10+offset, (maxheight)*.5f + 50, 100,50), selectedTerrain-3, new string[] {terrains[3]}, 1);
			
			GUI.skin = skinrestPS3; 

			if(navRef == 7) GUI.enabled = true; else GUI.enabled = false;
			GUI.Label(new Rect(hoffset+430, (maxheight)*.5f-135, 200,30), "Sounds");
			// The ends are passed as 1 and 0, so the top of the slider is loud, matching the
			// gamepad where up raises volume; music tops out at 0.5.
			volumeFX = GUI.VerticalSlider(new Rect(hoffset+430, (maxheight)*.5f - 100,50,150), volumeFX, 1, 0);
			if(navRef == 8) GUI.enabled = true; else GUI.enabled = false;
			GUI.Label(new Rect(hoffset+530, (maxheight)*.5f-135, 200,30), "Music");
			volumeBG = GUI.VerticalSlider(new Rect(hoffset+530, (maxheight)*.5f - 100,50,150), volumeBG, 0.5f, 0);
			
			if(navRef == 9 && optRef == 0) GUI.enabled = true; else GUI.enabled = false;
			nightMode = GUI.Toggle(new Rect(hoffset+680, (maxheight)*.5f - 100,200,40), nightMode, "Night Mode");
			if(navRef == 9 && optRef == 1) GUI.enabled = true; else GUI.enabled = false;
			showInstructions = GUI.Toggle(new Rect(hoffset+680, (maxheight)*.5f - 50,200,40), showInstructions, "Show Instructions");
			if(navRef == 9 && optRef == 2) GUI.enabled = true; else GUI.enabled = false;
			fasterRender = GUI.Toggle(new Rect(hoffset+680, (maxheight)*.5f + 0,200,40), fasterRender, "Faster Render");
			if(navRef == 9 && optRef == 3) GUI.enabled = true; else GUI.enabled = false;
			classicControl = GUI.Toggle(new Rect(hoffset+680, (maxheight)*.5f + 50,200,40), classicControl, "Classic Controller");
			
			GUI.enabled = true;
			GUI.EndGroup();
			
			// Tab row for the panels, greyed while a control has focus; multiplayer adds a fourth
			// tab for the second rider.
			if(showSetBar && !GUINavegation.paused) {
				if(navRef > -1)
					GUI.enabled = false;
				GUI.skin = skinleftPS3;
				settingsGroup = GUI.SelectionGrid(new Rect(maxwidth*.5f-270,(maxheight)*.5f-240, 180,96), settingsGroup, new string[] {"Rider & Bike"}, 1);
				GUI.skin = skincenterPS3;
				settingsGroup = 1+GUI.SelectionGrid(new Rect(maxwidth*.5f-90,(maxheight)*.5f-240, 180,96), settingsGroup-1, new string[] {"Track"}, 1);
				if(multiplayer) {
					settingsGroup = 2+GUI.SelectionGrid(new Rect(maxwidth*.5f+90,(maxheight)*.5f-240, 168,96), settingsGroup-2, new string[] {"Options"}, 1);
					GUI.skin = skinrightPS3;
					settingsGroup = 3+GUI.SelectionGrid(new Rect(maxwidth*.5f+258,(maxheight)*.5f-240, 200,96), settingsGroup-3, new string[] {"Rider & Bike 2"}, 1);
				} else {
					GUI.skin = skinrightPS3;
					settingsGroup = 2+GUI.SelectionGrid(new Rect(maxwidth*.5f+90,(maxheight)*.5f-240, 180,96), settingsGroup-2, new string[] {"Options"}, 1);
				}
				GUI.enabled = true;
			}
			
		} else {
			// Narrow screens get a uniform scale of width divided by widthLimit and a canvas
			// widthLimit wide. A 960 by 540 screen scales by 0.75 and lays out on 1280 by 720.
			if(Screen.width < widthLimit) {
				GUI.matrix = Matrix4x4.TRS (Vector3.zero, Quaternion.AngleAxis(0, new Vector3(0,1,0)), new Vector3 ((1.0F*Screen.width)/widthLimit, (1.0F*Screen.width)/widthLimit, 1));
				maxwidth = widthLimit;
				maxheight = (widthLimit*Screen.height)/Screen.width;
			} else {
				maxwidth = Screen.width;
				maxheight = Screen.height;
			}

			var hoffset = 1000;
			
			// Placed the same way as on ps3. With a 1280 canvas and groupOffset 0 the group starts
			// at -360, so the thumbnail at local 900, 200 wide, spans 540 to 740, centred on 640;
			// at groupOffset -550 the options at local 1550 land at 640.
			GUI.BeginGroup(new Rect(groupOffset - hoffset + (maxwidth)*.5f,80, hoffset*2 + 500, maxheight));
		
			GUI.skin = null;
			GUI.DrawTexture(new Rect(hoffset-850, (maxheight)*.5f-220, 400, 400), rendTexture, ScaleMode.StretchToFill, false, 0);
			if(settingsGroup != 0) GUI.Box(new Rect(hoffset-850,maxheight*.5f-220, 400, 400), string.Empty);
			
			if(settingsGroup == 0) GUI.enabled = true; else GUI.enabled = false;
			
			if(!showSetBar) {
				GUI.skin = skintitle;
				GUI.Label(new Rect(hoffset-750, (maxheight)*.5f-280, 200,30), "Rider & Bike");
			}
			
			GUI.skin = skinrest;
			
			// Each button advances one choice and wraps it to 0 after its top value.
			if(GUI.Button(new Rect(hoffset-980, (maxheight)*.5f - 140, 120,60), "Rider")) {
				pilot[0]++;
				if(pilot[0] >= selPilot.Length) pilot[0] = 0;
			}
			if(GUI.Button(new Rect(hoffset-980, (maxheight)*.5f - 70, 120,60), "Outfit")) {
				riderStyle[0]++;
				if(riderStyle[0] > 3) riderStyle[0] = 0;
			}
			if(GUI.Button(new Rect(hoffset-980, (maxheight)*.5f - 0, 120,60), "Bike")) {
				bike[0]++;
				if(bike[0] > 1) bike[0] = 0;
			}
			if(GUI.Button(new Rect(hoffset-980, (maxheight)*.5f + 70, 120,60), "Color")) {
				bikeStyle[0]++;
				if(bikeStyle[0] > 4) bikeStyle[0] = 0;
			}

			if(settingsGroup == 1) GUI.enabled = true; else GUI.enabled = false;
			
			var offset = 0;
			
			if(!showSetBar) {
				GUI.skin = skintitle;
				GUI.Label(new Rect(hoffset-100, (maxheight)*.5f-280, 200,30), "Track");
			}
			
			GUI.skin = skintop;
			trackType = GUI.SelectionGrid(new Rect(hoffset-340 + offset, (maxheight)*.5f - 140, 120,60), trackType, new string[] {trackTypes[0]}, 1);
			GUI.skin = skinmiddle;
			// Online is greyed until the online list has entries; Custom is greyed while its list
			// is empty or while GUIQuabetix.loggedin is true.
			if(!isOnlineListLoaded)
				GUI.enabled = false;
			trackType = 1+GUI.SelectionGrid(new Rect(hoffset-340 + offset, (maxheight)*.5f - 80, 120,60), trackType-1, new string[] {trackTypes[1]}, 1);
			if(settingsGroup == 1) GUI.enabled = true;
			GUI.skin = skinbottom;
			if(customTrackList.Length <= 0 || GUIQuabetix.loggedin)
				GUI.enabled = false;
			trackType = 2+GUI.SelectionGrid(new Rect(hoffset-340 + offset, (maxheight)*.5f - 20, 120,60), trackType-2, new string[] {trackTypes[2]}, 1);
			if(settingsGroup == 1) GUI.enabled = true;
			// The search field and the result count are active only on the online list.
			if(trackType != 1) GUI.enabled = false;  
			GUI.skin = skinrest;
            if(trackType == 1)
				GUI.Label(new Rect(hoffset-340, (maxheight)*.5f + 42, 250,30), onlineTrackList.Length + " Tracks Found");   

			trackSearch = GUI.TextField(new Rect(hoffset-340 + offset, (maxheight)*.5f + 70, 120,60), trackSearch);
			
			if(settingsGroup == 1) GUI.enabled = true;
			// The thumbnail is a button that loads the Game scene. It is greyed while
			// GUIQuabetix.loggedin or disabled is true or an online load is pending, and ignored
			// until the image has loaded.
			if(GUIQuabetix.loggedin || disabled || !isOnlineTrackLoaded) GUI.enabled = false;
			GUI.Label(new Rect(hoffset-100+offset,(maxheight)*.5f - 132, 200,150), trackImage, string.Empty);
			
			GUI.skin = skinImage;
			if(GUI.Button(new Rect(hoffset-108+offset,(maxheight)*.5f - 140, 200+16,150+16), string.Empty) && isImageLoaded) {
				GUINavegation.loading = true;
				Application.LoadLevel("Game");
			}
			
			if(settingsGroup == 1) GUI.enabled = true;
			if(GUINavegation.loading)
				GUI.Box(new Rect(hoffset-108+offset,(maxheight)*.5f - 140, 200+16,150+16), string.Empty);
			
			GUI.skin = skinArrowLeft;
			// The left arrow steps back one entry. Setting prevTrackSliderPos together with
			// trackSliderPos keeps Update from reading the jump as a slider drag, and
			// isButtonPressed stays set until the load or rating finishes.
			if(GUI.Button(new Rect(hoffset-160+offset,(maxheight)*.5f - 140, 40,150+16), string.Empty) && isImageLoaded) {
				listIndex--;
				isButtonPressed = true;
				if(listIndex >= 0 && (isOnlineTrackLoaded || isPS3TrackLoaded)) {
					if(isOnlineTrackLoaded || isPS3TrackLoaded) {
						trackSliderPos = listIndex;
						prevTrackSliderPos = trackSliderPos;
						StartCoroutine(UpdateTrackImage());
						if(! isDownloadingRating && trackType == 1)
							StartCoroutine(GetRating());
					}
				} else
					listIndex = 0;
			}
			GUI.skin = skinArrowRight;
			// The right arrow steps forward; past the last entry it clamps to the last index
			// without loading.
			if(GUI.Button(new Rect(hoffset+120+offset,(maxheight)*.5f - 140, 40,150+16), string.Empty) && isImageLoaded) {
				listIndex++;
				isButtonPressed = true;
				if(((trackType == 0 && listIndex < trackList.Length) ||
					(trackType == 1 && listIndex < onlineTrackList.Length) ||
								(trackType == 2 && listIndex < customTrackList.Length)) && (isOnlineTrackLoaded || isPS3TrackLoaded)) {
					if(isOnlineTrackLoaded || isPS3TrackLoaded) {
						trackSliderPos = listIndex;
						prevTrackSliderPos = trackSliderPos;
						StartCoroutine(UpdateTrackImage());
						if(! isDownloadingRating && trackType == 1)
							StartCoroutine(GetRating());
					}
				} else {
					if(trackType == 0)
						listIndex = trackList.Length-1;
					else if(trackType == 1)
						listIndex = onlineTrackList.Length-1;
					else 
						listIndex = customTrackList.Length-1;
					trackSliderPos = listIndex;
				 	prevTrackSliderPos = trackSliderPos;
				}
			}

			GUI.skin = skinrest; 
			
			GUI.Label(new Rect(hoffset-160+offset, (maxheight)*.5f + 20 + 16, 320,20), displayTrackName);
			GUI.Label(new Rect(hoffset-160+offset, (maxheight)*.5f + 20 + 40, 200,20), trackAuthor);
			if(rating > 0 && trackType == 1) { 
				// The label alignment belongs to the shared skin style, so it is set for the count
				// and put back right after.
				GUI.skin.label.alignment = TextAnchor.UpperRight;
				if(votes == 1)
					GUI.Label(new Rect(hoffset+40+offset, (maxheight)*.5f + 20 + 40, 120,20), votes+" Rating");
				else
					GUI.Label(new Rect(hoffset+40+offset, (maxheight)*.5f + 20 + 40, 120,20), votes+" Ratings");
				GUI.skin.label.alignment = TextAnchor.UpperLeft;
				
				GUI.skin = emptySkin;
				
				GUI.Label(new Rect(hoffset-218+180+offset, (maxheight)*.5f + 45 + 40,16,16), stars[0]);
				GUI.Label(new Rect(hoffset-202+180+offset, (maxheight)*.5f + 45 + 40,16,16), stars[1]);
				GUI.Label(new Rect(hoffset-186+180+offset, (maxheight)*.5f + 45 + 40,16,16), stars[2]);
				GUI.Label(new Rect(hoffset-170+180+offset, (maxheight)*.5f + 45 + 40,16,16), stars[3]);
				GUI.Label(new Rect(hoffset-154+180+offset, (maxheight)*.5f + 45 + 40,16,16), stars[4]);
			}

			GUI.skin = skinrest;

			if(trackSliderPos > trackSliderMaxPos)
				trackSliderPos = trackSliderMaxPos;
			trackSliderPos = GUI.HorizontalSlider(new Rect(hoffset-160+offset, (maxheight)*.5f + 75 + 40,320,40), trackSliderPos, 0, trackSliderMaxPos);

			GUI.skin = skintop;
			selectedTerrain = GUI.SelectionGrid(new Rect(hoffset + 220+offset, (maxheight)*.5f - 140, 120,60), selectedTerrain, new string[] {terrains[0]}, 1);
			GUI.skin = skinmiddle;
			selectedTerrain = 1+GUI.SelectionGrid(new Rect(hoffset + 220+offset, (maxheight)*.5f - 80, 120,120), selectedTerrain-1, new string[] {terrains[1],terrains[2]}, 1);
			GUI.skin = skinbottom;
			selectedTerrain = 3+GUI.SelectionGrid(new Rect(hoffset + 220+offset, (maxheight)*.5f + 40, 120,60), selectedTerrain-3, new string[] {terrains[3]}, 1);

			if(settingsGroup == 2) GUI.enabled = true; else GUI.enabled = false;
			
			if(!showSetBar) {
				GUI.skin = skintitle;
				GUI.Label(new Rect(hoffset+650, (maxheight)*.5f-280, 200,30), "Options");
			}

			GUI.skin = skinrest;
			showInstructions = GUI.Toggle(new Rect(hoffset+550, (maxheight)*.5f - 140,240,60), showInstructions, "Show Instructions");
			showNavBar = GUI.Toggle(new Rect(hoffset+550, (maxheight)*.5f - 70,240,60), showNavBar, "Show Navigation Bar");
			// showSetBar is forced on each repaint; the Enhanced Graphics box shows and stores the
			// inverse of fastRender.
			showSetBar = true;
			fastRender = !GUI.Toggle(new Rect(hoffset+550, (maxheight)*.5f + 0,240,60), !fastRender, "Enhanced Graphics");	
			fasterRender = GUI.Toggle(new Rect(hoffset+550, (maxheight)*.5f + 70,240,60), fasterRender, "Faster Render");	
			nightMode = GUI.Toggle(new Rect(hoffset+840, (maxheight)*.5f - 140,200,60), nightMode, "Night Mode");

			GUI.Label(new Rect(hoffset+840, (maxheight)*.5f - 70,150,40), "Sounds Volume");
			volumeFX = GUI.HorizontalSlider(new Rect(hoffset+840, (maxheight)*.5f - 20,160,20),  volumeFX, 0,1);
			GUI.Label(new Rect(hoffset+840, (maxheight)*.5f + 30,150,40), "Music Volume");
			volumeBG = GUI.HorizontalSlider(new Rect(hoffset+840, (maxheight)*.5f + 80,160,20),  volumeBG, 0,0.5f);

			if(settingsGroup == 3) GUI.enabled = true; else GUI.enabled = false;
			
			// The online panel has three states: the login form when logged out, the friends list
			// with Invite and Logout when logged in with no invitation, and the invitation message
			// otherwise.
			if(!GUIQuabetix.loggedin) {
			
				if(!GUIAbout.unlocked) GUI.enabled = false;
			
				GUIQuabetix.username = GUI.TextField(new Rect(hoffset+1200, (maxheight)*.5f - 140, 200,60), GUIQuabetix.username);
				// The password box shows plain text while it still holds the word "Password", and
				// masks with '*' once it differs.
				if(GUIQuabetix.password == "Password")
					GUIQuabetix.password = GUI.TextField(new Rect(hoffset+1200, (maxheight)*.5f - 70, 200,60), GUIQuabetix.password);
				else
					GUIQuabetix.password = GUI.PasswordField(new Rect(hoffset+1200, (maxheight)*.5f - 70, 200,60), GUIQuabetix.password, '*');

				if(settingsGroup == 3) GUI.enabled = true;
				
				GUI.skin = skinrest;
				
				if(!GUIQuabetix.allTests) {
					if(disabled) GUI.enabled = false;
					if(GUI.Button(new Rect(hoffset+1200, (maxheight)*.5f + 70, 200,60), "Check & Login")) {
						// Custom tracks are greyed once logged in, so a Custom selection falls
						// back to the original list before logging in.
						if(trackType == 2) trackType = 0;
						StartCoroutine(GUIQuabetix.instance.TestAndLogin());
					}
					if(settingsGroup == 3) GUI.enabled = true;
				} else {
					if(disabled) GUI.enabled = false;
					if(GUI.Button(new Rect(hoffset+1200, (maxheight)*.5f + 70, 200,60), "Login")) {
						if(trackType == 2) trackType = 0;
						StartCoroutine(GUIQuabetix.instance.Login());
					}
					if(settingsGroup == 3) GUI.enabled = true;
				}
				
				if(!GUIAbout.unlocked) GUI.enabled = false;
				if(GUI.Button(new Rect(hoffset+1200, (maxheight)*.5f + 0, 200,60), "Register"))
					Application.OpenURL("http://www.motorbike-game.example/Forums/Register.html");
				if(settingsGroup == 3) GUI.enabled = true;
				
			} else if(GUIQuabetix.invitedby == string.Empty && GUIQuabetix.invited == string.Empty) {
				
				GUI.skin = skinImage;
				GUI.Label(new Rect(hoffset+1150, (maxheight)*.5f - 140, 300,200), string.Empty);
				GUI.skin = skinrest;
				// The scroll content is 40 pixels per friend, matching the row height of the list,
				// the status column and the click button.
				GUIQuabetix.scrollViewVector = GUI.BeginScrollView(new Rect(hoffset+1150+10, maxheight*0.5f - 140+18, 291-20, 224-60), GUIQuabetix.scrollViewVector, new Rect(0, 0, 255, GUIQuabetix.friendslist.Length*40));
				GUI.skin = skinOnlineStatus;
				// A button over the highlighted row. A click within 1.8 seconds of selecting that
				// row, or of the previous click, sends an invitation, because selecting a new row
				// also resets lastClick; so one click selects and a second confirms.
				if(GUI.Button(new Rect(10, GUIQuabetix.selectfriend*40, 240, 40), string.Empty)){
					if((Time.time - lastClick) < 1.8f){
						inviteTime = Time.time;
						GUIQuabetix.instance.Invite();
					}
					lastClick = Time.time;
				}
				GUI.skin = skinOnlineList;
				GUIQuabetix.selectfriend = GUI.SelectionGrid(new Rect(0, 0, 255, GUIQuabetix.friendslist.Length*40), GUIQuabetix.selectfriend, GUIQuabetix.friendslist, 1);
				GUI.skin = skinOnlineStatus;
				// The status column is drawn with selection -1, so no status cell is highlighted.
				GUI.SelectionGrid(new Rect(155, 0, 100, GUIQuabetix.friendslist.Length*40), -1, GUIQuabetix.statuslist, 1);
				if(GUIQuabetix.selectfriend != GUIQuabetix.prevSelectfriend) lastClick = Time.time;
				GUIQuabetix.prevSelectfriend = GUIQuabetix.selectfriend;
				GUI.EndScrollView();

				GUI.skin = skinrest;
				
				if(GUI.Button(new Rect(hoffset+1150, (maxheight)*.5f + 70, 145,60), "Invite")) {
					inviteTime = Time.time;
					GUIQuabetix.instance.Invite();
				}
			
				GUI.skin = skinrest;
				if(GUI.Button(new Rect(hoffset+1305, (maxheight)*.5f + 70, 145,60), "Logout"))
					StartCoroutine(GUIQuabetix.instance.Logout());
				
			} else {

				GUI.skin = skinImage;
				GUI.Box(new Rect(hoffset+1100, (maxheight)*.5f - 140, 400,240), string.Empty);
				GUI.skin = skinrest;
				GUI.Label(new Rect(hoffset+1150, (maxheight)*.5f - 100, 300,100), GUIQuabetix.msgstring);
				// With invited empty, this player received an invitation from invitedby and can
				// accept or decline; otherwise this player sent one and can cancel. hidesome hides
				// the buttons once connecting has started.
				if(GUIQuabetix.invited == string.Empty && !GUIQuabetix.hidesome) {
					if(GUI.Button(new Rect(hoffset+1200, (maxheight)*.5f + 20, 95,60), "Yes")) {
						StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol + " Invitation accepted from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
						StartCoroutine(GotoplayDelayed());
					}
					if(GUI.Button(new Rect(hoffset+1305, (maxheight)*.5f + 20, 95,60), "No")) {
						StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol + " Invitation denied from " + GUIQuabetix.username + " to " + GUIQuabetix.invitedby));
						GUIQuabetix.msgstring = string.Empty;
						GUIQuabetix.invitedby = string.Empty;
					}
				} else {
					if(!GUIQuabetix.hidesome) {
						// Cancel, or 120 seconds since the invite, sends a cancellation and clears
						// both names. Both checks run in the same pass, so on a timeout proxyUse
						// is switched on in the same frame the invitation is cancelled.
						if(GUI.Button(new Rect(hoffset+1250, (maxheight)*.5f + 20, 100,60), "Cancel") || (Time.time - inviteTime) > 120) {
							StartCoroutine(GUIQuabetix.instance.SendMsg(GUIQuabetix.protocol + " Invitation cancelled from " + GUIQuabetix.username + " to " + GUIQuabetix.invited));
							GUIQuabetix.msgstring = string.Empty;
							GUIQuabetix.invited = string.Empty;
							GUIQuabetix.invitedby = string.Empty;
						}
						if((Time.time - inviteTime) > 120 && !proxyUse) {
							proxyUse = true;
							GUIQuabetix.errorstring = "Invitation timed out. The Proxy option has been activated for your next invitations.";
							StartCoroutine(GUIQuabetix.instance.FadeMessage());
						}
					}
				}
			}
			
			GUI.enabled = true;
			GUI.EndGroup();

			// Any error text is drawn centred below the panels, outside the sliding group.
			GUI.skin.label.alignment = TextAnchor.UpperCenter;
			GUI.Label(new Rect(maxwidth*.5f-400,maxheight*.5f + 260, 800,200), GUIQuabetix.errorstring);
			GUI.skin.label.alignment = TextAnchor.UpperLeft;

			if(showSetBar) {
				// When logged in with an invitation pending, the tabs are greyed and the online
				// panel is kept in view.
				if(GUIQuabetix.loggedin)
				if(GUIQuabetix.invitedby != string.Empty || GUIQuabetix.invited != string.Empty) {
					GUI.enabled = false;
					settingsGroup = 3;
				}
				GUI.skin = skinleft;
				settingsGroup = GUI.SelectionGrid(new Rect(maxwidth*.5f-240,100, 121,60), settingsGroup, new string[] {"Rider & Bike"}, 1);
				GUI.skin = skincenter;
				settingsGroup = 1+GUI.SelectionGrid(new Rect(maxwidth*.5f-120,100, 121,60), settingsGroup-1, new string[] {"Track"}, 1);
				settingsGroup = 2+GUI.SelectionGrid(new Rect(maxwidth*.5f+0,100, 121,60), settingsGroup-2, new string[] {"Options"}, 1);
				GUI.skin = skinright;
				settingsGroup = 3+GUI.SelectionGrid(new Rect(maxwidth*.5f+120,100, 121,60), settingsGroup-3, new string[] {"Online"}, 1);
				GUI.enabled = true;
			}

			GUI.skin = skinrest;
			// The download button shows when the two PlayIntroSound version values differ and
			// GUIAbout.macappstore is false; it opens the download for the running desktop
			// platform, through xdg-open on Linux.
			if(!object.Equals(PlayIntroSound.publmayorversion, PlayIntroSound.mayorversion) && !GUIAbout.macappstore &&
				GUI.Button(new Rect(maxwidth*.5f-120,maxheight - 60,240,60), "Download New Version")) {
				if(Application.platform == RuntimePlatform.OSXPlayer) Application.OpenURL("http://www.motorbike-game.example/Motorbike/downloads/MacOSX/Motorbike.zip");
				if(Application.platform == RuntimePlatform.WindowsPlayer) Application.OpenURL("http://www.motorbike-game.example/Motorbike/downloads/Windows/Motorbike.zip");
				if(Application.platform == RuntimePlatform.LinuxPlayer) Shell.shell("xdg-open", "http://www.motorbike-game.example/Motorbike/downloads/Linux/Motorbike.zip");
			}
		}
		
		
		RenderTexture.active = null;
	}

	/// <summary>
	/// Switches to the invited track. The one-frame wait lets Update see the type change, which
	/// resets listIndex to 0, before the invited index is applied; then it loads the image, records
	/// the opponent and starts Gotoplay(2).
	/// </summary>
	public virtual IEnumerator GotoplayDelayed() {
		trackType = GUIQuabetix.templistNumber;
		yield return null;
		trackSliderPos = GUIQuabetix.temptrackNumber;
		listIndex = GUIQuabetix.temptrackNumber;
		StartCoroutine(UpdateTrackImage());
		GUIQuabetix.opponent = GUIQuabetix.invitedby;
		GUIQuabetix.msgstring = "Connecting. Please wait...";
		GUIQuabetix.invited = GUIQuabetix.username;
		GUIQuabetix.hidesome = true;

		StartCoroutine(GUIQuabetix.instance.Gotoplay(2));
	}

	/// <summary>
	/// Takes the long online list from TrackRepository, marks the online list usable when
	/// onlineTrackList has entries, sets isAllLoaded so waiting coroutines can proceed, and on ps3
	/// marks the ps3 list loaded too.
	/// </summary>
	public virtual void LoadTrackList() {
		longOnlineTrackList = TrackRepository.Instance.LongTrackList;
		if(onlineTrackList.Length > 0) isOnlineListLoaded = true;
		isAllLoaded = true;

		if(ps3) {
			isPS3ListLoaded = true;
			isAllLoadedPs3 = true;
		}
		
		StartCoroutine(GetIndexFromName());

		// The image refresh starts right away, before GetIndexFromName resolves listIndex for
		// online lists; it uses the index the intro found for the kept track (Splash).
		StartCoroutine(UpdateTrackImage());
		if(! isDownloadingRating && trackType == 1) StartCoroutine(GetRating());
	}

	/// <summary>
	/// Downloads the current online track without first trying a local copy. A mouse click or a
	/// download error ends the wait, and if another coroutine loads a track meanwhile, this one
	/// stops. Success saves the track and drops its completion record; failure tries
	/// LoadOfflineTrack, then the first original track.
	/// </summary>
	public virtual IEnumerator RedownloadTrack(){
		Destroy(trackImage);
		trackImage = (Texture2D)Instantiate(loadingImage);
		isOnlineTrackLoaded = false;

		// File and download names use underscores where the display name has spaces.
		string innerTName = trackName.Replace(" ", "_");
		
		FixTrackName();

		StartCoroutine(TrackDownloader.GetInstance().DownloadTrack(innerTName));  
		while (!TrackDownloader.GetInstance().isTrackLoaded) {
			if(TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0)) {
				TrackDownloader.GetInstance().errorLoading = true;
				break;
			}
			yield return null;
		}
		if(isOnlineTrackLoaded)
			yield break;
		if (!TrackDownloader.GetInstance().errorLoading) {
			track = new Track(innerTName, TrackDownloader.GetInstance().trackData);
			if (track.LoadOnlineTrack()) {
				trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
				trackImage.LoadImage(track.imageData);
				isImageLoaded = true;
				isOnlineTrackLoaded = true;
				track.trackName = innerTName;
				track.SaveOnlineTrack();
				ResetCompletedTrack();
			}
		} else {
			if(track == null)
				track = new Track(innerTName,trackType);
			else {
				track.trackName = innerTName;
				track.trackType = trackType;
			}
			if(track.LoadOfflineTrack()) {
				trackAuthor = "by: " + track.author;
				trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
				trackImage.LoadImage(track.imageData);
				isImageLoaded = true;
				isOnlineTrackLoaded = true;
			} else {
				listIndex = 0;
				trackType = 0;
				trackName = trackList[listIndex];
				innerTName = trackName.Replace(" ", "_");
				if(track == null)
					track = new Track(innerTName,0);
				else {
					track.trackName = innerTName;
					track.trackType = 0;
				}
				if(track.LoadTrack()) {
					trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
					trackImage.LoadImage(track.imageData);
					trackAuthor = "by: " + track.author;
					isImageLoaded = true;
					isOnlineTrackLoaded = true;
				}
			}
		}
	}

	/// <summary>
	/// Preview while the slider is dragged: it reads the author and name for listIndex and shows a
	/// thumbnail only from a local copy, never downloading. Without a local copy it shows the
	/// loading image until the release triggers UpdateTrackImage.
	/// </summary>
	public virtual void UpdateTempTrackImage() {
		string legalTName = string.Empty;
		
		string[] entryFields = null;

		if(trackType == 3) {
			if(longPS3TrackList != null && longPS3TrackList.Length > listIndex) {
				entryFields = longPS3TrackList[listIndex].Split('|');
				trackAuthor = "by: " + entryFields[1].Trim();
			}
			if(ps3TrackList != null && ps3TrackList.Length > listIndex)
				trackName = ps3TrackList[listIndex];
			
			FixTrackName();
			legalTName = trackName.Replace(" ", "_");
			
			track = new Track(legalTName, trackType);
			if(track.LoadPS3Track()) {
				Destroy(trackImage);
				trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
				trackImage.LoadImage(track.imageData);
				if(IsTrackCompleted()) {
					// Stamps the 20 by 20 check mark at x 179 to 198, y 129 to 148. Texture rows
					// count from the bottom, so in a 200 by 150 image this is the top-right
					// corner; checkedImage must hold exactly 400 pixels for SetPixels.
					trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
					trackImage.Apply();
				}
				isImageLoaded = true;
				isOnlineTrackLoaded = true;
				selectedTerrain = track.terrainIndex;
			} else {
				Destroy(trackImage);
				trackImage = (Texture2D)Instantiate(loadingImage);
			}
		} else {
		
			if(longOnlineTrackList != null && longOnlineTrackList.Length > listIndex) {
				entryFields = longOnlineTrackList[listIndex].Split('|');
				trackAuthor = "by: " + entryFields[1].Trim();
			}
			if(onlineTrackList != null && onlineTrackList.Length > listIndex)
				trackName = onlineTrackList[listIndex];
			
			FixTrackName();
			legalTName = trackName.Replace(" ", "_");
			
			track = new Track(legalTName, trackType);
			if(track.LoadOfflineTrack()) {
				Destroy(trackImage);
				trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
				trackImage.LoadImage(track.imageData);
				if(IsTrackCompleted()) {
					trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
					trackImage.Apply();
				}
				isImageLoaded = true;
				isPS3TrackLoaded = true;
				selectedTerrain = track.terrainIndex;
			} else {
				Destroy(trackImage);
				trackImage = (Texture2D)Instantiate(loadingImage);
			}
		
		}
		entryFields = null;
	}

	/// <summary>
	/// Loads the track at listIndex for the current trackType and replaces the thumbnail. Online
	/// and ps3 tracks try a local copy first, then download and save one; a failed download at
	/// index 0 falls back to the first original track, elsewhere it shows noImage. Original and
	/// custom tracks load locally. Each success stamps completion and sets author, terrain and the
	/// loaded flags.
	/// </summary>
	public virtual IEnumerator UpdateTrackImage() {
		// Hides the stars until GetRating answers for the new track.
		rating = -1;
		string legalTName = string.Empty;
		string[] entryFields;
		if(trackType == 1) {
			if(longOnlineTrackList != null && longOnlineTrackList.Length > listIndex) {
				entryFields = longOnlineTrackList[listIndex].Split('|');
				trackAuthor = "by: " + entryFields[1].Trim();
			}
			if(onlineTrackList != null && onlineTrackList.Length > listIndex)
				trackName = onlineTrackList[listIndex];
			
			legalTName = trackName.Replace(" ", "_");
			FixTrackName();
			
			if(track == null)
				track = new Track(legalTName, trackType);
			else {
				track.trackName = legalTName;
				track.trackType = trackType;
			}
			if(track.LoadOfflineTrack()) {
				Destroy(trackImage);
				trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
				trackImage.LoadImage(track.imageData);
				if(IsTrackCompleted()) {
					trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
					trackImage.Apply();
				}
				trackAuthor = "by: " + track.author;
				isImageLoaded = true;
				isOnlineTrackLoaded = true;
				selectedTerrain = track.terrainIndex;
			} else {
				Destroy(trackImage);
				trackImage = (Texture2D)Instantiate(loadingImage);
				isOnlineTrackLoaded = false;
				// Polls the downloader each frame; a mouse click counts as an error and ends the
				// wait.
				StartCoroutine(TrackDownloader.GetInstance().DownloadTrack(legalTName));  
				while (!TrackDownloader.GetInstance().isTrackLoaded) {
					if(TrackDownloader.GetInstance().errorLoading || Input.GetKeyDown(KeyCode.Mouse0)) {
						TrackDownloader.GetInstance().errorLoading = true;
						break;
					}
					yield return null;
				}
				// If another UpdateTrackImage loaded a track during the wait, this one leaves the
				// result alone.
				if(!isOnlineTrackLoaded) {
					if (!TrackDownloader.GetInstance().errorLoading) {
						track = new Track(legalTName, TrackDownloader.GetInstance().trackData);
						if (track.LoadOnlineTrack()) {
							Destroy(trackImage);
							trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
							trackImage.LoadImage(track.imageData);
							if(IsTrackCompleted()) {
								trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
								trackImage.Apply();
							}
							isImageLoaded = true;
							isOnlineTrackLoaded = true;
							track.trackName = legalTName;
							track.SaveOnlineTrack();
							 
							trackAuthor = "by: " + track.author;
							selectedTerrain = track.terrainIndex;
						}
					} else {
						// Only the first entry falls back to the original list; switching the type
						// to 0 also makes Update reset listIndex and load again.
						if(listIndex == 0) {
							trackType = 0;
							trackName = trackList[listIndex];
							displayTrackName = string.Copy(trackName);
							legalTName = trackName.Replace(" ", "_");
							
							if(track == null)
								track = new Track(legalTName,0);
							else {
								track.trackName = legalTName;
								track.trackType = 0;
							}
							if(track.LoadTrack()) {
								Destroy(trackImage);
								trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
								trackImage.LoadImage(track.imageData);
								if(IsTrackCompleted()) {
									trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
									trackImage.Apply();
								}
								trackAuthor = "by: " + track.author;
								isImageLoaded = true;
								isOnlineTrackLoaded = true;
								selectedTerrain = track.terrainIndex;
							}
						} else
							trackImage = (Texture2D)Instantiate(noImage);
					}
				}
			}
		} else {
			if(trackType == 3) {
				if(longPS3TrackList != null && longPS3TrackList.Length > listIndex) {
					entryFields = longPS3TrackList[listIndex].Split('|');
					trackAuthor = "by: " + entryFields[1].Trim();
				}
				if(ps3TrackList != null && ps3TrackList.Length > listIndex)
					trackName = ps3TrackList[listIndex];
				
				legalTName = trackName.Replace(" ", "_");
				FixTrackName();

				if(track == null)
					track = new Track(legalTName, trackType);
				else {
					track.trackName = legalTName;
					track.trackType = trackType;
				}
				if(track.LoadPS3Track()) {
					Destroy(trackImage);
					trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
					trackImage.LoadImage(track.imageData);
					if(IsTrackCompleted()) {
						trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
						trackImage.Apply();
					}
					trackAuthor = "by: " + track.author;
					isImageLoaded = true;
					isPS3TrackLoaded = true;
					selectedTerrain = track.terrainIndex;
				} else {
					Destroy(trackImage);
					trackImage = (Texture2D)Instantiate(loadingImage);
					isPS3TrackLoaded = false;
					StartCoroutine(TrackDownloader.GetInstance().DownloadPS3Track(legalTName));  
					while (!TrackDownloader.GetInstance().isTrackLoaded) {
						if(TrackDownloader.GetInstance().errorLoadingPS3 || Input.GetKeyDown(KeyCode.Mouse0)) {
							TrackDownloader.GetInstance().errorLoadingPS3 = true;
							break;
						}
						yield return null;
					}
					if(!isPS3TrackLoaded) {
						if (!TrackDownloader.GetInstance().errorLoadingPS3) {
							track = new Track(legalTName, TrackDownloader.GetInstance().trackData, true);
							if (track.LoadOnlineTrack()) {
								Destroy(trackImage);
								trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
								trackImage.LoadImage(track.imageData);
								if(IsTrackCompleted()) {
									trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
									trackImage.Apply();
								}
								isImageLoaded = true;
								isPS3TrackLoaded = true;
								track.trackName = legalTName;
								track.SavePS3Track();
								 
								trackAuthor = "by: " + track.author;
								selectedTerrain = track.terrainIndex;
							}
						} else {
							if(listIndex == 0) {
								trackType = 0;
								trackName = trackList[listIndex];
								displayTrackName = string.Copy(trackName);
								legalTName = trackName.Replace(" ", "_");
								
								if(track == null)
									track = new Track(legalTName,0);
								else {
									track.trackName = legalTName;
									track.trackType = 0;
								}
								if(track.LoadTrack()) {
									Destroy(trackImage);
									trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false);
									trackImage.LoadImage(track.imageData);
									if(IsTrackCompleted()) {
										trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
										trackImage.Apply();
									}
									trackAuthor = "by: " + track.author;
									isImageLoaded = true;
									isPS3TrackLoaded = true;
									selectedTerrain = track.terrainIndex;
								}
							} else
								trackImage = (Texture2D)Instantiate(noImage);
						}
					}
				}
			} else {
				if(trackType == 0) {
					trackName = trackList[listIndex];
					legalTName = trackName.Replace(" ", "_");
					displayTrackName = string.Copy(trackName);

					if(track == null)
						track = new Track(legalTName, trackType);
					else {
						track.trackName = legalTName;
						track.trackType = trackType;
					}
					// A fresh texture is made before loading; if LoadTrack fails it stays blank
					// and the loaded flags are not raised.
					trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false); 
					
					if(track.LoadTrack()) {
						trackImage.LoadImage(track.imageData);
						if(IsTrackCompleted()) {
							trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
							trackImage.Apply();
						}
						selectedTerrain = track.terrainIndex;
						trackAuthor = "by: " + track.author;
						isImageLoaded = true;
						isOnlineTrackLoaded = true;
						isPS3TrackLoaded = true;
						isButtonPressed = false;
					}
				} else {
					// Custom tracks load only when the list has entries.
					if(listIndex > -1 && customTrackList.Length > 0) {
						trackName = customTrackList[listIndex];
						legalTName = trackName.Replace(" ", "_");
						displayTrackName = string.Copy(trackName);
						
						if(track == null)
							track = new Track(legalTName, trackType);
						else {
							track.trackName = legalTName;
							track.trackType = trackType;
						}
						trackImage = new Texture2D(200,150,TextureFormat.ARGB32,false); 
						
						if(track.LoadCustomTrack()) {
							trackImage.LoadImage(track.imageData);
							if(IsTrackCompleted()) {
								trackImage.SetPixels(179,129,20,20,checkedImage.GetPixels());
								trackImage.Apply();
							}
							selectedTerrain = track.terrainIndex;
							trackAuthor = "by: " + track.author;
							isImageLoaded = true;
							isOnlineTrackLoaded = true;
							isPS3TrackLoaded = true;
							isButtonPressed = false;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Shows only the name of the entry at listIndex, with no image or rating, for use while
	/// auto-repeat moves through the list; FixTrackName does not renumber this name.
	/// </summary>
	public virtual void UpdateTrackName() {
		if(trackType == 1 && onlineTrackList != null && onlineTrackList.Length > listIndex)
			displayTrackName = onlineTrackList[listIndex];
		if(trackType == 0 && trackList.Length > listIndex)
			displayTrackName = trackList[listIndex];
		if(trackType == 2 && customTrackList != null && customTrackList.Length > listIndex)
			displayTrackName = customTrackList[listIndex];
	}

	/// <summary>
	/// Linear scan for a record whose first '|' field equals trackName; an empty trackTimeList
	/// gives false.
	/// </summary>
	public virtual bool IsTrackCompleted() {
		recordTrackName = string.Empty;
		i = 0;
		while(i < trackTimeList.length) {
			recordTrackName = (((string)trackTimeList[i]).Split('|'))[0];
			if(recordTrackName.Equals(trackName))
				return true;
			i++;
		}
		return false;
	}
	
	/// <summary>
	/// Removes the first record for trackName, so its thumbnail loses the check mark; any later
	/// duplicates stay.
	/// </summary>
	public virtual void ResetCompletedTrack() {
		recordTrackName = string.Empty;
		i = 0;
		while(i < trackTimeList.length) {
			recordTrackName = (((string)trackTimeList[i]).Split('|'))[0];
			if(recordTrackName.Equals(trackName)) {
				trackTimeList.RemoveAt(i);
				break;
			}
			i++;
		}
	}
	
	/// <summary>
	/// Finds trackName in the current list and moves listIndex and the slider to it, or to 0 if
	/// absent. For online and ps3 lists it first waits for isAllLoaded and four more seconds.
	/// Setting prevTrackSliderPos too keeps Update from treating the jump as a drag.
	/// </summary>
	public virtual IEnumerator GetIndexFromName(){
		string[] tempList = null;
		
		if(trackType == 0) {
			tempList = trackList;
		}
		else if(trackType == 1) {
			while(!isAllLoaded)
				yield return null;
			
			yield return new WaitForSeconds(4);
			tempList = onlineTrackList;
		}
		else if(trackType == 3) {
			while(!isAllLoaded)
				yield return null;
			
			yield return new WaitForSeconds(4);
			tempList = ps3TrackList;
		}
		else
			tempList = customTrackList;
		
		listIndex = 0;
		var innerTname =  trackName;
		for(int i = 0; i < tempList.Length; i++) { 
			if(tempList[i].Equals(innerTname)) {
				listIndex = i;
				break;
			}
		}
		isTrackFound = true;
		trackSliderPos = listIndex;
		prevTrackSliderPos = trackSliderPos;
		
	}

	/// <summary>
	/// Sets each of five stars from rating: star n is full above n - 0.25, half above n - 0.75,
	/// else empty. For 3.4, stars 1 to 3 are full, star 4 is half because 3.4 &gt; 3.25, and star 5
	/// is empty; a rating of -1 empties all.
	/// </summary>
	public virtual void RatingToStars() {
		for(i = 1; i < 6; i++) {
			if(rating > i-0.25f)
				stars[i-1] = fullstar;
			else if(rating > i-0.75f)
				stars[i-1] = halfstar;
			else
				stars[i-1] = emptystar;
		}
	}
	
	/// <summary>
	/// Requests the rating of the online entry at listIndex, sending its underscored name and an
	/// MD5 of that name plus a fixed suffix. The reply text is read as rating|votes. If the
	/// selection changed during the request, the reply is discarded and the rating reset.
	/// </summary>
	public virtual IEnumerator GetRating() {
		isDownloadingRating = true;
		
		if(trackType == 1) {
			while(!isAllLoaded)
				yield return null;
			yield return new WaitForSeconds(1);
		}
		
		trackRanking = onlineTrackList[listIndex].Replace(" ","_");
		hash = Md5.Md5Sum(trackRanking+"YOUR_RATING_SALT");
		getrating = new WWW("http://www.motorbike-game.example/Motorbike/GetRating2.php?Track="+trackRanking+"&Hash="+hash);
		yield return getrating;
		// Compares against the name selected now, since the selection may have moved on while the
		// request ran.
		if(trackRanking.Equals(onlineTrackList[listIndex].Replace(" ","_"))) {
			if(getrating.error != null) {
				rating = -1;
			} else {
				rating = UnityBuiltins.parseFloat(getrating.text.Split('|')[0]);
				votes = (int)UnityBuiltins.parseFloat(getrating.text.Split('|')[1]);
			}
		} else {
			rating = -1;
			votes = 0;
		}
		RatingToStars();
		isDownloadingRating = false;
		// Clearing isButtonPressed here lets Update handle the slider again after an arrow click
		// on the online list.
		isButtonPressed = false;
	}

	/// <summary>
	/// Copies trackName into displayTrackName and replaces a leading letter with the char code
	/// minus 64, so 'C' (67) becomes 3 and "Cliff" shows as "3liff"; lowercase 'a' (97) becomes 33.
	/// A first character at or below code 64, such as the '0' (48) of the default name, leaves it
	/// unchanged.
	/// </summary>
	public virtual void FixTrackName() {
		displayTrackName = string.Copy(trackName);
		// Only the display copy displayTrackName is changed. trackName keeps the real name, which is
		// used for file lookups, completion checks and search matching.
		firstChar = displayTrackName[0];
		char2Int = System.Convert.ToInt32(firstChar)-64;
		if(char2Int > 0)
			displayTrackName = char2Int+displayTrackName.Substring(1);
	}

	/// <summary>
	/// Runs on searchThread. It reloads the full online list, keeps the entries whose long form
	/// contains the search text in field 0 or 1, ignoring case, and publishes the result through
	/// searchEnded. An empty search keeps the full list, and no match keeps only the first entry,
	/// so the list never becomes empty.
	/// </summary>
	public virtual void SearchTracks() {
		onlineTrackList = TrackRepository.Instance.TrackList;

		if(!prevTrackSearch.Equals(string.Empty)) {
			resultsArray.Clear();
			for(searchIndex = 0; searchIndex < onlineTrackList.Length; searchIndex++) {
				searchArr = longOnlineTrackList[searchIndex].Split('|');
				if(searchArr[0].ToUpper().Contains(prevTrackSearch.ToUpper()) ||
					(searchArr.Length > 1 && searchArr[1].ToUpper().Contains(prevTrackSearch.ToUpper())))
					resultsArray.Add(onlineTrackList[searchIndex]);
			}
			if(resultsArray.length == 0) {
				resultsArray.Add(onlineTrackList[0]);
			}
			onlineTrackList = (string[])resultsArray.ToBuiltin(typeof(string));
		}
		isSearching = false;
		listIndex = 0;
		// prevTrackSliderPos -1 against a slider at 0 makes Update mark the image stale on its
		// next frame.
		prevTrackSliderPos = -1;
		trackSliderPos = 0;
		searchEnded = true;
	}

	public virtual void Main () {}
}
