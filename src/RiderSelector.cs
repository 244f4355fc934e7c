/*
 * Plays the Idle animation looping, at the inspector-set speed.
 */
using UnityEngine;

public class RiderSelector : MonoBehaviour 
{
	public float animSpeed;
	
	void Start() 
	{
		animation.wrapMode = WrapMode.Loop;
		animation["Idle"].speed = animSpeed;
		animation.Play ();
		
	
	}
}
