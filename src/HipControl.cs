/// <summary>
/// Applies a roll torque to this rigidbody each physics step from the owning rider's balance input,
/// and stops once the rider has crashed. Start walks up to the ancestor named "CADERA" to reach the
/// PilotHead and the RiderAnimControl, which give the paralysis state and the player number. It
/// also registers the Transform with Recorder when the "Game" scene is loaded.
/// </summary>
[System.Serializable]
public class HipControl:UnityEngine.MonoBehaviour
{
    public float hipTorque;
    [System.NonSerialized]
    private float rightLeft = 0f;
    [System.NonSerialized]
    private UnityEngine.Transform myTransform = null;
    [System.NonSerialized]
    private UnityEngine.Rigidbody myRigidbody = null;
    [System.NonSerialized]
    private PilotHead pilotHead = null;
    [System.NonSerialized]
    private bool isInGame = false;
    [System.NonSerialized]
    private RiderAnimControl riderAnim = null;
    public HipControl()
    {
    }
    public void  Start()
    {
        myRigidbody = rigidbody;
        myTransform = transform;
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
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
        if (isInGame)
        {
            Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
        }
    }
    public void  FixedUpdate()
    {
        if (myRigidbody.isKinematic || pilotHead.isParalized)
        {
            return;
        }
        // When this rider's crash flag is set, the body moves to layer 11 once (only with gameMode
        // below 2), and no torque is applied from then on.
        if ((riderAnim.playerNumber == 1 && GUISettingss.isPilotCrashed) || (riderAnim.playerNumber == 2 && GUISettingss.isPilot2Crashed))
        {
            if ((this.gameObject.layer != 11) && (GUISettingss.gameMode < 2))
            {
                this.gameObject.layer = 11;
            }
        }
        else
        {
            if (GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay)
            {
                return;
            }
            // While the game is paused, rightLeft keeps its last value, so the torque below still
            // uses the input from before the pause.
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
                rightLeft = UnityEngine.Mathf.Clamp(rightLeft, -1f, 1f);
            }
            // Example: balance1 = 1.8 clamps to 1, giving a torque of (0, 0, -hipTorque). With
            // hipTorque 50 and a balance of -0.4 the torque is (0, 0, 20).
            myRigidbody.AddTorque(UnityEngine.Vector3.forward * rightLeft * -hipTorque);
        }
    }
}
