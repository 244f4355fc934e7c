/*
 * Runs the intro scene: it plays the intro video and its audio, loads saved settings and rider
 * choices from PlayerPrefs into the static GUISettingss and GUIQuabetix fields, and checks the
 * stored email and key code against a license server. It then reads the published version files
 * and may download an update archive. Start launches InitializeGame as a coroutine, and
 * InitializeGame sets allchecks only after every network step has finished. Update waits for that
 * flag, for the video and audio to stop and for Splash.copyDone before it loads the "Game" level,
 * with a 90-second timed fallback. Status text reaches the player through messageString, which
 * OnGUI draws under the video.
 */
using UnityEngine;
using System;
using System.Collections;
using System.IO;
using UnityScript.Lang;
using Array = UnityScript.Lang.Array;

[Serializable]
public class PlayIntroSound : MonoBehaviour
{
    /// <summary>
    /// Text drawn under the video by OnGUI. Later checks in InitializeGame overwrite earlier ones,
    /// so the last matching branch decides what the player reads.
    /// </summary>
    private string messageString = String.Empty;
    /// <summary>
    /// Holds the raw server reply, then its second '&gt;'-separated field. It is null before any
    /// reply and "Error" when a request failed.
    /// </summary>
    private string theresult;
    /// <summary>
    /// Key code read from PlayerPrefs. It is typed object, so it is compared with object.Equals and
    /// cast to string when posted.
    /// </summary>
    [NonSerialized]
    public static object thecode;
    public MovieTexture MyVideoTexture;
    /// <summary>
    /// Starts equal to gameversion and is replaced by the server's text only when that download
    /// succeeds, so a failed fetch means no update is attempted.
    /// </summary>
    [NonSerialized]
    public static object publishedversion;
    [NonSerialized]
    public static object previousversion;
    /// <summary>
    /// Local major version. An update is downloaded only when the published major version equals
    /// this one.
    /// </summary>
    [NonSerialized]
    public static object mayorversion;
    [NonSerialized]
    public static object publmayorversion;
    /// <summary>
    /// Set true only at the very end of InitializeGame. Update will not load the Game level through
    /// its normal path until then.
    /// </summary>
    [NonSerialized]
    public static bool allchecks;
    /// <summary>
    /// True while an update archive downloads. It blocks the 90-second fallback in Update, so the
    /// level change cannot cut a download short.
    /// </summary>
    private bool updating;
    /// <summary>
    /// Download progress from 0 to 1, refreshed every 0.1 seconds inside the update loops.
    /// </summary>
    private float upgprogress;
    public GUISkin skinrest;
    /// <summary>
    /// Inspector flag copied into GUISettingss.ps3 and used by OnGUI to switch to skinPS3 and show
    /// the headset prompt.
    /// </summary>
    public bool ps3;
    public GUISkin skinPS3;
    [NonSerialized]
    public static string theemail = String.Empty;
    [NonSerialized]
    public static string gameversion = "7.2.0.0 for Oculus Rift";
    public virtual void Start()
    {
        // The flags are reset before the coroutine starts. allchecks is static and keeps its value
        // across scene loads, so a value left true from an earlier visit would otherwise let
        // Update leave before the checks run again.
        GUISettingss.gamePad = InputManager.SetPad();
        updating = false;
        allchecks = false;
        StartCoroutine_Auto(InitializeGame());
    }
    public virtual IEnumerator InitializeGame()
    {
        // Video and sound start only if the video is not already playing. Update later waits for
        // both to stop.
        if (!MyVideoTexture.isPlaying)
        {
            MyVideoTexture.Play();
            audio.Play();
        }
        gameversion = "7.2.0.0 for Oculus Rift";
        publishedversion = gameversion;
        mayorversion = "40";
        publmayorversion = mayorversion;
        GUIAbout.coincharged = false;
        theemail = String.Empty;
        thecode = String.Empty;
        // Each PlayerPrefs read falls back to its default when the key was never saved. A fresh
        // install, for example, gets an effects volume of 1 and a background volume of 0.5.
        GUISettingss.volumeFX = PlayerPrefs.GetFloat("VolumeFX", 1f);
        GUISettingss.volumeBG = PlayerPrefs.GetFloat("VolumeBG", 0.5f);
        GUISettingss.trackName = PlayerPrefs.GetString("Track", "01 - Basics_Bumps");
        GUISettingss.trackType = PlayerPrefs.GetInt("TrackType", 0);
        GUISettingss.selectedTerrain = PlayerPrefs.GetInt("Terrain", 0);
        // Flags are stored as ints, and only a stored 1 reads as true.
        GUISettingss.showInstructions = PlayerPrefs.GetInt("ShowInstructions", 1) == 1;
        GUISettingss.fastRender = PlayerPrefs.GetInt("FastRender", 1) == 1;
        GUISettingss.nightMode = PlayerPrefs.GetInt("NightMode", 0) == 1;
        GUISettingss.fasterRender = PlayerPrefs.GetInt("FasterRender", 1) == 1;
        GUISettingss.showNavBar = PlayerPrefs.GetInt("NavigationBar", 1) == 1;
        GUISettingss.showSetBar = PlayerPrefs.GetInt("SettingsBar", 1) == 1;
        GUISettingss.gameMode = PlayerPrefs.GetInt("GameMode", 0);
        // Mode 0 is the only value that leaves multiplayer off; any other saved mode turns it on.
        if (GUISettingss.gameMode == 0)
        {
            GUISettingss.multiplayer = false;
        }
        else
        {
            GUISettingss.multiplayer = true;
        }
        // Slots 0 and 1 hold the two riders' picks, with different pilot and bike defaults for
        // each.
        GUISettingss.pilot[0] = PlayerPrefs.GetInt("Pilot1", 1);
        GUISettingss.pilot[1] = PlayerPrefs.GetInt("Pilot2", 3);
        GUISettingss.bike[0] = PlayerPrefs.GetInt("Bike1", 0);
        GUISettingss.bike[1] = PlayerPrefs.GetInt("Bike2", 1);
        GUISettingss.riderStyle[0] = PlayerPrefs.GetInt("RiderStyle1", 0);
        GUISettingss.riderStyle[1] = PlayerPrefs.GetInt("RiderStyle2", 0);
        GUISettingss.bikeStyle[0] = PlayerPrefs.GetInt("BikeStyle1", 0);
        GUISettingss.bikeStyle[1] = PlayerPrefs.GetInt("BikeStyle2", 0);
        // Track times are saved as one string and split on the '»' character. With no saved key
        // the string is empty, and the split yields a single empty element.
        GUISettingss.trackTimeList = new Array((IEnumerable)PlayerPrefs.GetString("TrackTimes").Split("»"[0]));
        GUISettingss.ratedTracks = (Array)PlayerPrefs.GetString("RatedTracks", String.Empty).Split("\n"[0]);
        GUIQuabetix.username = PlayerPrefs.GetString("Username", "Username");
        GUIQuabetix.password = PlayerPrefs.GetString("Password", "Password");
        theemail = PlayerPrefs.GetString("Email", String.Empty);
        thecode = PlayerPrefs.GetString("KeyCode", String.Empty);
        GUISettingss.ps3 = ps3;
        yield return new WaitForSeconds(1f);

        // Emails of six characters or fewer skip validation and leave the game locked. Otherwise
        // the stored code is matched against the Subscription, PayPerPlay and Motorbike codes in
        // that order, and the first match picks the server to ask.
        if (theemail.Length > 6)
        {
            string subscriptionCode = GUIAbout.generatePassword(theemail, "Subscription");
            if (object.Equals(subscriptionCode, thecode))
            {
                string expiry = null;
                string status = null;
                WWWForm form = new WWWForm();
                form.AddField("id", "null");
                form.AddField("Key", (string)thecode);
                WWW request = new WWW(GUIAbout.thesaddress, form);
                yield return request;
                if (!String.IsNullOrEmpty(request.error))
                {
                    theresult = "Error";
                }
                else
                {
                    theresult = request.text;
                    // Parsing example: a reply "x<br>M<br>D<br>S" becomes "x>M>D>S" once "<br" is
                    // removed. parts[1] is then M, the registered machine compared with the MAC
                    // address below, parts[2] is the expiry D and parts[3] is the status S. The
                    // text before the first '>' is dropped.
                    if (theresult != null && theresult != String.Empty)
                    {
                        string[] parts = theresult.Replace("<br", String.Empty).Split('>');
                        theresult = parts[1];
                        expiry = parts[2];
                        status = parts[3];
                    }
                }
                // A second attempt is made only when the first left the result null. The new
                // request is created before the 2-second wait, so it is already running during
                // that wait.
                if (theresult == null)
                {
                    request = new WWW(GUIAbout.thesaddress, form);
                    yield return new WaitForSeconds(2f);
                    yield return request;
                    if (!String.IsNullOrEmpty(request.error))
                    {
                        theresult = "Error";
                    }
                    else
                    {
                        theresult = request.text;
                        if (theresult != null && theresult != String.Empty)
                        {
                            string[] parts = theresult.Replace("<br", String.Empty).Split('>');
                            theresult = parts[1];
                            expiry = parts[2];
                            status = parts[3];
                        }
                    }
                }
                // An empty reply means the key is unknown, and "Error" means the server could not
                // be reached. Only a reply naming this machine's MAC address with status VALID
                // unlocks the game and stores the expiry.
                if (theresult == String.Empty)
                {
                    messageString = "This license is not registered \nas a previous purchase.";
                }
                if (theresult == "Error")
                {
                    messageString = "Please connect your computer to the \nInternet to validate your subscription.";
                }
                string macAddress = GUIAbout.getMacAddress();
                if (theresult == macAddress && status == "EXPIRED")
                {
                    messageString = "This subscription has expired.\nPlease visit www.vendor.example to renew it.";
                }
                if (theresult == macAddress && status == "VALID")
                {
                    GUIAbout.unlocked = true;
                    GUIAbout.expiration = expiry;
                }
                // Any other non-empty reply, except "Unassigned", is treated as another machine
                // holding the license. "Unassigned" and a null result set no message and leave
                // unlocked as it was.
                if (theresult != null && theresult != "Error" && theresult != macAddress && theresult != String.Empty && theresult != "Unassigned")
                {
                    messageString = "There is another computer \nregistered with this license.";
                }
            }
            else
            {
                // Coins are reset before the pay-per-play check, so a code of any other kind ends
                // with zero coins.
                GUIAbout.koins = 0;
                string payPerPlayCode = GUIAbout.generatePassword(theemail, "PayPerPlay");
                if (object.Equals(payPerPlayCode, thecode))
                {
                    int coins = 0;
                    WWWForm form = new WWWForm();
                    form.AddField("id", "null");
                    form.AddField("Key", (string)thecode);
                    WWW request = new WWW(GUIAbout.thepaddress, form);
                    yield return request;
                    if (!String.IsNullOrEmpty(request.error))
                    {
                        theresult = "Error";
                    }
                    else
                    {
                        theresult = request.text;
                        if (theresult != null && theresult != String.Empty)
                        {
                            string[] parts = theresult.Replace("<br", String.Empty).Split('>');
                            theresult = parts[1];
                            // The third field of a pay-per-play reply is the coin count.
                            coins = UnityBuiltins.parseInt(parts[2]);
                        }
                    }
                    if (theresult == null)
                    {
                        request = new WWW(GUIAbout.thepaddress, form);
                        yield return new WaitForSeconds(2f);
                        yield return request;
                        if (!String.IsNullOrEmpty(request.error))
                        {
                            theresult = "Error";
                        }
                        else
                        {
                            theresult = request.text;
                            if (theresult != null && theresult != String.Empty)
                            {
                                string[] parts = theresult.Replace("<br", String.Empty).Split('>');
                                theresult = parts[1];
                                coins = UnityBuiltins.parseInt(parts[2]);
                            }
                        }
                    }
                    if (theresult == String.Empty)
                    {
                        messageString = "This license is not registered \nas a previous purchase.";
                    }
                    if (theresult == "Error")
                    {
                        messageString = "Please connect your computer to the \nInternet to validate your game coins.";
                    }
                    string macAddress = GUIAbout.getMacAddress();
                    // Coins are granted only when the registered machine is this one. A count
                    // below 1 shows the out-of-coins message and keeps koins at 0.
                    if (theresult == macAddress)
                    {
                        GUIAbout.koins = coins;
                        if (coins < 1)
                        {
                            messageString = "Your game coins are finished. Please visit \nwww.vendor.example to purchase some more.";
                            GUIAbout.koins = 0;
                        }
                    }
                    if (theresult != null && theresult != "Error" && theresult != macAddress && theresult != String.Empty && theresult != "Unassigned")
                    {
                        messageString = "There is another computer \nregistered with this license.";
                    }
                }
                else
                {
                    // The third code kind. A mismatch here means the email and code fit none of
                    // the three kinds.
                    string gameCode = GUIAbout.generatePassword(theemail, "Motorbike");
                    if (!object.Equals(gameCode, thecode))
                    {
                        GUIAbout.unlocked = false;
                        messageString = "Email or KeyCode is not correct.";
                    }
                    else if (Application.platform == RuntimePlatform.OSXDashboardPlayer)
                    {
                        // On the OSX dashboard player, a matching code unlocks without contacting
                        // the server.
                        GUIAbout.unlocked = true;
                    }
                    else
                    {
                        // Unlike the other two paths, this form also sends the game name, and the
                        // reply is compared whole instead of being split.
                        WWWForm gameForm = new WWWForm();
                        gameForm.AddField("id", "null");
                        gameForm.AddField("Game", "Motorbike");
                        gameForm.AddField("Key", (string)thecode);
                        WWW request = new WWW(GUIAbout.themaddress, gameForm);
                        yield return request;
                        if (!String.IsNullOrEmpty(request.error))
                        {
                            theresult = "Error";
                        }
                        else
                        {
                            theresult = request.text;
                        }
                        if (theresult == null)
                        {
                            request = new WWW(GUIAbout.themaddress, gameForm);
                            yield return new WaitForSeconds(2f);
                            yield return request;
                            if (!String.IsNullOrEmpty(request.error))
                            {
                                theresult = "Error";
                            }
                            else
                            {
                                theresult = request.text;
                            }
                        }
                        if (theresult == String.Empty)
                        {
                            messageString = "This license is not registered \nas a previous purchase.";
                            GUIAbout.unlocked = false;
                        }
                        if (theresult == "Error")
                        {
                            // A failed request unlocks here, so a matching code still works
                            // offline. Only an empty reply or a different registered machine locks
                            // it.
                            GUIAbout.unlocked = true;
                        }
                        string macAddress = GUIAbout.getMacAddress();
                        if (theresult == macAddress)
                        {
                            GUIAbout.unlocked = true;
                        }
                        if (theresult != null && theresult != "Error" && theresult != macAddress && theresult != String.Empty && theresult != "Unassigned")
                        {
                            messageString = "There is another computer \nregistered with this license.";
                            GUIAbout.unlocked = false;
                            if (Application.platform == RuntimePlatform.WindowsPlayer)
                            {
                                // On Windows, the reply is also compared with the first "Physical
                                // Address" entry in the ipconfig /all output. The value is read 37
                                // characters after the label and is 17 characters long, the length
                                // of a MAC written as six hex pairs joined by dashes. A match
                                // swaps the generic message for the reset-registration message.
                                string physicalAddress = Shell.shell("ipconfig", "/all");
                                physicalAddress = physicalAddress.Substring(physicalAddress.IndexOf("Physical Address") + 37, 17);
                                if (theresult == physicalAddress)
                                {
                                    messageString = "There is a problem with this license.\nPlease contact info@vendor.example\nto reset your registration.";
                                }
                            }
                        }
                    }
                }
            }
        }
        else
        {
            // With no usable email the game stays locked, and the version check below still runs.
            GUIAbout.unlocked = false;
        }

        // Each version file replaces its static only when the download succeeds, so an offline run
        // keeps the built-in values and skips the update.
        WWW versionRequest = new WWW("http://www.vendor.example/Motorbike/downloads/version.txt");
        yield return versionRequest;
        if (String.IsNullOrEmpty(versionRequest.error))
        {
            publishedversion = versionRequest.text;
        }
        versionRequest = new WWW("http://www.vendor.example/Motorbike/downloads/mayorversion.txt");
        yield return versionRequest;
        if (String.IsNullOrEmpty(versionRequest.error))
        {
            publmayorversion = versionRequest.text;
        }
        // The previous-version file is fetched only on the OSX player.
        if (Application.platform == RuntimePlatform.OSXPlayer)
        {
            versionRequest = new WWW("http://www.vendor.example/Motorbike/downloads/preversion.txt");
            yield return versionRequest;
            if (String.IsNullOrEmpty(versionRequest.error))
            {
                previousversion = versionRequest.text;
            }
        }

        // An update runs only when the published version differs, the major versions match and the
        // platform is the OSX player.
        if (!object.Equals(publishedversion, gameversion) && object.Equals(publmayorversion, mayorversion) && Application.platform == RuntimePlatform.OSXPlayer)
        {
            updating = true;
            upgprogress = 0f;
            WWW download = new WWW("https://www.vendor.example/Motorbike/downloads/Data.zip");
            // Polls every 0.1 seconds, recording progress until the download completes.
            while (!download.isDone)
            {
                upgprogress = download.progress;
                yield return new WaitForSeconds(0.1f);
            }
            if (String.IsNullOrEmpty(download.error))
            {
                // The relative path resolves against the process working directory.
                File.WriteAllBytes("Motorbike.app/Contents/Data.zip", download.bytes);
            }
            else
            {
                print("Error");
            }
            // The success message is set only when there was no error; a failed download is only
            // printed to the console.
            if (String.IsNullOrEmpty(download.error))
                messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            updating = false;
            // allchecks stays false for two more seconds after the download finishes.
            yield return new WaitForSeconds(2f);
        }
        if (!object.Equals(publishedversion, gameversion) && object.Equals(publmayorversion, mayorversion) && Application.platform == RuntimePlatform.WindowsPlayer)
        {
            updating = true;
            upgprogress = 0f;
            WWW download = new WWW("https://www.vendor.example/Motorbike/downloads/WData.zip");
            while (!download.isDone)
            {
                upgprogress = download.progress;
                yield return new WaitForSeconds(0.1f);
            }
            if (String.IsNullOrEmpty(download.error))
            {
                // Stripping 15 characters removes a trailing segment such as "/Motorbike_Data",
                // which is 15 characters long. The folder name is then appended again with
                // backslashes, so the archive lands inside the data folder.
                string installFolder = Application.dataPath.Substring(0, Application.dataPath.Length - 15);
                installFolder = installFolder.Replace("/", "\\");
                string zipPath = installFolder + "\\Motorbike_Data\\Data.zip";
                File.WriteAllBytes(zipPath, download.bytes);
            }
            else
            {
                print("Error");
            }
            if (String.IsNullOrEmpty(download.error))
                messageString = "Update Installed. Changes will not take \nplace until you next run the Game.";
            updating = false;
            yield return new WaitForSeconds(2f);
        }
        // Reached at the end of every path, including failed requests, so a failed check never
        // blocks the level load.
        allchecks = true;
    }
    public virtual void Update()
    {
        // Normal exit: the intro media has finished, the checks are done and Splash has finished
        // its copy.
        if (!MyVideoTexture.isPlaying && !audio.isPlaying && allchecks && Splash.copyDone)
        {
            Application.LoadLevel("Game");
        }
        // Time.time counts seconds since the application started, not since this scene loaded. The
        // fallback clears unlocked and ps3, then rechecks only the Motorbike code offline, so
        // unlocks granted by the subscription or pay-per-play paths do not carry into this load.
        if (Time.time > 90 && !updating && Splash.copyDone)
        {
            GUIAbout.unlocked = false;
            GUISettingss.ps3 = false;
            if (theemail.Length > 6)
            {
                string a = GUIAbout.generatePassword(theemail, "Motorbike");
                if (object.Equals(a, thecode))
                {
                    GUIAbout.unlocked = true;
                }
            }
            Application.LoadLevel("Game");
        }
    }
    public virtual void OnGUI()
    {
        // Both axes scale by Screen.width / widthLimit, so the GUI works on a virtual canvas
        // widthLimit units wide. For example, with a widthLimit of 1024 on a 2048×1152 screen the
        // scale is 2.
        GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * (Screen.width) / GUISettingss.widthLimit, 1f));
        int width = GUISettingss.widthLimit;
        // Canvas height keeps the screen's aspect ratio using integer division: 1024 * 1152 / 2048
        // = 576 in the example above.
        int height = (GUISettingss.widthLimit * Screen.height / Screen.width);
        // The video is drawn as a 600×400 box centred on the canvas, and the message label sits
        // directly below it.
        GUI.Box(new Rect(width / 2 - 300, height / 2 - 200, 600, 400), MyVideoTexture, GUIStyle.none);
        GUI.skin = skinrest;
        GUI.skin.label.alignment = TextAnchor.UpperCenter;
        GUI.Label(new Rect(width / 2 - 200, height / 2 + 200, 400, 50), messageString);
        if (ps3)
        {
            GUI.skin = skinPS3;
            GUI.Label(new Rect(width * 0.5f - 200, height - 80, 400, 50), "Put on your Oculus Rift goggles");
        }
        // Upper-left alignment is restored on whichever skin is active at the end of the frame.
        GUI.skin.label.alignment = TextAnchor.UpperLeft;
    }
}
