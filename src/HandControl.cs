/// <summary>
/// Saves and restores the local pose of every Transform under this object around replays.
/// InitScript collects the Transforms once and sizes handParts to match. Update acts only when
/// GUISettingss.isOnReplay changes: while replay is off it writes each pose into handParts as text,
/// and on the first replay frame it reads the poses back. hasReset records which change was last
/// handled, so each snapshot and each restore runs once per switch.
/// </summary>
[System.Serializable]
public class HandControl:UnityEngine.MonoBehaviour
{
    public string[] handParts;
    [System.NonSerialized]
    private UnityEngine.Component[] theTransforms = null;
    [System.NonSerialized]
    private UnityEngine.Transform tmpTransform = null;
    [System.NonSerialized]
    private int i = 0;
    [System.NonSerialized]
    private bool hasReset = false;
    [System.NonSerialized]
    private string[] segments = null;
    public HandControl()
    {
    }
    public void InitScript()
    {
        // GetComponentsInChildren includes this object's own Transform, and handParts is matched
        // to this array by index.
        theTransforms = this.gameObject.GetComponentsInChildren(typeof(UnityEngine.Transform));
        handParts = new string[UnityScript.Lang.Extensions.get_length(((System.Array)(theTransforms)))];
        // Starting as true makes the first Update with replay off take a snapshot, so handParts
        // holds values before a restore reads them.
        hasReset = true;
    }
    public void  Update()
    {
        if (GUISettingss.isOnReplay && !hasReset)
        {
            hasReset = true;
            i = 0;
            while (i < UnityScript.Lang.Extensions.get_length(((System.Array)(theTransforms))))
            {
                tmpTransform = theTransforms[i] as UnityEngine.Transform;
                // Each entry is six numbers separated by '*': local x, y, z, then Euler x, y, z,
                // e.g. "1.5*0*-2*0*90*0".
                segments = handParts[i].Split(new char[] {'*'});
                tmpTransform.localPosition = new UnityEngine.Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(segments[0]), UnityScript.Lang.UnityBuiltins.parseFloat(segments[1]), UnityScript.Lang.UnityBuiltins.parseFloat(segments[2]));
                UnityEngine.Vector3 euler = new UnityEngine.Vector3(UnityScript.Lang.UnityBuiltins.parseFloat(segments[3]), UnityScript.Lang.UnityBuiltins.parseFloat(segments[4]), UnityScript.Lang.UnityBuiltins.parseFloat(segments[5]));
                UnityEngine.Quaternion rotation = tmpTransform.localRotation;
                // Quaternion is a struct, so the rotation is copied, changed through eulerAngles
                // and assigned back.
                rotation.eulerAngles = euler;
                tmpTransform.localRotation = rotation;
                i++;
            }
        }
        else
        {
            if (!GUISettingss.isOnReplay && hasReset)
            {
                i = 0;
                while (i < UnityScript.Lang.Extensions.get_length(((System.Array)(theTransforms))))
                {
                    tmpTransform = theTransforms[i] as UnityEngine.Transform;
                    handParts[i] = string.Empty + tmpTransform.localPosition.x
                        + "*"
                        + tmpTransform.localPosition.y
                        + "*"
                        + tmpTransform.localPosition.z
                        + "*"
                        + tmpTransform.localRotation.eulerAngles.x
                        + "*"
                        + tmpTransform.localRotation.eulerAngles.y
                        + "*"
                        + tmpTransform.localRotation.eulerAngles.z;
                    i++;
                }
                hasReset = false;
            }
        }
    }
}
