/// <summary>
/// Drives the rider's head joint from the bike's state. Each frame Update first handles paralysis:
/// it sets the twist limits to 30 and 40 while isParalized holds and puts them back to -10 and 0
/// once it clears. Next, unless the rider has crashed, the camera is not ready or a replay is
/// running, it looks at the front wheel and the bike speed. While both are above their thresholds
/// it opens the swing2 limit and twists the head; otherwise it narrows that limit toward zero.
/// HipControl and KneeControl read isParalized to stop their torque.
/// </summary>
[System.Serializable]
public class PilotHead:UnityEngine.MonoBehaviour
{
    public float rotSpeed = 2500f;
    public bool isParalized = false;
    [System.NonSerialized]
    private UnityEngine.CharacterJoint myJoint = null;
    [System.NonSerialized]
    private float motorInput = 0f;
    [System.NonSerialized]
    private UnityEngine.Rigidbody bike = null;
    [System.NonSerialized]
    private UnityEngine.Rigidbody bikeWheel = null;
    [System.NonSerialized]
    private UnityEngine.Rigidbody myRigidbody = null;
    [System.NonSerialized]
    private bool wasParalyzed = false;
    [System.NonSerialized]
    private RiderAnimControl riderAnim = null;
    public PilotHead()
    {
    }
    public void  Start()
    {
        isParalized = false;
        myRigidbody = rigidbody;
        myJoint = (UnityEngine.CharacterJoint)GetComponent(typeof(UnityEngine.CharacterJoint));
        // The bike is the rigidbody five levels up and RiderAnimControl sits four levels up, so
        // the head must be at exactly that depth in the hierarchy.
        bike = transform.parent.parent.parent.parent.parent.rigidbody;
        riderAnim = transform.parent.parent.parent.parent.gameObject.GetComponent(typeof(RiderAnimControl)) as RiderAnimControl;
        bikeWheel = bike.transform.Find("TRIAL/Manubrio/FrontWheel").rigidbody;
    }
    public void  Update()
    {
        if (isParalized)
        {
            wasParalyzed = true;
            UnityEngine.SoftJointLimit lowLimit = myJoint.lowTwistLimit;
            lowLimit.limit = 30;
            myJoint.lowTwistLimit = lowLimit;
            UnityEngine.SoftJointLimit highLimit = myJoint.highTwistLimit;
            highLimit.limit = 40;
            myJoint.highTwistLimit = highLimit;
        }
        else
        {
            // wasParalyzed makes the restore run only on the frame paralysis ends, not on every
            // frame.
            if (wasParalyzed)
            {
                wasParalyzed = false;
                UnityEngine.SoftJointLimit lowLimit = myJoint.lowTwistLimit;
                lowLimit.limit = -10;
                myJoint.lowTwistLimit = lowLimit;
                UnityEngine.SoftJointLimit highLimit = myJoint.highTwistLimit;
                highLimit.limit = 0;
                myJoint.highTwistLimit = highLimit;
            }
            // The paralysis handling above runs before this return, so the joint limits are still
            // restored while crashed or during a replay.
            if ((riderAnim.playerNumber == 1 && GUISettingss.isPilotCrashed) || ((riderAnim.playerNumber == 2 && GUISettingss.isPilot2Crashed) || myJoint == null || (riderAnim.playerNumber == 1 && !GUISettingss.isCameraReady || (riderAnim.playerNumber == 2 && !GUISettingss.isCameraReady2 || bike == null || bikeWheel == null || GUISettingss.isOnReplay))))
            {
                return;
            }
            // Both thresholds must hold to open the head. A spinning wheel on a bike moving at
            // speed 5 or less narrows the limit just as a still wheel does.
            if (bikeWheel.angularVelocity.z > 1.125f)
            {
                if (bike.velocity.magnitude > 5)
                {
                    UnityEngine.SoftJointLimit swingLimit = myJoint.swing2Limit;
                    swingLimit.limit = 60;
                    myJoint.swing2Limit = swingLimit;
                    // The torque per frame is rotSpeed times deltaTime; with the default 2500 at
                    // 0.02 s that is 50, about the head's local up axis.
                    myRigidbody.AddTorque(transform.up * UnityEngine.Time.deltaTime * rotSpeed);
                }
                else
                {
                    UnityEngine.SoftJointLimit swingLimit = myJoint.swing2Limit;
                    // The limit shrinks by 50 per second and stops at 0. Starting from 60 at 0.02
                    // s per frame, it loses 1 each frame and reaches 0 after 1.2 s.
                    if (swingLimit.limit - UnityEngine.Time.deltaTime * 50 > 0)
                    {
                        swingLimit.limit = swingLimit.limit - UnityEngine.Time.deltaTime * 50;
                    }
                    else
                    {
                        swingLimit.limit = 0;
                    }
                    myJoint.swing2Limit = swingLimit;
                }
            }
            else
            {
                UnityEngine.SoftJointLimit swingLimit = myJoint.swing2Limit;
                if (swingLimit.limit - UnityEngine.Time.deltaTime * 50 > 0)
                {
                    swingLimit.limit = swingLimit.limit - UnityEngine.Time.deltaTime * 50;
                }
                else
                {
                    swingLimit.limit = 0;
                }
                myJoint.swing2Limit = swingLimit;
            }
        }
    }
}
