/*
 * Each frame sets the light intensity and the uniform scale to one random value from 0.2 to 1.0.
 */
using System;
using UnityEngine;

[Serializable]
public class StrobeLight : MonoBehaviour
{
	
	public virtual void Update()
	{
		float value = 0.2f + UnityEngine.Random.Range(0, 0.8f);
		light.intensity = value;
		transform.localScale = new Vector3(1, 1, 1) * value;
	}
}
