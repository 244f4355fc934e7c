/// <summary>
/// Keeps this object posed like its counterpart under its player's Moto_Static(Clone) object. Begin
/// finds the counterpart once by a name path, and LateUpdate then copies its position and rotation
/// every frame.
/// </summary>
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
        string path = string.Empty;
        UnityEngine.Transform root = this.transform;
        // Walks up to the first transform whose own name contains "Moto", collecting the names
        // below it. For example, Wheel under TRIAL under Moto(Clone) gives "TRIAL/Wheel". Such an
        // ancestor must exist.
        for (; !root.name.Contains("Moto"); root = root.parent) {
            path = (root.name + (!path.Equals(string.Empty) ? ("/" + path) : path));
        }
        myID = (root.name.Contains("2") ? 2 : 1);
        if (myID == 1) {
            path = ("Moto_Static(Clone)/" + path);
        }
        else {
            path = ("Moto_Static(Clone)2/" + path);
        }
        if (!isReal) {
            path = path.Substring(0, path.Length - 1);
        }
        if (UnityEngine.GameObject.Find(path) != null) {
            myTarget = UnityEngine.GameObject.Find(path).transform;
            myRoot = myTarget.root;
        }
        canBegin = true;
    }
    public virtual void LateUpdate() {
        if (!canBegin) {
            return;
        }
        // On replay, a ghost whose counterpart was never found, or whose hierarchy is gone,
        // removes itself.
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
