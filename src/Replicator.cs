/*
 * Makes this Transform copy the pose of a matching object under a bike root, working out that
 * object's path from its own place in the hierarchy. Start launches Begin, which waits, builds the
 * path and then does one of two things. If the bike belongs to another network owner, it flags the
 * component for removal; otherwise it sets canBegin. LateUpdate keeps retrying GameObject.Find
 * until the target exists and then copies the target's pose each frame.
 */
using System.Collections;
[System.Serializable]
public class Replicator:UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    private UnityEngine.Transform myTransform = null;
    [System.NonSerialized]
    private UnityEngine.Transform myTarget = null;
    [System.NonSerialized]
    private UnityEngine.Transform myRoot = null;
    [System.NonSerialized]
    private string fullName = null;
    [System.NonSerialized]
    private int myID = 0;
    [System.NonSerialized]
    private bool canBegin = false;
    [System.NonSerialized]
    private bool isToRelease = false;
    [System.NonSerialized]
    private bool killComponent = false;
    public Replicator()
    {
    }
    public void  Start()
    {
        killComponent = false;
        myTransform = transform;
        StartCoroutine(Begin());
    }
    /// <summary>
    /// Half a second passes before the hierarchy is read, and one more frame passes before the
    /// target lookup.
    /// </summary>
    public System.Collections.IEnumerator  Begin()
    {
        if (GUIQuabetix.loggedin && networkView && !networkView.isMine)
        {
            killComponent = true;
            yield break;
        }
        yield return new UnityEngine.WaitForSeconds(0.5f);
        fullName = string.Empty;
        UnityEngine.Transform trs = transform;
        // Names are collected up to, but not including, the first ancestor whose name contains
        // "Moto". Example: PIE DER under TOBILLO DER under RiderGH under Moto gives
        // "RiderGH/TOBILLO DER/PIE DER".
        while (!trs.name.Contains("Moto"))
        {
            fullName = ((trs.name) + ((!fullName.Equals(string.Empty))?((("/") + (fullName))):(fullName)));
            trs = trs.parent;
        }
        if (GUIQuabetix.loggedin && trs.networkView && !trs.networkView.isMine)
        {
            killComponent = true;
            // A remote root gets the "2" suffix only once, so its name then contains "2" like the
            // second bike's name.
            if (!trs.name.Contains("2"))
            {
                trs.name = trs.name + "2";
            }
            yield break;
        }
        myID = (trs.name.Contains("2") == false?1:2);
        trs = null;
        // For player 1 the path becomes, e.g., "Moto(Clone)/Rider/TOBILLO DER/PIE DER". Player 2
        // uses the "Moto2/" prefix and maps "RiderGH2" to "Rider2".
        if (myID == 1)
        {
            fullName = "Moto(Clone)/" + fullName;
            fullName = fullName.Replace("RiderGH", "Rider");
        }
        else
        {
            fullName = "Moto2/" + fullName;
            fullName = fullName.Replace("RiderGH2", "Rider2");
        }
        yield return null;
        // Only "CADERA" copies the world pose. Every other part copies its local pose and relies
        // on its parent already following that parent's own target.
        if (gameObject.name.Equals("CADERA"))
        {
            isToRelease = true;
        }
        // The target may not be there yet; LateUpdate looks it up again later.
        if (UnityEngine.GameObject.Find(fullName) != null) myTarget = UnityEngine.GameObject.Find(fullName).transform;
        myRoot = transform.root;
        canBegin = true;
    }
    public void  LateUpdate()
    {
        if (killComponent)
        {
            // Destroy takes effect after the current frame's updates, so the rest of this call
            // still runs this time.
            UnityEngine.Object.Destroy(this);
        }
        // Nothing is copied on the frame the target is first found; copying starts on the next
        // frame.
        if (myTarget == null && (UnityEngine.GameObject.Find(fullName) != null))
        {
            myTarget = UnityEngine.GameObject.Find(fullName).transform;
        }
        else
        {
            if (myTarget == null && UnityEngine.GameObject.Find(fullName) == null)
            {
                return;
            }
            // During a replay the part is detached from its parent and follows the target's world
            // pose, even before canBegin is set.
            if (GUISettingss.isOnReplay)
            {
                if (myTarget != null)
                {
                    if (myTransform.parent != null)
                    {
                        myTransform.parent = null;
                    }
                    myTransform.position = myTarget.position;
                    myTransform.rotation = myTarget.rotation;
                }
            }
            else
            {
                if (!canBegin)
                {
                    return;
                }
                if (isToRelease)
                {
                    myTransform.position = myTarget.position;
                    myTransform.rotation = myTarget.rotation;
                }
                else
                {
                    myTransform.localPosition = myTarget.localPosition;
                    myTransform.localRotation = myTarget.localRotation;
                }
            }
        }
    }
}
