/// <summary>
/// Applies a roll torque to this knee's rigidbody from the owning rider's balance input each
/// physics step. On a crash it instead moves the knee and its foot onto layer 11. Start finds the
/// PilotHead and RiderAnimControl through the ancestor named "CADERA", the same way HipControl
/// does, and registers the Transform with Recorder when the "Game" scene is loaded.
/// </summary>
[System.Serializable]
public class KneeControl:UnityEngine.MonoBehaviour
{
    public float kneeTorque;
    [System.NonSerialized]
    private float rightLeft = 0f;
    [System.NonSerialized]
    private UnityEngine.Rigidbody myRigidbody = null;
    [System.NonSerialized]
    private PilotHead pilotHead = null;
    [System.NonSerialized]
    private bool isInGame = false;
    [System.NonSerialized]
    private UnityEngine.Transform myTransform = null;
    [System.NonSerialized]
    private RiderAnimControl riderAnim = null;
    public KneeControl()
    {
    }
    public void  Start()
    {
        myTransform = transform;
        UnityEngine.Transform currentObj = transform;
        while (currentObj.gameObject.name != "CADERA")
        {
            currentObj = currentObj.parent;
        }
        if (currentObj != null)
        {
            pilotHead = currentObj.Find("TORSO/HOMBROS/CABEZA").gameObject.GetComponent(typeof(PilotHead)) as PilotHead;
            riderAnim = currentObj.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
        }
        currentObj = null;
        myRigidbody = rigidbody;
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
        if (isInGame)
        {
            Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
        }
    }
    public void  FixedUpdate()
    {
        // A kinematic or paralyzed knee gets neither the input torque nor the layer change.
        if (myRigidbody.isKinematic || pilotHead.isParalized)
        {
            return;
        }
        if ((riderAnim.playerNumber == 1 && GUISettingss.isPilotCrashed) || (riderAnim.playerNumber == 2 && GUISettingss.isPilot2Crashed))
        {
            if ((this.gameObject.layer != 11) && (GUISettingss.gameMode < 2))
            {
                this.gameObject.layer = 11;
                // The foot is found by a fixed child path chosen from the knee's own name. "DER"
                // is tested first, so a name holding both tags takes that branch, and a name with
                // neither tag leaves the foot's layer unchanged.
                if (this.gameObject.name.IndexOf("DER") != -1)
                {
                    transform.Find("TOBILLO DER/PIE DER").gameObject.layer = 11;
                }
                else
                {
                    if (this.gameObject.name.IndexOf("IZQ") != -1)
                    {
                        transform.Find("TOBILLO IZQ/PIE IZQ").gameObject.layer = 11;
                    }
                }
            }
        }
        else
        {
            if (GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay)
            {
                return;
            }
            // While the game is paused, rightLeft keeps its previous value, so the torque below
            // keeps using the input from before the pause.
            if (!GUINavegation.paused)
            {
                if (riderAnim.playerNumber == 1)
                {
                    rightLeft = Moto2.balance1;
                }
                if (riderAnim.playerNumber == 2)
                {
                    rightLeft = Moto2.balance2;
                }
                // Clamping keeps the torque within ±kneeTorque; e.g. balance2 = -2.5 becomes -1,
                // giving (0, 0, kneeTorque).
                rightLeft = UnityEngine.Mathf.Clamp(rightLeft, -1f, 1f);
            }
            myRigidbody.AddTorque(UnityEngine.Vector3.forward * rightLeft * -kneeTorque);
        }
    }
}
