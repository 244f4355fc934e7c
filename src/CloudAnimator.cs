/*
 * Drifts a cloud along x toward the negative side at 20 units per second. After it passes -25000
 * it jumps back to 25000, so one lap takes 2500 seconds.
 */
using System;

[Serializable]
public class CloudAnimator : UnityEngine.MonoBehaviour
{
	private float vel;

	public CloudAnimator()
	{
		vel = -20f;
	}

	public virtual void Update()
	{
		float x = this.transform.position.x + UnityEngine.Time.deltaTime * vel;
		UnityEngine.Vector3 vector = this.transform.position;
		vector.x = x;
		this.transform.position = vector;
		if (this.transform.position.x >= -25000f)
		{
			return;
		}
		UnityEngine.Vector3 vector2 = this.transform.position;
		vector2.x = 25000f;
		this.transform.position = vector2;
	}

	public virtual void Main()
	{
	}
}
