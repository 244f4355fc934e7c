/// <summary>
/// Keeps one of the two players' rear-wheel state in the static fields of Moto2. Start waits half a
/// second, finds the owning bike by name to pick player 1 or 2, and shrinks the wheel if that
/// player's rear is popped. The collision handlers then set the airborne flag on exit and clear it
/// on enter and stay. While the rear is popped, they also record the tilt of the ground it touches.
/// </summary>
[System.Serializable]
public class BackWheel : UnityEngine.MonoBehaviour {
    /// <summary>
    /// Stays 0 until Start has found the bike, so the collision handlers ignore contacts in the
    /// first half second; after that it is 1 or 2.
    /// </summary>
    private int playerNumber;
    public BackWheel() {
    }
    public virtual System.Collections.IEnumerator Start() {
        UnityEngine.MeshCollider myCollider = (this.GetComponent(typeof(UnityEngine.MeshCollider)) as UnityEngine.MeshCollider);
        yield return new UnityEngine.WaitForSeconds(0.5f);
        UnityEngine.Transform trs = this.transform;
        // Walks up from this object, itself included, to the first one whose name contains "Moto";
        // a name such as "Moto2" also contains "2" and selects player 2.
        for (; !trs.name.Contains("Moto"); trs = trs.parent) {
        }
        playerNumber = (trs.name.Contains("2") ? 2 : 1);
        // With that player's popped flag set and a MeshCollider present, x and y scale become 0.27
        // and z stays as it was.
        if ((playerNumber == 1 && Moto2.rearPopped) || (playerNumber == 2 && Moto2.rearPopped2)) {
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
    public virtual void OnCollisionEnter(UnityEngine.Collision collision) {
        if (playerNumber == 0) {
            return;
        }
        if (playerNumber == 1) {
            Moto2.isRearOnAir = false;
        }
        else {
            Moto2.isRearOnAir2 = false;
        }
    }
    public virtual void OnCollisionStay(UnityEngine.Collision collision) {
        if (playerNumber == 0) {
            return;
        }
        if ((playerNumber == 1 && Moto2.isRearOnAir)) {
            Moto2.isRearOnAir = false;
        }
        if ((playerNumber == 2 && Moto2.isRearOnAir2)) {
            Moto2.isRearOnAir2 = false;
        }
        // Only a popped rear with at least one contact records the rotation that turns world up
        // onto the first contact's normal.
        if ((((playerNumber == 1 && !Moto2.rearPopped) || (playerNumber == 2 && !Moto2.rearPopped2)) || collision.contacts.Length == 0)) {
            return;
        }
        if (playerNumber == 1) {
            Moto2.rearRot = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
        else {
            Moto2.rearRot2 = UnityEngine.Quaternion.FromToRotation(UnityEngine.Vector3.up, collision.contacts[0].normal);
        }
    }
    public virtual void OnCollisionExit(UnityEngine.Collision collision) {
        if (playerNumber == 0) {
            return;
        }
        // Leaving any one collider marks the rear airborne, until OnCollisionStay with a collider
        // still touching clears it again.
        if (playerNumber == 1) {
            Moto2.isRearOnAir = true;
        }
        else {
            Moto2.isRearOnAir2 = true;
        }
    }
}
