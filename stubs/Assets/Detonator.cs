// Stand-in for the Detonator explosion asset package (not available here): only what the game
// calls. Detonator.Explode sets off the DetonatorForce components on its object; nothing is drawn.
using UnityEngine;

public class Detonator : MonoBehaviour
{
	/// <summary>When the last explosion went off (game time), or a negative value if none has.</summary>
	public float lastExplosionTime = -1f;

	public void Explode()
	{
		lastExplosionTime = Time.time;
		foreach (DetonatorForce force in GetComponents<DetonatorForce>()) force.Explode();
	}
}
