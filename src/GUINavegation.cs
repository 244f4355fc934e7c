/*
 * Shows the bar that moves between the Game, Settings, Editor and About scenes, and keeps
 * game-wide state around it. When GUISettingss.ps3 is set, Update pauses and unpauses with the
 * Menu or Y buttons, steps navRef with the d-pad and loads the chosen scene, and OnGUItoTex draws
 * four selection grids with navRef marked. Otherwise OnGUItoTex draws clickable buttons along the
 * top. OnGUI sets the layout size and calls OnGUItoTex only in the Editor and About scenes.
 * Preferences go to PlayerPrefs on Start and on quit, when a waiting Data.zip is also unpacked,
 * and StopGame ends an online session.
 */
using System;
using System.IO;
using System.Linq;

using Boo.Lang;
using Boo.Lang.Runtime;

using UnityEngine;

using UnityScript.Lang;

using Network = UnityEngine.Network;

[Serializable]
public class GUINavegation : MonoBehaviour
{
    public GUISkin skinleft;

    public GUISkin skincenter;

    public GUISkin skinright;

    public GUISkin skinalone;

    public GUISkin skinBGletters;

    public RenderTexture rendTexture;

    public GUISkin skinleftPS3;

    public GUISkin skincenterPS3;

    public GUISkin skinrightPS3;

    public GUISkin warningPS3;

    [NonSerialized]
    public static bool showSecondCamera;

    /// <summary>
    /// Flipped by the Menu or Y input in ps3 mode; the d-pad and confirm inputs act only while it
    /// is set, and the grids are drawn only then.
    /// </summary>
    [NonSerialized]
    public static bool paused;

    private bool showBar = true;

    /// <summary>
    /// Index of the selected scene: 0 Game, 1 Settings, 2 Editor, 3 About. Start sets it to the
    /// current scene, and the d-pad keeps it within 0 to 3.
    /// </summary>
    private int navRef;

    /// <summary>
    /// Edge latch for the d-pad: cleared when a step is taken and set again only when no left or
    /// right d-pad button is held on either pad, so holding one moves a single step.
    /// </summary>
    private bool bodyLeanZero = true;

    /// <summary>
    /// Same latch for the Y button, so holding Y toggles the pause only once.
    /// </summary>
    private bool menuZero = true;

    [NonSerialized]
    public static bool loading;

    /// <summary>
    /// maxheight and maxwidth are the size of the area the bar is laid out in, reset by OnGUI on
    /// each GUI pass.
    /// </summary>
    private float maxheight;

    private float maxwidth;

    [NonSerialized]
    public static string gamestate;

    /// <summary>
    /// Top of the ps3 selection grids; the warning label sits 116 below it.
    /// </summary>
    private float offy;

    public virtual void Start()
    {
        loading = false;
        navRef = 0;
        if (Application.loadedLevelName == "Game")
        {
            navRef = 0;
            offy = 140;
        }

        if (Application.loadedLevelName == "Settings")
        {
            navRef = 1;
            offy = 140;
        }

        if (Application.loadedLevelName == "Editor")
        {
            navRef = 2;
            offy = 0;
        }

        if (Application.loadedLevelName == "About")
        {
            navRef = 3;
            offy = 0;
        }

        paused = false;
        // Game time runs at six times normal while unpaused. The pause toggle in Update compares
        // against this exact value to tell which way to switch.
        Time.timeScale = 6f;
        var audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
        int i = 0;
        for (int count = audioSources.Length; i < count; i++)
        {
            // Only sources present when the scene starts get this range; ones created later keep
            // their own value.
            audioSources[i].maxDistance = 10000;
        }

        if (Application.loadedLevelName == "Game")
        {
            // The Game scene overrides the 140 set above and places the grids at 300.
            offy = 300;
        }

        // Runs at every scene start, so values set in the previous scene are written out at each
        // scene change.
        SavePreferences();
    }

    public virtual void Update()
    {
        if (GUISettingss.showNavBar)
        {
            showBar = true;
        }
        else
        {
            // Input.mousePosition has its origin at the bottom left, so this rect is the top tenth
            // of the screen, where the bar is drawn. Moving into the lower nine tenths hides the
            // bar again, and a pointer outside the window leaves showBar as it was.
            if (new Rect(0, Screen.height * 0.9f, Screen.width, Screen.height * 0.1f).Contains(Input.mousePosition))
            {
                showBar = true;
            }

            if (new Rect(0, 0, Screen.width, Screen.height * 0.9f).Contains(Input.mousePosition))
            {
                showBar = false;
            }
        }

        AudioSource[] audioSources;
        if (GUISettingss.ps3)
        {
            if (paused)
            {
                // Returns before the d-pad and confirm handling and before the pause toggle below,
                // so nothing in this method changes navRef or loads a scene in that case.
                if (Application.loadedLevelName == "Settings" && GUISettingss.navRef > -1)
                {
                    return;
                }

                if (!InputManager.GetButton("DPL", 1) && !InputManager.GetButton("DPL", 2) && !InputManager.GetButton("DPR", 1) && !InputManager.GetButton("DPR", 2))
                {
                    bodyLeanZero = true;
                }

                if (bodyLeanZero)
                {
                    // The left arrow counts only on the frame it is pressed, while the pad buttons
                    // are read as held and rely on bodyLeanZero.
                    if (Input.GetKeyDown("left") || InputManager.GetButton("DPL", 1) || InputManager.GetButton("DPL", 2))
                    {
                        bodyLeanZero = false;
                        navRef--;
                        if (navRef < 0)
                        {
                            navRef = 0;
                        }
                    }
                }

                if (bodyLeanZero)
                {
                    if (Input.GetKeyDown("right") || InputManager.GetButton("DPR", 1) || InputManager.GetButton("DPR", 2))
                    {
                        bodyLeanZero = false;
                        navRef++;
                        if (navRef > 3)
                        {
                            navRef = 3;
                        }
                    }
                }

                // Confirms on a Brake press or on the release of A, so the scene loads when A
                // comes up rather than while it is held.
                if (Input.GetButtonDown("Brake") || Input.GetButtonDown("Brake 2") || InputManager.GetButtonUp("A", 1) || InputManager.GetButtonUp("A", 2))
                {
                    if (navRef == 0)
                    {
                        // ps3 mode stays on for Game and Settings and is switched off for Editor
                        // and About, which then get the mouse buttons in OnGUItoTex.
                        GUISettingss.ps3 = true;
                        Application.LoadLevel("Game");
                    }

                    if (navRef == 1)
                    {
                        GUISettingss.ps3 = true;
                        Application.LoadLevel("Settings");
                    }

                    if (navRef == 2)
                    {
                        GUISettingss.ps3 = false;
                        Application.LoadLevel("Editor");
                    }

                    if (navRef == 3)
                    {
                        GUISettingss.ps3 = false;
                        Application.LoadLevel("About");
                    }
                }
            }


            if (!InputManager.GetButton("Y", 1) && !InputManager.GetButton("Y", 2))
            {
                menuZero = true;
            }

            // Either Menu button toggles on its press; Y toggles once per hold through menuZero.
            if (Input.GetButtonDown("Menu") || Input.GetButtonDown("Menu 2") || (menuZero && (InputManager.GetButton("Y", 1) || InputManager.GetButton("Y", 2))))
            {
                menuZero = false;
                // menuZero is already cleared here, so a Y press swallowed in Settings still has
                // to be released before it can toggle again.
                if (Application.loadedLevelName == "Settings" && GUISettingss.navRef > -1)
                {
                    return;
                }

                paused = !paused;
                // Time and sound change only in the Game scene; elsewhere only the flag flips.
                if (Application.loadedLevelName == "Game")
                {
                    // A time scale of 6 means running, so this slows to 0.5 and mutes every source
                    // except the one named Radio Station. Any other value restores 6 and unmutes
                    // all sources.
                    if (Time.timeScale == 6f)
                    {
                        Time.timeScale = 0.5f;
                        audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
                        int i = 0;
                        for (int count = audioSources.Length; i < count; i++)
                        {
                            if (audioSources[i].transform.name != "Radio Station")
                            {
                                audioSources[i].mute = true;
                            }

                            Debug.Log(audioSources[i].transform.name);
                        }
                    }
                    else
                    {
                        Time.timeScale = 6f;
                        audioSources = (AudioSource[])FindObjectsOfType(typeof(AudioSource));
                        int i = 0;
                        for (int count = audioSources.Length; i < count; i++)
                        {
                            audioSources[i].mute = false;
                        }
                    }
                }
            }
        }
    }

    public virtual System.Collections.IEnumerator LoadGame()
    {
        // loading stays set from here on. In ps3 mode LoadLevel runs one frame later, otherwise at
        // once.
        loading = true;
        if (GUISettingss.ps3)
        {
            yield return null;
        }

        Application.LoadLevel("Game");
    }

    public virtual void Awake()
    {
        // Clears any active render target so that later GUI drawing goes to the screen.
        RenderTexture.active = null;
    }

    public virtual void OnGUI()
    {
        if (Application.loadedLevelName == "Editor" || Application.loadedLevelName == "About")
        {
            // A screen narrower than GUISettingss.widthLimit scales the GUI by Screen.width /
            // widthLimit and lays it out as if it were widthLimit wide. For example, a limit of
            // 1000 on an 800 by 600 screen gives a scale of 0.8, maxwidth 1000 and maxheight 750.
            if (Screen.width < GUISettingss.widthLimit)
            {
                GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1f));
                maxwidth = GUISettingss.widthLimit;
                maxheight = GUISettingss.widthLimit * Screen.height / Screen.width;
            }
            else
            {
                maxwidth = Screen.width;
                maxheight = Screen.height;
            }

            OnGUItoTex();
        }
        else
        {
            // Other scenes get a fixed 1024 by 1024 area, and OnGUI draws nothing for them.
            maxwidth = 1024;
            maxheight = 1024;
        }
    }

    public virtual void OnGUItoTex()
    {
        if (GUISettingss.isTakingImage)
        {
            return;
        }

        if (GUISettingss.ps3)
        {
            if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Settings")
            {
                maxwidth = 1024;
                maxheight = 1024;
            }

            // The second rider's view, when the two are shown apart.
            if (showSecondCamera && Application.loadedLevelName == "Game")
            {
                // GUI coordinates start at the top left, so this fills the lower right quarter of
                // the area.
                GUI.DrawTexture(new Rect(maxwidth * 0.5f, maxheight * 0.5f, maxwidth * 0.5f, maxheight * 0.5f), rendTexture);
            }

            if (paused)
            {
                // Stays in force for every grid and the warning below, disabling them until
                // GUISettingss.isOnlineTrackLoaded is true.
                GUI.enabled = GUISettingss.isOnlineTrackLoaded;
                string gameButtonText;
                if (Application.loadedLevelName == "Game")
                {
                    gameButtonText = "New Game";
                }
                else
                {
                    gameButtonText = "Game";
                }

                GUI.skin = skinleftPS3;
                // Each grid holds one button and gets navRef minus its position as its selected
                // index, so only the grid at navRef receives 0 and is drawn selected. For navRef 2
                // the grids get 2, 1, 0 and -1, and only Editor is marked. The four 160-wide grids
                // span from 320 left of centre to 320 right of it.
                GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 320, offy, 160, 96), navRef, new[] { gameButtonText }, 1);
                GUI.skin = skincenterPS3;
                GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 160, offy, 160, 96), navRef - 1, new[] { "Settings" }, 1);
                GUI.SelectionGrid(new Rect(maxwidth * 0.5f, offy, 160, 96), navRef - 2, new[] { "Editor" }, 1);
                GUI.skin = skinrightPS3;
                GUI.SelectionGrid(new Rect(maxwidth * 0.5f + 160, offy, 160, 96), navRef - 3, new[] { "About" }, 1);
                // Choosing Editor or About from Game or Settings shows a warning first, since
                // loading those scenes turns ps3 mode off.
                if (navRef > 1)
                {
                    if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Settings")
                    {
                        GUI.skin = warningPS3;
                        GUI.Label(new Rect(maxwidth * 0.5f - 300, offy + 116, 600, 60), "Prepare to take off your goggles");
                    }
                }
            }
        }
        else
        {
            if (showBar)
            {
                if (Application.loadedLevelName != "Game")
                {
                    // Outside Game, the buttons are disabled while logged in, while
                    // GUISettingss.disabled is set, or before an online track has loaded.
                    if (GUIQuabetix.loggedin || GUISettingss.disabled || !GUISettingss.isOnlineTrackLoaded)
                    {
                        GUI.enabled = false;
                    }
                }

                string gameButtonText;
                if (Application.loadedLevelName == "Game")
                {
                    gameButtonText = "New Game";
                }
                else
                {
                    gameButtonText = "Game";
                }

                // In Game during a logged-in session, only a Logout button is offered, and it runs
                // StopGame.
                if (Application.loadedLevelName == "Game" && GUIQuabetix.loggedin)
                {
                    GUI.skin = skinBGletters;
                    GUI.Label(new Rect(maxwidth * 0.5f - 61, 1, 120, 60), "Logout");
                    GUI.skin = skinalone;
                    if (GUI.Button(new Rect(maxwidth * 0.5f - 60, 0, 120, 60), "Logout"))
                    {
                        StartCoroutine(StopGame());
                    }
                }
                else
                {
                    // The whole row is skipped in Game while VideoControl.saveVideo is set.
                    if (!(Application.loadedLevelName == "Game") || !VideoControl.saveVideo)
                    {
                        if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
                        {
                            // In Game and Editor, a skinBGletters label is drawn one pixel left of
                            // and below each button, underneath it, before the button itself.
                            GUI.skin = skinBGletters;
                            GUI.Label(new Rect(maxwidth * 0.5f - 241, 1, 120, 60), gameButtonText);
                        }

                        GUI.skin = skinleft;
                        if (GUI.Button(new Rect(maxwidth * 0.5f - 240, 0, 120, 60), gameButtonText))
                        {
                            // New Game is shown only from the Game scene, and it sets
                            // GUISettingss.startNewGame before reloading Game.
                            if (gameButtonText == "New Game")
                            {
                                GUISettingss.startNewGame = true;
                            }

                            GUISettingss.ps3 = true;
                            Application.LoadLevel("Game");
                        }

                        if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
                        {
                            GUI.skin = skinBGletters;
                            GUI.Label(new Rect(maxwidth * 0.5f - 121, 1, 120, 60), "Settings");
                        }

                        GUI.skin = skincenter;
                        if (GUI.Button(new Rect(maxwidth * 0.5f - 120, 0, 120, 60), "Settings"))
                        {
                            GUISettingss.ps3 = true;
                            Application.LoadLevel("Settings");
                        }

                        if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
                        {
                            GUI.skin = skinBGletters;
                            GUI.Label(new Rect(maxwidth * 0.5f - 1, 1, 120, 60), "Editor");
                        }

                        GUI.skin = skincenter;
                        if (GUI.Button(new Rect(maxwidth * 0.5f, 0, 120, 60), "Editor"))
                        {
                            GUISettingss.ps3 = false;
                            Application.LoadLevel("Editor");
                        }

                        if (Application.loadedLevelName == "Game" || Application.loadedLevelName == "Editor")
                        {
                            GUI.skin = skinBGletters;
                            GUI.Label(new Rect(maxwidth * 0.5f + 119, 1, 120, 60), "About");
                        }

                        GUI.skin = skinright;
                        if (GUI.Button(new Rect(maxwidth * 0.5f + 120, 0, 120, 60), "About"))
                        {
                            GUISettingss.ps3 = false;
                            Application.LoadLevel("About");
                        }

                        GUI.skin = skincenter;
                        // The current scene's button is overdrawn by a one-item SelectionGrid with
                        // index 0, which shows it selected; Game gets no such marker.
                        if (Application.loadedLevelName == "Settings")
                        {
                            GUI.SelectionGrid(new Rect(maxwidth * 0.5f - 120, 0, 120, 60), 0, new[] { "Settings" }, 1);
                        }

                        if (Application.loadedLevelName == "Editor")
                        {
                            GUI.SelectionGrid(new Rect(maxwidth * 0.5f, 0, 120, 60), 0, new[] { "Editor" }, 1);
                        }

                        GUI.skin = skinright;
                        if (Application.loadedLevelName == "About")
                        {
                            GUI.SelectionGrid(new Rect(maxwidth * 0.5f + 120, 0, 120, 60), 0, new[] { "About" }, 1);
                        }
                    }
                }
            }
        }
    }

    public virtual void SavePreferences()
    {
        PlayerPrefs.SetFloat("VolumeFX", GUISettingss.volumeFX);
        PlayerPrefs.SetFloat("VolumeBG", GUISettingss.volumeBG);
        PlayerPrefs.SetString("Track", GUISettingss.trackName);
        PlayerPrefs.SetInt("TrackType", GUISettingss.trackType);
        PlayerPrefs.SetInt("Terrain", GUISettingss.selectedTerrain);
        // Bools are stored as 1 for true and 0 for false.
        PlayerPrefs.SetInt("FastRender", !GUISettingss.fastRender ? 0 : 1);
        PlayerPrefs.SetInt("ShowInstructions", !GUISettingss.showInstructions ? 0 : 1);
        PlayerPrefs.SetInt("NightMode", !GUISettingss.nightMode ? 0 : 1);
        PlayerPrefs.SetInt("FasterRender", !GUISettingss.fasterRender ? 0 : 1);
        PlayerPrefs.SetInt("NavigationBar", !GUISettingss.showNavBar ? 0 : 1);
        PlayerPrefs.SetInt("SettingsBar", !GUISettingss.showSetBar ? 0 : 1);
        PlayerPrefs.SetInt("GameMode", GUISettingss.gameMode);
        // Indexes 0 and 1 hold the first and second player's choices, so pilot, bike, riderStyle
        // and bikeStyle each need at least two entries.
        PlayerPrefs.SetInt("Pilot1", GUISettingss.pilot[0]);
        PlayerPrefs.SetInt("Pilot2", GUISettingss.pilot[1]);
        PlayerPrefs.SetInt("Bike1", GUISettingss.bike[0]);
        PlayerPrefs.SetInt("Bike2", GUISettingss.bike[1]);
        PlayerPrefs.SetInt("RiderStyle1", GUISettingss.riderStyle[0]);
        PlayerPrefs.SetInt("RiderStyle2", GUISettingss.riderStyle[1]);
        PlayerPrefs.SetInt("BikeStyle1", GUISettingss.bikeStyle[0]);
        PlayerPrefs.SetInt("BikeStyle2", GUISettingss.bikeStyle[1]);
        PlayerPrefs.SetString("Username", GUIQuabetix.username);
        PlayerPrefs.DeleteKey("Password"); // the password is typed at each login, never stored
        string trackTimes = string.Empty;
        int i = 0;
        // Joins the times with » between them and none after the last. Two entries a and b give
        // a»b, and an empty list gives an empty string.
        while (i < GUISettingss.trackTimeList.length)
        {
            trackTimes = RuntimeServices.op_Addition(trackTimes, GUISettingss.trackTimeList[i]);
            if (i < GUISettingss.trackTimeList.length - 1)
            {
                trackTimes = RuntimeServices.op_Addition(trackTimes, "»");
            }

            i++;
        }

        PlayerPrefs.SetString("TrackTimes", trackTimes);
        string ratedTracks = string.Empty;
        int j = 0;
        // Rated tracks are joined the same way, but with one per line.
        while (j < GUISettingss.ratedTracks.length)
        {
            ratedTracks = RuntimeServices.op_Addition(ratedTracks, GUISettingss.ratedTracks[j]);
            if (j < GUISettingss.ratedTracks.length - 1)
            {
                ratedTracks = RuntimeServices.op_Addition(ratedTracks, "\n");
            }

            j++;
        }

        PlayerPrefs.SetString("RatedTracks", ratedTracks);
    }

    public virtual void OnApplicationQuit()
    {
        SavePreferences();
        // On macOS, a Data.zip inside the app bundle is unpacked over Contents, with unzip's -o
        // replacing existing files without asking, and is then removed. The paths are relative to
        // the working directory.
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            if (File.Exists("Motorbike.app/Contents/Data.zip"))
            {
                Shell.shell(
                    "unzip",
                    "-od Motorbike.app/Contents Motorbike.app/Contents/Data.zip");
                File.Delete("Motorbike.app/Contents/Data.zip");
            }
        }

        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            // The extraction folder is the data path with its last nine characters dropped, turned
            // into backslash form for the script.
            string extractTo = Application.dataPath.Substring(
                0,
                Extensions.get_length(Application.dataPath) - 9);
            extractTo = extractTo.Replace("/", "\\");
            string pathToZipFile = RuntimeServices.op_Addition(extractTo, "\\Data\\Data.zip");
            string extractTemp = RuntimeServices.op_Addition(extractTo, "\\Data\\Temp");
            string dataPath = Application.dataPath;
            if (File.Exists(RuntimeServices.op_Addition(dataPath, "/Data.zip")))
            {
                if (File.Exists(RuntimeServices.op_Addition(dataPath, "/Update.vbs")))
                {
                    File.Delete(RuntimeServices.op_Addition(dataPath, "/Update.vbs"));
                }

                // The script unpacks the zip into Data\Temp first, then copies the result over
                // extractTo and removes Temp. Option 16 on CopyHere answers yes to every prompt,
                // so existing files are replaced.
                StreamWriter streamWriter = File.CreateText("Data\\Update.vbs");
                streamWriter.WriteLine(RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("pathToZipFile = \"", pathToZipFile),
                        "\""));
                streamWriter.WriteLine(RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("extractTemp = \"", extractTemp),
                        "\""));
                streamWriter.WriteLine(RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("extractTo = \"", extractTo),
                        "\""));
                streamWriter.WriteLine("Set oUnzipFSO = CreateObject(\"Scripting.FileSystemObject\")");
                streamWriter.WriteLine("If oUnzipFSO.FolderExists(extractTemp) Then");
                streamWriter.WriteLine("\toUnzipFSO.DeleteFolder(extractTemp)");
                streamWriter.WriteLine("End If");
                streamWriter.WriteLine("oUnzipFSO.CreateFolder(extractTemp)");
                streamWriter.WriteLine("Set objShell = CreateObject(\"Shell.Application\")");
                streamWriter.WriteLine("Set objSource = objShell.NameSpace(pathToZipFile).Items()");
                streamWriter.WriteLine("Set objTarget = objShell.NameSpace(extractTemp)");
                streamWriter.WriteLine("objTarget.CopyHere objSource");
                streamWriter.WriteLine("Set objSource = objShell.NameSpace(extractTemp).Items()");
                streamWriter.WriteLine("Set objTarget = objShell.NameSpace(extractTo)");
                streamWriter.WriteLine("intOptions = 16");
                streamWriter.WriteLine("objTarget.CopyHere objSource, intOptions");
                streamWriter.WriteLine("oUnzipFSO.DeleteFolder(extractTemp)");
                streamWriter.Close();
                // Once the Shell.shell call returns, the zip and the script are deleted.
                Shell.shell("cscript.exe", "Data/Update.vbs");
                File.Delete(RuntimeServices.op_Addition(dataPath, "/Data.zip"));
                File.Delete(RuntimeServices.op_Addition(dataPath, "/Update.vbs"));
            }
        }
    }

    public virtual System.Collections.IEnumerator StopGame()
    {
        // Tells the opponent the game is stopping, then clears the invite, opponent and login
        // state locally before the server logout, so the session ends here even if the request
        // fails.
        StartCoroutine(
            GUIQuabetix.instance.SendMsg(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition("Stop Game from ", GUIQuabetix.username),
                        " to "),
                    GUIQuabetix.opponent)));
        GUIQuabetix.hidesome = false;
        GUIQuabetix.invited = string.Empty;
        GUIQuabetix.invitedby = string.Empty;
        GUIQuabetix.opponent = string.Empty;
        GUISettingss.disabled = false;
        GUIQuabetix.loggedin = false;
        gamestate = "FINISHED";
        WWW hs_out = new WWW(
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(GUIQuabetix.servername, "logout.php?name="),
                GUIQuabetix.userid));
        yield return hs_out;
        // A failed logout is only logged; the network disconnect and the removal of the named
        // clone object still follow.
        if (!string.IsNullOrEmpty(hs_out.error))
        {
            Debug.Log(RuntimeServices.op_Addition("Error: ", hs_out.error));
        }

        Network.Disconnect();
        Destroy(GameObject.Find("Moto_TRS(Clone)2"));
    }

    public virtual void Main()
    {
    }
}
