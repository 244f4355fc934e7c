using UnityEngine;

/// <summary>
/// Sits on the root of each placed obstacle and holds its TrackObstacle.isDynamic: a static obstacle
/// is fixed in place (its rigidbodies kinematic), a dynamic one is left to physics.
/// </summary>
[System.Serializable]
public class TrackElementControl : MonoBehaviour
{
	public bool isDynamic = true;

	private bool appliedDynamic;
	private bool applied;

	public virtual void Update()
	{
		// Applied only when the flag changes, so replays may still hold the bodies still.
		if (applied && appliedDynamic == isDynamic)
			return;
		applied = true;
		appliedDynamic = isDynamic;
		foreach (Rigidbody body in GetComponentsInChildren(typeof(Rigidbody)))
			body.isKinematic = !isDynamic;
	}
}
