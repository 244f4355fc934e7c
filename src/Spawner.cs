using UnityEngine;

/// <summary>
/// Keeps the two bikes' velocities for the camera, for when the part it follows has no Rigidbody.
/// </summary>
[System.Serializable]
public class Spawner : MonoBehaviour
{
	[System.NonSerialized]
	public static Vector3 vel1;
	[System.NonSerialized]
	public static Vector3 vel2;

	public virtual void Update()
	{
		GameObject moto = GameObject.Find("Moto(Clone)");
		if (moto != null && moto.rigidbody != null)
			vel1 = moto.rigidbody.velocity;
		GameObject moto2 = GameObject.Find("Moto2");
		if (moto2 != null && moto2.rigidbody != null)
			vel2 = moto2.rigidbody.velocity;
	}
}
