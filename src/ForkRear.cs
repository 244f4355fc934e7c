/// <summary>
/// Turns the rear swingarm toward the back wheel and plays compression and rebound sounds from how
/// far it swings. In the Game scene it records each sound for replay and registers its transform
/// with the Recorder. In replay, Update only turns the Doppler effect off.
/// </summary>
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
        myTransform.LookAt(backWheel);
        UnityEngine.Quaternion rotation = myTransform.localRotation;
        UnityEngine.Vector3 euler = rotation.eulerAngles;
        // Zeroing the local z angle leaves the x angle as the arm's tilt toward the wheel, which
        // is what drives the sounds.
        euler.z = 0;
        rotation.eulerAngles = euler;
        myTransform.localRotation = rotation;
        myAngle = myTransform.localRotation.eulerAngles.x;
        if ((myAngle < 0)) {
            myAngle = myAngle + 360;
        }
        // Angles under 180 end the frame before prevangle is updated, so the next speed is
        // measured from the last angle of 180 or more.
        if (myAngle < 180) {
            return;
        }
        // A falling angle counts as positive speed. Going from 352 to 350 in 0.02 s gives 2 / 0.8
        // = 2.5, so pitch 3.0 and volume 2.0 times volumeFX.
        float speed = (0f - ((myAngle - prevangle))) / (UnityEngine.Time.deltaTime * 40);
        // Compression fires once the angle drops under 352; rebound fires once it is back at 352
        // or more while still rising.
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
