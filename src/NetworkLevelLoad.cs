/// <summary>
/// A networked loader that outlives scene loads. Its RPCs load a level or the Game scene while
/// network traffic is held, and write received track data, hashes, the next track index and the
/// opponent's crash and camera state into static fields of GUISettingss and GUIQuabetix. Unity's
/// connection callbacks keep GUIQuabetix.connectedtoserver current, and a disconnect outside a
/// finished game resets the online state and logs the user out. Update names the object
/// ConnectedGUI once it leaves Settings and tears the connection down when it comes back.
/// </summary>
[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.NetworkView))]
public class NetworkLevelLoad : UnityEngine.MonoBehaviour {
    private int lastLevelPrefix = 0;
    public virtual void Awake() {
        UnityEngine.Object.DontDestroyOnLoad(this);
        // Putting this view in group 1 keeps its own RPCs flowing while the loaders below turn
        // sending off for group 0 only.
        this.networkView.group = 1;
    }
    public virtual void Update() {
        if (UnityEngine.Application.loadedLevelName == "Settings") {
            // Only an object renamed outside Settings disconnects here, so one that has not yet
            // left Settings stays connected.
            if (this.gameObject.name == "ConnectedGUI") {
                UnityEngine.Network.Disconnect();
                UnityEngine.MasterServer.UnregisterHost();
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
        else {
            this.gameObject.name = "ConnectedGUI";
        }
    }
    [UnityEngine.RPC()]
    public virtual System.Collections.IEnumerator LoadLevel(string level, int levelPrefix) {
        UnityEngine.Debug.Log((("Loading level " + level) + " with prefix ") + levelPrefix);
        lastLevelPrefix = levelPrefix;
        // Sending and incoming messages stop during the load, so that none reach objects of the
        // old scene. The prefix lets Unity drop messages tagged for an older level.
        UnityEngine.Network.SetSendingEnabled(0, false);
        UnityEngine.Network.isMessageQueueRunning = false;
        UnityEngine.Network.SetLevelPrefix(levelPrefix);
        UnityEngine.Application.LoadLevel(level);
        // Two frames pass so the new scene's objects exist before messages resume.
        yield return null;
        yield return null;
        UnityEngine.Network.isMessageQueueRunning = true;
        UnityEngine.Network.SetSendingEnabled(0, true);
        UnityEngine.GameObject[] gameObjects = (UnityEngine.GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject));
        foreach (UnityEngine.GameObject go in gameObjects) {
            // DontRequireReceiver lets objects without an OnNetworkLoadedLevel method be skipped
            // silently.
            go.SendMessage("OnNetworkLoadedLevel", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
    [UnityEngine.RPC()]
    public virtual System.Collections.IEnumerator LoadGame(int levelPrefix) {
        GUISettingss.isEndReached = false;
        UnityEngine.Debug.Log("Loading Game with prefix " + levelPrefix);
        lastLevelPrefix = levelPrefix;
        UnityEngine.Network.SetSendingEnabled(0, false);
        UnityEngine.Network.isMessageQueueRunning = false;
        // Unlike LoadLevel, no level prefix is set here; lastLevelPrefix only stores the value.
        UnityEngine.Application.LoadLevel("Game");
        yield return null;
        yield return null;
        GUIQuabetix.endController = !GUIQuabetix.endController;
        UnityEngine.Network.isMessageQueueRunning = true;
        UnityEngine.Network.SetSendingEnabled(0, true);
        UnityEngine.GameObject[] gameObjects = (UnityEngine.GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject));
        foreach (UnityEngine.GameObject go in gameObjects) {
            go.SendMessage("OnNetworkLoadedLevel", UnityEngine.SendMessageOptions.DontRequireReceiver);
        }
    }
    [UnityEngine.RPC()]
    public virtual void SendHash(string hash) {
        GUIQuabetix.receivedHash = hash;
    }
    [UnityEngine.RPC()]
    public virtual void SendTrack(byte[] trackData) {
        // The bytes are parsed into the existing GUISettingss.track, so a track object must
        // already be set.
        GUISettingss.track.LoadTrackStream(trackData);
        GUIQuabetix.trackReceived = true;
    }
    [UnityEngine.RPC()]
    public virtual void GoToNext(int trackindex) {
        GUIQuabetix.msgstring = "Exchanging track information\nPlease wait?";
        string selectedName = null;
        bool found = true;
        // A trackindex beyond the chosen list throws one of the two caught exceptions, for example
        // index 5 of a three-entry list, and leads to Logout just as a null entry does.
        try {
            if (GUISettingss.trackType == Track.ORIGINAL_TYPE) {
                selectedName = GUISettingss.trackList[trackindex];
            }
            else if (GUISettingss.trackType == Track.ONLINE_TYPE) {
                selectedName = GUISettingss.onlineTrackList[trackindex];
            }
            else if (GUISettingss.trackType == Track.PS3_TYPE) {
                selectedName = GUISettingss.ps3TrackList[trackindex];
            }
            else {
                selectedName = GUISettingss.customTrackList[trackindex];
            }
        }
        catch (System.IndexOutOfRangeException) {
            found = false;
        }
        catch (System.ArgumentOutOfRangeException) {
            found = false;
        }
        if (!found || selectedName == null) {
            this.StartCoroutine_Auto(GUIQuabetix.instance.Logout());
            return;
        }
        GUISettingss.listIndex = trackindex;
        GUISettingss.trackName = selectedName;
        // Spaces become underscores, as LevelControl.LoadTrack does before it compares the cached
        // track's name.
        string trackName = GUISettingss.trackName.Replace(" ", "_");
        GUISettingss.track = new Track(trackName, GUISettingss.trackType);
        if (GUISettingss.track.LoadTrackInt()) {
            this.StartCoroutine_Auto(GUIQuabetix.instance.GoToNextGame());
        }
        else {
            this.StartCoroutine_Auto(GUIQuabetix.instance.Logout());
        }
    }
    [UnityEngine.RPC()]
    public virtual void OpponentDied() {
        GUISettingss.isPilot2Crashed = true;
    }
    [UnityEngine.RPC()]
    public virtual System.Collections.IEnumerator OpponentBorn() {
        // The opponent counts as crashed until twelve seconds after this message.
        yield return new UnityEngine.WaitForSeconds(12f);
        GUISettingss.isPilot2Crashed = false;
    }
    [UnityEngine.RPC()]
    public virtual void OpponentReady() {
        GUISettingss.isCameraReady2 = true;
    }
    public virtual System.Collections.IEnumerator OnDisconnectedFromServer() {
        // Cleanup runs once per game: it sets gamestate to FINISHED, so a later disconnect skips
        // it, and a failed logout request is only logged.
        if (GUINavegation.gamestate != "FINISHED") {
            GUIQuabetix.errorstring = "Disconnected from Server";
            this.StartCoroutine_Auto(GUIQuabetix.instance.FadeMessage());
            GUIQuabetix.hidesome = false;
            GUIQuabetix.invited = string.Empty;
            GUIQuabetix.invitedby = string.Empty;
            GUIQuabetix.opponent = string.Empty;
            UnityEngine.Object.Destroy(UnityEngine.GameObject.Find("Moto_TRS(Clone)2"));
            GUISettingss.disabled = false;
            GUIQuabetix.loggedin = false;
            GUISettingss.hideoptions = false;
            GUINavegation.gamestate = "FINISHED";
            UnityEngine.WWW logoutRequest = new UnityEngine.WWW(((GUIQuabetix.servername + "logout.php?name=") + GUIQuabetix.userid));
            yield return logoutRequest;
            if (!string.IsNullOrEmpty(logoutRequest.error)) {
                UnityEngine.Debug.Log(("Error: " + logoutRequest.error));
            }
        }
        // Cleared on every disconnect, whether the game was finished or not.
        GUIQuabetix.connectedtoserver = false;
    }
    public virtual void OnConnectedToServer() {
        GUIQuabetix.connectedtoserver = true;
    }
    public virtual void OnPlayerConnected() {
        GUIQuabetix.connectedtoserver = true;
    }
}
