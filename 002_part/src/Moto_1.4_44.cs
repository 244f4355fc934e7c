[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.NetworkView))]
public class NetworkLevelLoad : UnityEngine.MonoBehaviour {
    private int lastLevelPrefix = 0;
    public virtual void Awake() {
        // The object survives scene loads so the network session and its RPC handlers stay alive
        // across levels.
        UnityEngine.Object.DontDestroyOnLoad(this);
        // Group 1 keeps this view's traffic out of group 0, which LoadLevel and LoadGame pause
        // while a scene loads.
        this.networkView.group = 1;
    }
    public virtual void Update() {
        // Returning to the Settings scene ends the session, but only for the instance already
        // renamed by a previous scene; a fresh instance in Settings is left untouched.
        if (UnityEngine.Application.loadedLevelName == "Settings") {
            if (this.gameObject.name == "ConnectedGUI") {
                UnityEngine.Network.Disconnect();
                UnityEngine.MasterServer.UnregisterHost();
                UnityEngine.Object.Destroy(this.gameObject);
            }
        }
        else {
            // Any scene other than Settings marks this object as the live connection so that a
            // later visit to Settings tears it down.
            this.gameObject.name = "ConnectedGUI";
        }
    }
    [UnityEngine.RPC()]
    public virtual System.Collections.IEnumerator LoadLevel(string level, int levelPrefix) {
        UnityEngine.Debug.Log((("Loading level " + level) + " with prefix ") + levelPrefix);
        lastLevelPrefix = levelPrefix;
        // Sending on group 0 and the incoming queue stay paused while the scene changes, so no RPC
        // or state update reaches objects that are being destroyed or not yet created.
        UnityEngine.Network.SetSendingEnabled(0, false);
        UnityEngine.Network.isMessageQueueRunning = false;
        // The prefix is applied before loading so network view IDs allocated in the new scene do
        // not collide with messages still tagged with the old level's prefix.
        UnityEngine.Network.SetLevelPrefix(levelPrefix);
        UnityEngine.Application.LoadLevel(level);
        // Two frames are waited because LoadLevel completes on the following frame; resuming the
        // queue earlier could deliver messages before the new scene's objects have run Awake.
        yield return null;
        yield return null;
        UnityEngine.Network.isMessageQueueRunning = true;
        UnityEngine.Network.SetSendingEnabled(0, true);
        // Every object in the loaded scene is told the level is ready; DontRequireReceiver keeps
        // objects without the handler from raising errors.
        UnityEngine.GameObject[] gameObjects = (UnityEngine.GameObject[])UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.GameObject));
        foreach (UnityEngine.GameObject go in gameObjects) {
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
        UnityEngine.Application.LoadLevel("Game");
        yield return null;
        yield return null;
        // This is a toggle rather than an assignment, so each completed game load flips the value;
        // two loads in a row return it to where it started.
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
    public virtual void SendTrack(byte[] rtrack) {
        GUISettingss.track.LoadTrackStream(rtrack);
        GUIQuabetix.trackReceived = true;
    }
    [UnityEngine.RPC()]
    public virtual void GoToNext(int trackindex) {
        GUIQuabetix.msgstring = "Exchanging track information\nPlease wait?";
        string selectedName = null;
        bool found = true;
        // The index comes from the remote peer, so a list shorter than expected is caught here
        // instead of throwing out of the RPC.
        try {
            if (GUISettingss.trackType == 0) {
                selectedName = GUISettingss.trackList[trackindex];
            }
            else if (GUISettingss.trackType == 1) {
                selectedName = GUISettingss.onlineTrackList[trackindex];
            }
            else if (GUISettingss.trackType == 3) {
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
        // An index that is out of range or a missing entry ends the session instead of starting a
        // game on an unknown track.
        if (!found || selectedName == null) {
            this.StartCoroutine_Auto(GUIQuabetix.instance.Logout());
            return;
        }
        GUISettingss.listIndex = trackindex;
        GUISettingss.trackName = selectedName;
        // Spaces become underscores before the name is handed to Track, so "Big Hill" is loaded as
        // "Big_Hill".
        string trackName = GUISettingss.trackName.Replace(" ", "_");
        GUISettingss.track = new Track(trackName, GUISettingss.trackType);
        // Only a track that loads locally advances to the game; a failed load logs out so both
        // peers do not wait on a mismatched track.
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
        // The opponent is reported crashed for 12 seconds after respawn before being marked alive
        // again.
        yield return new UnityEngine.WaitForSeconds(12f);
        GUISettingss.isPilot2Crashed = false;
    }
    [UnityEngine.RPC()]
    public virtual void OpponentReady() {
        GUISettingss.isCameraReady2 = true;
    }
    public virtual System.Collections.IEnumerator OnDisconnectedFromServer() {
        // When the game is already FINISHED, the cleanup and server logout are skipped and only
        // the connection flag is cleared below.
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
            // The state is set to FINISHED before the request is awaited, so a second disconnect
            // callback in the meantime skips this block.
            GUINavegation.gamestate = "FINISHED";
            UnityEngine.WWW hs_out = new UnityEngine.WWW(((GUIQuabetix.servername + "logout.php?name=") + GUIQuabetix.userid));
            // A failed logout request is only logged; the local state above has already been
            // reset.
            yield return hs_out;
            if (!string.IsNullOrEmpty(hs_out.error)) {
                UnityEngine.Debug.Log(("Error: " + hs_out.error));
            }
        }
        GUIQuabetix.connectedtoserver = false;
    }
    public virtual void OnConnectedToServer() {
        GUIQuabetix.connectedtoserver = true;
    }
    public virtual void OnPlayerConnected() {
        GUIQuabetix.connectedtoserver = true;
    }
}
[System.Serializable]
public class BackWheel : UnityEngine.MonoBehaviour {
    private int playerNumber;
    public BackWheel() {
    }
    public virtual System.Collections.IEnumerator Start() {
        UnityEngine.MeshCollider myCollider = (this.GetComponent(typeof(UnityEngine.MeshCollider)) as UnityEngine.MeshCollider);
        // The half-second wait gives the bike hierarchy time to be named before the parent search
        // below.
        yield return new UnityEngine.WaitForSeconds(0.5f);
        UnityEngine.Transform trs = this.transform;
        // Walks up to the nearest ancestor whose name contains "Moto"; without such an ancestor
        // the loop reaches a null parent and throws.
        for (; !trs.name.Contains("Moto"); trs = trs.parent) {
        }
        // Any "2" in the root name marks the second player; every other name counts as player 1.
        playerNumber = (trs.name.Contains("2") ? 2 : 1);
        trs = null;
        // A rear tyre already flat at start is shown squashed by scaling x and y to 0.27.
        if ((playerNumber == 1 && Moto2.rearPopped) || (playerNumber == 2 && Moto2.rearPopped2)) {
            if (myCollider != null) {
                float xScale = 0.27f;
                UnityEngine.Vector3 scale = this.transform.localScale;
                scale.x = xScale;
                this.transform.localScale = scale;
                float yScale = 0.27f;
                scale = this.transform.localScale;
                scale.y = yScale;
                this.transform.localScale = scale;
            }
        }
    }
    public virtual void OnCollisionEnter(UnityEngine.Collision collision) {
        // Zero means Start has not finished its delay yet, so contacts before then are ignored.
        if (playerNumber == 0) {
            return;
        }
        if (playerNumber == 1) {
            Moto2.isRearOnAir = false;
        }
        else {
            Moto2.isRearOnAir2 = false;
        }
    }
    public virtual void OnCollisionStay(UnityEngine.Collision collision) {
        if (playerNumber == 0) {
            return;
        }
        if ((playerNumber == 1 && Moto2.isRearOnAir)) {
            Moto2.isRearOnAir = false;
        }
        if ((playerNumber == 2 && Moto2.isRearOnAir2)) {
            Moto2.isRearOnAir2 = false;
        }
        // The ground-aligned rotation is only needed for a popped tyre and needs at least one
        // contact point.
        if ((((playerNumber == 1 && !Moto2.rearPopped) || (playerNumber == 2 && !Moto2.rearPopped2)) || collision.contacts.Length == 0)) {
            return;
        }
        if (playerNumber == 1) {
            // The flat tyre is tilted so its up axis matches the first contact normal.
            Moto2.rearRot = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
        else {
            Moto2.rearRot2 = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
    }
    public virtual void OnCollisionExit(UnityEngine.Collision collision) {
        if (playerNumber == 0) {
            return;
        }
        if (playerNumber == 1) {
            Moto2.isRearOnAir = true;
        }
        else {
            Moto2.isRearOnAir2 = true;
        }
    }
}
[System.Serializable]
public class FlatTireControl : UnityEngine.MonoBehaviour {
    private bool hasShown = false;
    private bool isBackWheel;
    private UnityEngine.Transform myTransform;
    private UnityEngine.Transform myParent;
    private UnityEngine.Quaternion constRot;
    private RecordedRenderOrNot recorder;
    private bool isInGame;
    private int playerNumber = 0;
    public FlatTireControl() {
    }
    public virtual void Start() {
        myTransform = this.transform;
        myParent = myTransform.parent;
        constRot = UnityEngine.Quaternion.Euler(0f, 90f, 0f);
        isBackWheel = this.gameObject.name.Contains("Trase");
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
        if (isInGame) {
            Recorder.Instance.RegisterRecordedObject(this.transform, this.GetType().ToString(), true, true);
            this.recorder = (this.gameObject.AddComponent(typeof(RecordedRenderOrNot)) as RecordedRenderOrNot);
            this.recorder.InitScript();
        }
    }
    public virtual void LateUpdate() {
        // Nothing is drawn until that player's camera is ready; player number 0 still passes this
        // check.
        if ((playerNumber == 1 && !GUISettingss.isCameraReady) || (playerNumber == 2 && !GUISettingss.isCameraReady2)) {
            return;
        }
        if (hasShown) {
            myTransform.position = myParent.position;
            // Once shown, the flat tyre follows its parent and takes the ground rotation stored by
            // the wheel script for its player.
            myTransform.rotation = (isBackWheel ? (playerNumber == 1 ? Moto2.rearRot : Moto2.rearRot2) : (playerNumber == 1 ? Moto2.frontRot : Moto2.frontRot2));
            if (isBackWheel) {
                // Only the z tilt is kept, moved into x, with a fixed 90 degree yaw; the front
                // wheel uses the negated tilt.
                UnityEngine.Vector3 euler = new UnityEngine.Vector3(myTransform.localRotation.eulerAngles.z, 90f, 0f);
                UnityEngine.Quaternion rotation = myTransform.localRotation;
                rotation.eulerAngles = euler;
                myTransform.localRotation = rotation;
            }
            else {
                UnityEngine.Vector3 euler = new UnityEngine.Vector3(-myTransform.localRotation.eulerAngles.z, 90f, 0f);
                UnityEngine.Quaternion rotation = myTransform.localRotation;
                rotation.eulerAngles = euler;
                myTransform.localRotation = rotation;
            }
        }
        // The condition checks both players' flags, so the owner is resolved and filtered below
        // before showing.
        if (!hasShown && (((!isBackWheel && ((Moto2.frontPopped && !Moto2.isFrontOnAir) || (Moto2.frontPopped2 && !Moto2.isFrontOnAir2))) || (isBackWheel && ((Moto2.rearPopped && !Moto2.isRearOnAir) || (Moto2.rearPopped2 && !Moto2.isRearOnAir2)))))) {
            if (playerNumber == 0) {
                UnityEngine.Transform origin = this.transform;
                for (; !origin.name.Contains("Moto"); origin = origin.parent) {
                }
                playerNumber = (origin.name.Contains("2") ? 2 : 1);
                origin = null;
            }
            // Only this player's own popped tyre is shown, not one the other player's flat set off.
            if ((playerNumber == 1 && !(isBackWheel ? Moto2.rearPopped : Moto2.frontPopped)) || (playerNumber == 2 && !(isBackWheel ? Moto2.rearPopped2 : Moto2.frontPopped2))) {
                return;
            }
            hasShown = true;
            myTransform.renderer.enabled = true;
            if (isInGame) {
                // Show and hide events are stored relative to the recorder's start time so replay
                // can toggle visibility at the same moments.
                this.recorder.RecordShowData(UnityEngine.Time.time - Recorder.Instance.StartTime, true);
            }
        }
        // The tyre is hidden whenever its wheel leaves the ground and shown again on the next
        // contact.
        if (hasShown && (!isBackWheel && ((playerNumber == 1 && Moto2.isFrontOnAir) || (playerNumber == 2 && Moto2.isFrontOnAir2)) || (isBackWheel && ((playerNumber == 1 && Moto2.isRearOnAir) || (playerNumber == 2 && Moto2.isRearOnAir2))))) {
            hasShown = false;
            myTransform.renderer.enabled = false;
            if (isInGame) {
                this.recorder.RecordShowData(UnityEngine.Time.time - Recorder.Instance.StartTime, false);
            }
        }
    }
}
[System.Serializable]
public class ForkFront : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform frontWheel;
    public float xratio;
    private UnityEngine.Vector3 initpos;
    public UnityEngine.Transform visualwheel;
    public UnityEngine.AudioClip compSound;
    public UnityEngine.AudioClip decompSound;
    private UnityEngine.Transform myTransform;
    private Moto2 moto2;
    private UnityEngine.AudioSource myAudio;
    private bool isSuspension = false;
    private bool isInGame;
    private float prevpos;
    private float newPitch;
    private float newVolume;
    private RecordedAnimatedObject recorder;
    public ForkFront() {
    }
    public virtual void Start() {
        myAudio = (this.gameObject.AddComponent(typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource);
        myAudio.maxDistance = 2000;
        myAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
        myTransform = this.transform;
        initpos = myTransform.localPosition;
        // Moto2 is expected exactly three levels above this transform; a different hierarchy
        // leaves moto2 null and Update throws.
        moto2 = (myTransform.parent.parent.parent.gameObject.GetComponent(typeof(Moto2)) as Moto2);
        prevpos = myTransform.localPosition.y;
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
        if (isInGame) {
            this.recorder = (this.gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject);
            this.recorder.InitScript(compSound, decompSound);
        }
    }
    public virtual void Update() {
        if (GUISettingss.isOnReplay) {
            myAudio.dopplerLevel = 0f;
            return;
        }
        if (!(((moto2.playerNumber == 1 && GUISettingss.isPilotCrashed) || (moto2.playerNumber == 2 && GUISettingss.isPilot2Crashed)))) {
            float newy = frontWheel.localPosition.y;
            UnityEngine.Vector3 position = myTransform.localPosition;
            position.y = newy;
            myTransform.localPosition = position;
            // The fork slides sideways in proportion to its vertical travel, for example 0.1 of
            // travel with xratio 0.5 shifts x by 0.05.
            float diffy = myTransform.localPosition.y - initpos.y;
            float newx = initpos.x + diffy * xratio;
            position = myTransform.localPosition;
            position.x = newx;
            myTransform.localPosition = position;
        }
        else {
            // While this player is crashed, the fork is held at its rest position.
            myTransform.localPosition = initpos;
        }
        visualwheel.position = myTransform.position;
        // Speed is vertical travel per second since the last frame; it is negative while the fork
        // extends.
        float speed = (myTransform.localPosition.y - prevpos) / UnityEngine.Time.deltaTime;
        if (!isSuspension) {
            // Compression is counted from y above -0.55; the sound plays once per compression,
            // with volume and pitch scaled by speed.
            if (!(myTransform.localPosition.y <= -0.55f)) {
                isSuspension = true;
                newVolume = GUISettingss.volumeFX * speed * 0.8f;
                myAudio.volume = newVolume;
                newPitch = 0.5f + speed;
                myAudio.pitch = newPitch;
                myAudio.PlayOneShot(compSound, newVolume);
                if (isInGame) {
                    this.recorder.RecordSoundData(UnityEngine.Time.time - Recorder.Instance.StartTime, 0, newVolume, newPitch);
                }
            }
        }
        else if ((isSuspension && (!(myTransform.localPosition.y > -0.55f) && !(speed >= 0)))) {
            isSuspension = false;
            newVolume = GUISettingss.volumeFX * speed * -1.2f;
            myAudio.volume = newVolume;
            newPitch = 0.6f - speed;
            myAudio.pitch = newPitch;
            myAudio.PlayOneShot(decompSound, newVolume);
            if (isInGame) {
                this.recorder.RecordSoundData(UnityEngine.Time.time - Recorder.Instance.StartTime, 1, newVolume, newPitch);
            }
        }
        prevpos = myTransform.localPosition.y;
    }
}
[System.Serializable]
public class ForkRear : UnityEngine.MonoBehaviour {
    public UnityEngine.Transform backWheel;
    public UnityEngine.AudioClip compSound;
    public UnityEngine.AudioClip decompSound;
    private bool isInGame;
    private UnityEngine.Transform myTransform;
    private UnityEngine.AudioSource myAudio;
    private bool isSuspension = false;
    private float myAngle;
    private float prevangle;
    private float newPitch;
    private float newVolume;
    private RecordedAnimatedObject recorder;
    public ForkRear() {
    }
    public virtual void Start() {
        myAudio = (this.gameObject.AddComponent(typeof(UnityEngine.AudioSource)) as UnityEngine.AudioSource);
        myAudio.maxDistance = 2000;
        myAudio.rolloffMode = UnityEngine.AudioRolloffMode.Linear;
        myTransform = this.transform;
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
        if (isInGame) {
            Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
            this.recorder = (this.gameObject.AddComponent(typeof(RecordedAnimatedObject)) as RecordedAnimatedObject);
            this.recorder.InitScript(compSound, decompSound);
        }
    }
    public virtual void Update() {
        if (GUISettingss.isOnReplay) {
            myAudio.dopplerLevel = 0f;
            return;
        }
        // The rear fork aims at the wheel and drops roll so only its pitch angle is used.
        myTransform.LookAt(backWheel);
        UnityEngine.Quaternion rotation = myTransform.localRotation;
        UnityEngine.Vector3 euler = rotation.eulerAngles;
        euler.z = 0;
        rotation.eulerAngles = euler;
        myTransform.localRotation = rotation;
        myAngle = myTransform.localRotation.eulerAngles.x;
        // Pitch below 180 degrees is ignored; only angles in the upper half, just under 360, count
        // as fork travel.
        if ((myAngle < 0)) {
            myAngle = myAngle + 360;
        }
        if (myAngle < 180) {
            return;
        }
        // Speed is the drop in angle per frame scaled by 40; a fall from 358 to 350 degrees in
        // 0.02 s gives 10.
        float speed = (0f - ((myAngle - prevangle))) / (UnityEngine.Time.deltaTime * 40);
        // Under 352 degrees counts as compressed; the hysteresis flag makes each sound play once
        // per cycle.
        if (!isSuspension && myAngle < 352) {
            isSuspension = true;
            newPitch = 0.5f + speed;
            myAudio.pitch = newPitch;
            newVolume = GUISettingss.volumeFX * speed * 0.8f;
            myAudio.PlayOneShot(compSound, newVolume);
            if (isInGame) {
                this.recorder.RecordSoundData(UnityEngine.Time.time - Recorder.Instance.StartTime, 0, newVolume, newPitch);
            }
        }
        else if ((isSuspension && !(myAngle < 352) && !(speed >= 0))) {
            isSuspension = false;
            newPitch = 0.6f - speed;
            myAudio.pitch = newPitch;
            newVolume = GUISettingss.volumeFX * speed * -1.2f;
            myAudio.PlayOneShot(decompSound, newVolume);
            if (isInGame) {
                this.recorder.RecordSoundData(UnityEngine.Time.time - Recorder.Instance.StartTime, 1, newVolume, newPitch);
            }
        }
        prevangle = myAngle;
    }
}
[System.Serializable]
public class FrontWheel : UnityEngine.MonoBehaviour {
    private int playerNumber;
    public FrontWheel() {
    }
    public virtual System.Collections.IEnumerator Start() {
        UnityEngine.MeshCollider myCollider = (this.GetComponent(typeof(UnityEngine.MeshCollider)) as UnityEngine.MeshCollider);
        if (!GUISettingss.isOnReplay) {
            yield return new UnityEngine.WaitForSeconds(0.5f);
            UnityEngine.Transform trs = this.transform;
            for (; !trs.name.Contains("Moto"); trs = trs.parent) {
            }
            playerNumber = (trs.name.Contains("2") ? 2 : 1);
            trs = null;
            if ((playerNumber == 1 && Moto2.frontPopped) || (playerNumber == 2 && Moto2.frontPopped2)) {
                if (myCollider != null) {
                    float xScale = 0.27f;
                    UnityEngine.Vector3 scale = this.transform.localScale;
                    scale.x = xScale;
                    this.transform.localScale = scale;
                    float yScale = 0.27f;
                    scale = this.transform.localScale;
                    scale.y = yScale;
                    this.transform.localScale = scale;
                }
            }
        }
    }
    public virtual void OnCollisionEnter(UnityEngine.Collision collision) {
        if (playerNumber == 1) {
            Moto2.isFrontOnAir = false;
        }
        else if (playerNumber == 2) {
            Moto2.isFrontOnAir2 = false;
        }
    }
    public virtual void OnCollisionStay(UnityEngine.Collision collision) {
        if ((playerNumber == 1 && Moto2.isFrontOnAir)) {
            Moto2.isFrontOnAir = false;
        }
        if ((playerNumber == 2 && Moto2.isFrontOnAir2)) {
            Moto2.isFrontOnAir2 = false;
        }
        if ((((playerNumber == 1 && !Moto2.frontPopped) || (playerNumber == 2 && !Moto2.frontPopped2)) || collision.contacts.Length == 0)) {
            return;
        }
        if (playerNumber == 1) {
            Moto2.frontRot = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
        else {
            Moto2.frontRot2 = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
    }
    public virtual void OnCollisionExit(UnityEngine.Collision collision) {
        if (playerNumber == 1) {
            Moto2.isFrontOnAir = true;
        }
        else if (playerNumber == 2) {
            Moto2.isFrontOnAir2 = true;
        }
    }
}
[System.Serializable]
public class GhostDuplicator : UnityEngine.MonoBehaviour {
    public bool isReal = true;
    private UnityEngine.Transform myTransform;
    private UnityEngine.Transform myTarget;
    private UnityEngine.Transform myRoot;
    private int myID = 0;
    private bool canBegin;
    public GhostDuplicator() {
    }
    public virtual void Start() {
        myTransform = this.transform;
        Begin();
    }
    public virtual void Begin() {
        string name = string.Empty;
        UnityEngine.Transform root = this.transform;
        // Builds the path from this object up to, but not including, the "Moto" root, for example
        // "Body/Fork".
        for (; !root.name.Contains("Moto"); root = root.parent) {
            name = (root.name + (!name.Equals(string.Empty) ? ("/" + name) : name));
        }
        myID = (root.name.Contains("2") ? 2 : 1);
        root = null;
        if (myID == 1) {
            // The same path is looked up under the static bike copy for player 1 or 2.
            name = ("Moto_Static(Clone)/" + name);
        }
        else {
            name = ("Moto_Static(Clone)2/" + name);
        }
        if (!isReal) {
            // A ghost drops the last character of the path to find the matching object on the
            // static copy.
            name = name.Substring(0, name.Length - 1);
        }
        if (UnityEngine.GameObject.Find(name) != null) {
            myTarget = UnityEngine.GameObject.Find(name).transform;
            myRoot = myTarget.root;
        }
        // Begin runs even when no target is found; LateUpdate then does nothing but the replay
        // cleanup check.
        canBegin = true;
    }
    public virtual void LateUpdate() {
        if (!canBegin) {
            return;
        }
        // During a replay, a ghost whose target has no root destroys both the target and itself.
        if ((GUISettingss.isOnReplay && myRoot == null)) {
            if (myTarget) {
                UnityEngine.Object.Destroy(myTarget.gameObject);
            }
            UnityEngine.Object.Destroy(this.gameObject);
        }
        if (myTarget) {
            myTransform.position = myTarget.position;
            myTransform.rotation = myTarget.rotation;
        }
    }
}
