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
}
