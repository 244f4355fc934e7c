/*
 * Each frame copies the OVR camera's x onto this object, and its y plus 150 in the Game scene or
 * unchanged elsewhere; z is left as it is. OVRCamera has to be assigned, because it is read every
 * frame.
 */
using System;

[Serializable]
public class FollowOVRCamera : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform OVRCamera;

	public FollowOVRCamera()
	{
	}

	public virtual void Update()
	{
		float x = OVRCamera.position.x;
		UnityEngine.Vector3 vector = this.transform.position;
		vector.x = x;
		this.transform.position = vector;
		if (UnityEngine.Application.loadedLevelName == "Game")
		{
			float y = OVRCamera.position.y + 150f;
			UnityEngine.Vector3 vector2 = this.transform.position;
			vector2.y = y;
			this.transform.position = vector2;
		}
		else
		{
			float y = OVRCamera.position.y + 0f;
			UnityEngine.Vector3 vector2 = this.transform.position;
			vector2.y = y;
			this.transform.position = vector2;
		}
	}

	public virtual void Main()
	{
	}
}
