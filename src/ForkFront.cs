/// <summary>
/// Moves the front fork with the front wheel's suspension travel and plays compression and rebound
/// sounds from that travel. In the Game scene it records each sound for replay. Start adds its own
/// AudioSource and takes Moto2 from the object three levels up, which gives the player number. In
/// replay, Update only turns the Doppler effect off.
/// </summary>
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
            UnityEngine.Vector3 position = myTransform.localPosition;
            position.y = frontWheel.localPosition.y;
            myTransform.localPosition = position;
            // The fork slides in x as it rises. With initpos (0.2, -0.6), the wheel at y -0.5 and
            // xratio 0.5, diffy is 0.1 and x becomes 0.25.
            float diffy = myTransform.localPosition.y - initpos.y;
            position = myTransform.localPosition;
            position.x = initpos.x + diffy * xratio;
            myTransform.localPosition = position;
        }
        else {
            myTransform.localPosition = initpos;
        }
        visualwheel.position = myTransform.position;
        // The fork's vertical speed in units per second, measured from the previous frame's y kept
        // in prevpos.
        float speed = (myTransform.localPosition.y - prevpos) / UnityEngine.Time.deltaTime;
        if (!isSuspension) {
            // Compression plays once, when the fork rises above -0.55. A speed of 0.5 with
            // volumeFX 1 gives volume 0.4 and pitch 1.0.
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
            // Rebound plays once the fork is back at or under -0.55 and still moving down. The
            // negative speed makes the volume positive, so a speed of -0.5 gives volume 0.6 and
            // pitch 1.1 at volumeFX 1.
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
