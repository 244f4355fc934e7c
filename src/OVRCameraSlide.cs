/*
 * Moves the stereo camera rig slowly toward the motorbike in x and y. In the Game scene at night
 * it also switches both eye cameras to deferred lighting. Once play has started, LateUpdate
 * chooses a target: the rider's hip object after a crash, otherwise the bike's collider object,
 * and otherwise the rider.
 */
using System;

[Serializable]
public class OVRCameraSlide : UnityEngine.MonoBehaviour
{
	private UnityEngine.GameObject moto;

	private UnityEngine.GameObject motoColl;

	private UnityEngine.Vector3 motopos;

	private UnityEngine.Transform myTransform;

	private UnityEngine.Vector3 tempCamPos;

	private UnityEngine.Vector3 targetPos;

	private float smoothvel;

	public UnityEngine.Camera leftCamera;

	public UnityEngine.Camera rightCamera;

	public OVRCameraSlide()
	{
	}

	public virtual void Start()
	{
		myTransform = this.transform;
		if (UnityEngine.Application.loadedLevelName == "Game" && GUISettingss.nightMode)
		{
			leftCamera.renderingPath = UnityEngine.RenderingPath.DeferredLighting;
			rightCamera.renderingPath = UnityEngine.RenderingPath.DeferredLighting;
		}
	}

	/// <summary>
	/// LateUpdate runs after every Update of the frame, so the rig follows the bike's final
	/// position for that frame.
	/// </summary>
	public virtual void LateUpdate()
	{
		if (GUISettingss.isOnReplay)
		{
			if (motoColl == null)
			{
				motoColl = UnityEngine.GameObject.Find("Moto(Clone)/Colliders");
			}
			// In replay the collider position is tracked even before play starts, but the rig only
			// moves after play has started.
			if (motoColl != null) motopos = motoColl.transform.position;
		}
		if (!GUISettingss.isPlayStarted)
		{
			return;
		}
		if (GUISettingss.isPilotCrashed)
		{
			motopos = moto.transform.position;
			motoColl = null;
		}
		else if (moto == null)
		{
			moto = UnityEngine.GameObject.Find("Moto(Clone)/Rider/CADERA");
			if (moto == null)
			{
				return;
			}
			motoColl = UnityEngine.GameObject.Find("Moto(Clone)/Colliders");
			motopos = motoColl.transform.position;
		}
		else if (motoColl != null)
		{
			motopos = motoColl.transform.position;
		}
		else
		{
			motopos = moto.transform.position;
		}
		targetPos = motopos;
		// The lerp factor is deltaTime * 0.075, about 0.00125 at 60 fps, so each frame closes
		// roughly 0.125% of the gap and the rig trails well behind fast motion.
		float x = UnityEngine.Mathf.Lerp(myTransform.position.x, motopos.x, UnityEngine.Time.deltaTime * 0.075f);
		UnityEngine.Vector3 vector = myTransform.position;
		vector.x = x;
		myTransform.position = vector;
		float y = UnityEngine.Mathf.Lerp(myTransform.position.y, motopos.y, UnityEngine.Time.deltaTime * 0.075f);
		UnityEngine.Vector3 vector2 = myTransform.position;
		vector2.y = y;
		myTransform.position = vector2;
	}

	public virtual void Main()
	{
	}
}
