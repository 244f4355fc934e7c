/*
 * Spins the object about the vertical axis, rotSpeed degrees per second.
 */
using UnityEngine;

public class RotateRider : MonoBehaviour 
{
	public float rotSpeed = 5;
	
	
	void Update () 
	{
		
		transform.Rotate(-Vector3.up * Time.deltaTime * rotSpeed);
		
	}
}
