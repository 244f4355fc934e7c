/// <summary>
/// Keeps the front-wheel fields on Moto2 for its player. It tracks whether the wheel is in the air
/// and, once the tyre has popped, stores the rotation from up to the ground's contact normal that
/// FlatTireControl gives the flat tyre.
/// </summary>
[System.Serializable]
public class FrontWheel : UnityEngine.MonoBehaviour {
    private int playerNumber;
    public FrontWheel() {
    }
    public virtual System.Collections.IEnumerator Start() {
        UnityEngine.MeshCollider myCollider = (this.GetComponent(typeof(UnityEngine.MeshCollider)) as UnityEngine.MeshCollider);
        if (!GUISettingss.isOnReplay) {
            // The half-second wait comes before the player lookup, so until then playerNumber is 0
            // and the enter and exit handlers change nothing.
            yield return new UnityEngine.WaitForSeconds(0.5f);
            UnityEngine.Transform trs = this.transform;
            for (; !trs.name.Contains("Moto"); trs = trs.parent) {
            }
            playerNumber = (trs.name.Contains("2") ? 2 : 1);
            // A tyre already popped at start gets its wheel shrunk to 0.27 in local x and y, but
            // only when the object has a MeshCollider.
            if ((playerNumber == 1 && Moto2.frontPopped) || (playerNumber == 2 && Moto2.frontPopped2)) {
                if (myCollider != null) {
                    UnityEngine.Vector3 scale = this.transform.localScale;
                    scale.x = 0.27f;
                    this.transform.localScale = scale;
                    scale = this.transform.localScale;
                    scale.y = 0.27f;
                    this.transform.localScale = scale;
                }
            }
        }
    }
    public virtual void OnCollisionEnter(UnityEngine.Collision collision) {
        if (playerNumber == 1) {
            Moto2.isFrontOnAir = false;
        }
        else if (playerNumber == 2) {
            Moto2.isFrontOnAir2 = false;
        }
    }
    public virtual void OnCollisionStay(UnityEngine.Collision collision) {
        if ((playerNumber == 1 && Moto2.isFrontOnAir)) {
            Moto2.isFrontOnAir = false;
        }
        if ((playerNumber == 2 && Moto2.isFrontOnAir2)) {
            Moto2.isFrontOnAir2 = false;
        }
        // Only the first contact's normal is used; a collision with no contacts leaves the stored
        // rotation as it was.
        if ((((playerNumber == 1 && !Moto2.frontPopped) || (playerNumber == 2 && !Moto2.frontPopped2)) || collision.contacts.Length == 0)) {
            return;
        }
        if (playerNumber == 1) {
            Moto2.frontRot = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
        else {
            Moto2.frontRot2 = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
    }
    public virtual void OnCollisionExit(UnityEngine.Collision collision) {
        if (playerNumber == 1) {
            Moto2.isFrontOnAir = true;
        }
        else if (playerNumber == 2) {
            Moto2.isFrontOnAir2 = true;
        }
    }
}
