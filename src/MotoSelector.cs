/*
 * Loops the Idle animation from the start, at the speed set in the inspector.
 */
using UnityEngine;

public class MotoSelector : MonoBehaviour {
	
	public float animSpeed;

	// Use this for initialization
	public virtual void Start () {
		animation.wrapMode=WrapMode.Loop;
		animation["Idle"].speed=animSpeed;
		animation.Play();
	}

}
