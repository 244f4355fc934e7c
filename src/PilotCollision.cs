/// <summary>
/// Decides when a rider counts as crashed, from impacts on this body part and from the torso's
/// tilt, and keeps the part inside a fixed box. Every crash decision writes to the RiderAnimControl
/// on root by setting wasPilotTouched and isCrashed together. The collision and gas paths check
/// isCrashed first, so they set the flags only once. Start resolves root's head, its RiderSound and
/// the doubled momentum limit, and the other methods depend on that.
/// </summary>
[System.Serializable]
public class PilotCollision:UnityEngine.MonoBehaviour
{
    public UnityEngine.GameObject root = null;
    [System.NonSerialized]
    private UnityEngine.GameObject head = null;
    [System.NonSerialized]
    private RiderAnimControl animcontrol = null;
    [System.NonSerialized]
    private RiderSound headsound = null;
    [System.NonSerialized]
    private UnityEngine.Rigidbody myRigidbody = null;
    public float maxMommentum;
    [System.NonSerialized]
    private bool isInGame = false;
    [System.NonSerialized]
    private UnityEngine.Transform myTransform = null;
    [System.NonSerialized]
    private bool imTorso = false;
    [System.NonSerialized]
    private RiderAnimControl riderAnim = null;
    public PilotCollision()
    {
    }
    public void  Start()
    {
        imTorso = this.name.Contains("TORSO");
        myTransform = transform;
        head = root.transform.Find("CADERA/TORSO/HOMBROS/CABEZA").gameObject;
        riderAnim = root.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
        animcontrol = (RiderAnimControl)root.GetComponent(typeof(RiderAnimControl));
        headsound = (RiderSound)head.GetComponent(typeof(RiderSound));
        // The inspector value is doubled once here, so the threshold used below is twice the one
        // shown; e.g. 100 becomes 200.
        maxMommentum *= 2;
        myRigidbody = rigidbody;
        isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
        if (isInGame)
        {
            Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
        }
    }
    public void  Update()
    {
        // Only the torso makes this check: after a crash, a local X tilt above 70 degrees also
        // marks the rider as touched.
        if (animcontrol.isCrashed && imTorso)
        {
            if (myTransform.localRotation.eulerAngles.x > 70)
            {
                animcontrol.wasPilotTouched = true;
                animcontrol.isCrashed = true;
            }
        }
        if ((riderAnim.playerNumber == 1 && GUISettingss.isPilotCrashed) || (riderAnim.playerNumber == 2 && GUISettingss.isPilot2Crashed))
        {
            if ((gameObject.layer != 11) && (GUISettingss.gameMode < 2))
            {
                gameObject.layer = 11;
            }
        }
        // Position is held to y between -1500 and 3000 and x between -2550 and 2550, and velocity
        // is zeroed whenever a limit is hit. z is not limited.
        if (myTransform.position.y > 3000)
        {
            rigidbody.velocity = UnityEngine.Vector3.zero;
            myTransform.position = new UnityEngine.Vector3(myTransform.position.x, 3000, myTransform.position.z);
        }
        if (myTransform.position.y < -1500)
        {
            rigidbody.velocity = UnityEngine.Vector3.zero;
            myTransform.position = new UnityEngine.Vector3(myTransform.position.x, -1500, myTransform.position.z);
        }
        if (myTransform.position.x < -2550)
        {
            rigidbody.velocity = UnityEngine.Vector3.zero;
            myTransform.position = new UnityEngine.Vector3(-2550, myTransform.position.y, myTransform.position.z);
        }
        if (myTransform.position.x > 2550)
        {
            rigidbody.velocity = UnityEngine.Vector3.zero;
            myTransform.position = new UnityEngine.Vector3(2550, myTransform.position.y, myTransform.position.z);
        }
    }
    public void  OnCollisionEnter(UnityEngine.Collision collision)
    {
        if (GUISettingss.isOnReplay)
        {
            return;
        }
        // Touching an object named with "Collider" whose parent is named with "Start2" or "End"
        // counts as a crash at any speed.
        if (collision.gameObject.name.Contains("Collider") && (collision.transform.parent.name.Contains("Start2") || collision.transform.parent.name.Contains("End")))
        {
            if (!animcontrol.isCrashed)
            {
                animcontrol.wasPilotTouched = true;
                animcontrol.isCrashed = true;
            }
        }
        else if (collision.gameObject.layer == 10 || collision.gameObject.layer == 12)
        {
            // Contact with layers 10 or 12 also crashes the rider at any speed.
            if (!animcontrol.isCrashed)
            {
                animcontrol.wasPilotTouched = true;
                animcontrol.isCrashed = true;
            }
        }
        else
        {
            // Contacts on the same layer, such as the rider's own parts, are ignored. Layer 11
            // objects whose parent is named with "Mina" are skipped as well.
            if (collision.gameObject.layer != this.gameObject.layer)
            {
                if (collision.gameObject.layer == 11)
                {
                    if (collision.gameObject.transform.parent != null && collision.gameObject.transform.parent.name.IndexOf("Mina") != -1)
                    {
                        return;
                    }
                }
                float myMass = rigidbody.mass;
                float otherMass = (collision.rigidbody == null) ? 0 : collision.rigidbody.mass;
                // Momentum uses the heavier of the two masses, and a body without a rigidbody
                // counts as 0. Example: mass 5 against the ground at a relative speed of 30 gives
                // 150, which is below a threshold of 200, so there is no crash.
                float momentum = UnityEngine.Mathf.Max(myMass, otherMass) * collision.relativeVelocity.magnitude;
                if (!animcontrol.isCrashed && momentum > maxMommentum)
                {
                    animcontrol.wasPilotTouched = true;
                    animcontrol.isCrashed = true;
                }
            }
        }
        // The pain sound plays on every contact with another layer while the rider is crashed,
        // including the contact that just caused the crash.
        if (animcontrol != null)
        {
            if (animcontrol.isCrashed)
            {
                if (collision.gameObject.layer != this.gameObject.layer)
                {
                    headsound.PlayPainSound();
                }
            }
        }
    }
    /// <summary>
    /// Crashes the rider as a collision would and also sets isSuicide. It does nothing if the rider
    /// has already crashed.
    /// </summary>
    public void  DieFromGas()
    {
        if (!animcontrol.isCrashed)
        {
            animcontrol.wasPilotTouched = true;
            animcontrol.isCrashed = true;
            animcontrol.isSuicide = true;
        }
    }
}
