// Stand-in for the Detonator package's force component (not available here): on Explode it pushes
// every rigidbody with a collider within its radius away from the blast, by its power.
using System.Collections.Generic;
using UnityEngine;

public class DetonatorForce : MonoBehaviour
{
	public float power = 1f;
	public float radius = 32f;
	public float upwardsBias;

	public void Explode()
	{
		HashSet<Rigidbody> pushed = new HashSet<Rigidbody>();
		foreach (Collider c in Physics.OverlapSphere(transform.position, radius))
		{
			Rigidbody body = c.attachedRigidbody;
			if (body != null && pushed.Add(body)) body.AddExplosionForce(power, transform.position, radius, upwardsBias, ForceMode.Impulse);
		}
	}
}
