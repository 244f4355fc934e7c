/// <summary>
/// Shows a flat-tyre mesh on a wheel once that player's tyre has popped and the wheel is on the
/// ground, and hides it while the wheel is in the air. Each LateUpdate it reads the tyre, air and
/// contact-rotation fields that the wheel scripts keep on Moto2 and puts the mesh on its parent
/// wheel's position. In the Game scene it records every show or hide through an added
/// RecordedRenderOrNot, timed from Recorder.Instance.StartTime.
/// </summary>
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
        // A wheel whose object name contains "Trase" is treated as the back wheel; any other as
        // the front.
        isBackWheel = this.gameObject.name.Contains("Trase");
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
        if (isInGame) {
            Recorder.Instance.RegisterRecordedObject(this.transform, this.GetType().ToString(), true, true);
            this.recorder = (this.gameObject.AddComponent(typeof(RecordedRenderOrNot)) as RecordedRenderOrNot);
            this.recorder.InitScript();
        }
    }
    public virtual void LateUpdate() {
        // While playerNumber is still 0 neither test holds, so the wait for the camera only starts
        // once the player is known.
        if ((playerNumber == 1 && !GUISettingss.isCameraReady) || (playerNumber == 2 && !GUISettingss.isCameraReady2)) {
            return;
        }
        if (hasShown) {
            myTransform.position = myParent.position;
            // Takes the contact rotation stored for this player, then keeps only its local z angle
            // as the x angle at a fixed y of 90. The front wheel negates it, so a local z of 30
            // gives (30, 90, 0) at the back and (-30, 90, 0) at the front.
            myTransform.rotation = (isBackWheel ? (playerNumber == 1 ? Moto2.rearRot : Moto2.rearRot2) : (playerNumber == 1 ? Moto2.frontRot : Moto2.frontRot2));
            if (isBackWheel) {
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
        if (!hasShown && (((!isBackWheel && ((Moto2.frontPopped && !Moto2.isFrontOnAir) || (Moto2.frontPopped2 && !Moto2.isFrontOnAir2))) || (isBackWheel && ((Moto2.rearPopped && !Moto2.isRearOnAir) || (Moto2.rearPopped2 && !Moto2.isRearOnAir2)))))) {
            // The player is found lazily by walking up the parents to the first name containing
            // "Moto": a name that also contains "2" is player 2, any other is player 1.
            if (playerNumber == 0) {
                UnityEngine.Transform origin = this.transform;
                for (; !origin.name.Contains("Moto"); origin = origin.parent) {
                }
                playerNumber = (origin.name.Contains("2") ? 2 : 1);
            }
            // Only this player's own popped tyre is shown, not one the other player's flat set off.
            if ((playerNumber == 1 && !(isBackWheel ? Moto2.rearPopped : Moto2.frontPopped)) || (playerNumber == 2 && !(isBackWheel ? Moto2.rearPopped2 : Moto2.frontPopped2))) {
                return;
            }
            hasShown = true;
            myTransform.renderer.enabled = true;
            if (isInGame) {
                this.recorder.RecordShowData(UnityEngine.Time.time - Recorder.Instance.StartTime, true);
            }
        }
        if (hasShown && (!isBackWheel && ((playerNumber == 1 && Moto2.isFrontOnAir) || (playerNumber == 2 && Moto2.isFrontOnAir2)) || (isBackWheel && ((playerNumber == 1 && Moto2.isRearOnAir) || (playerNumber == 2 && Moto2.isRearOnAir2))))) {
            hasShown = false;
            myTransform.renderer.enabled = false;
            if (isInGame) {
                this.recorder.RecordShowData(UnityEngine.Time.time - Recorder.Instance.StartTime, false);
            }
        }
    }
}
