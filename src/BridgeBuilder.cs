/*
 * Builds a chain of plank copies hinged between two points, and rebuilds it whenever the span
 * length or the isDown setting changes while play has not started. Update measures the vector from
 * pointA to pointB and turns its length into a segment count, one per 51.5 units rounded down.
 * When no rebuild is pending, Update starts ReBuild, which destroys the old planks, waits one
 * frame and calls BuildBridge. Prepare must run first, since it creates the plank list and
 * reparents the anchors; ForceBuild runs Prepare and builds at once without waiting.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]

public class BridgeBuilder : MonoBehaviour
{

	public Transform pointA;
	public Transform pointB;

	public Transform anchorA;
	public Transform anchorB;

	public GameObject refPlank;
	public bool isDown = true;
	
	/// <summary>
	/// Holds every plank that BuildBridge instantiates, so DestroyBridge can remove them; it is
	/// emptied after each teardown.
	/// </summary>
	private UnityScript.Lang.Array joints;
	private HingeJoint hJoint;
	private GameObject intPlank;

	private Transform parentA;
	private Transform parentB;
	private Transform myTransform;
	
	private Vector3 dirVect = new Vector3();
	private Vector3 plankStep = new Vector3();
	private float bridgeWidth = 0.3f;
	private float maxBreakDistence;
	private float pAngle;
	private int bridgeDetail;
	/// <summary>
	/// prevDetail and prevDown hold the settings of the last rebuild; Update compares them with the
	/// current values to decide whether to rebuild.
	/// </summary>
	private int prevDetail;

	// variables de uso general
	private int i;

	private bool hasErasedBridge;
	/// <summary>
	/// Set false for the whole of ReBuild, including its one-frame wait, so Update cannot start a
	/// second rebuild meanwhile.
	/// </summary>
	private bool canBuild;
	private bool prevDown = true;

	public virtual void  Start ()
	{
		Prepare();
	}
	
	public virtual void  Prepare ()
	{
		myTransform = transform;
		
		joints = new UnityScript.Lang.Array();
		
		parentA = pointA.parent;
		parentB = pointB.parent;
		
		anchorA.parent = parentA;
		anchorB.parent = parentB;
		
		canBuild = true;
	}

	public virtual void Update()
	{
		if (GUISettingss.isPlayStarted) return;
			
		dirVect = pointB.position - pointA.position;
		// Example: a span of 160 units gives 160 / 51.5 = 3.1, floored to 3 segments, so
		// BuildBridge places 4 planks.
		bridgeDetail = Mathf.FloorToInt(dirVect.magnitude / 51.5f);
		if (canBuild)
			if (prevDetail != bridgeDetail || prevDown != isDown)
				StartCoroutine(ReBuild());
		
		// Atan2(0, 1) is zero, so pAngle is simply the span's angle in the XY plane in degrees;
		// the two parents get mirrored rotations from it.
		pAngle = Mathf.Rad2Deg * (Mathf.Atan2(dirVect.y, dirVect.x) - Mathf.Atan2(0, 1));
		parentA.rotation = Quaternion.Euler(-pAngle, 90, 0);
		parentB.rotation = Quaternion.Euler(pAngle, 270, 180);
	}

	public virtual IEnumerator ReBuild()
	{
		canBuild = false;
		prevDetail = bridgeDetail;
		prevDown = isDown;
		
		DestroyBridge();
		// Destroy takes effect at the end of the frame, so waiting one frame lets the old planks
		// go before new ones are made.
		yield return null;
		BuildBridge();
		
		canBuild = true;
	}

	public virtual void ForceBuild()
	{
		Prepare();
		dirVect = pointB.position - pointA.position;
		bridgeDetail = Mathf.FloorToInt(dirVect.magnitude / 51.5f);
		
		pAngle = Mathf.Rad2Deg * (Mathf.Atan2(dirVect.y, dirVect.x) - Mathf.Atan2(0, 1));
        parentA.rotation = Quaternion.Euler(-pAngle, 90, 0);
        parentB.rotation = Quaternion.Euler(pAngle, 270, 180);
		
		BuildBridge();
	}

	public virtual void  BuildBridge ()
	{
		// With zero segments there is no step to divide by, so spans shorter than 51.5 units get
		// no planks.
		if (bridgeDetail < 1)
			return;
			
		plankStep = dirVect / bridgeDetail;
		
		// bridgeDetail + 1 planks are made, one at each step from pointA to pointB; each is
		// parented to pointA, so the local edits below are in pointA's space.
		for (i = 0; i < (bridgeDetail+1); i++)
		{
			joints[i] = Instantiate(refPlank, Vector3.zero, Quaternion.identity) as GameObject;
			(joints[i] as GameObject).transform.position = pointA.position + plankStep * i + new Vector3(0, 0.025f, 0);
			(joints[i] as GameObject).transform.parent = pointA;
			(joints[i] as GameObject).transform.LookAt(pointB);
			
			//Manual Caps
			if (i == 0)
			{
				// The first plank's local X angle changes by +60 degrees when isDown is true and
				// by -60 otherwise.
				var pAngX = (joints[i] as GameObject).transform.localRotation.eulerAngles.x + (60 * (isDown == false ? -1 : 1));
                var pQ = (joints[i] as GameObject).transform.localRotation; var pV1 = pQ.eulerAngles; pV1.x = pAngX; pQ.eulerAngles = pV1; (joints[i] as GameObject).transform.localRotation = pQ;
			} else if (i == 1)
			{
				var locPos = 0.55f;
				var pV2 = (joints[i] as GameObject).transform.localPosition; pV2.x = locPos; (joints[i] as GameObject).transform.localPosition = pV2;
			} else
			{
				// Later planks sit 1.05 apart along local X, starting from 0.55; for i = 3 that
				// gives 0.55 + 1.05 * 2 = 2.65.
				var locPos = 0.55f + (1.05f * (i - 1));
				var pV3 = (joints[i] as GameObject).transform.localPosition; pV3.x = locPos; (joints[i] as GameObject).transform.localPosition = pV3;
			}
			
			if (i > 0)
			{
				// Every plank after the first is offset 0.866 along local Y (negative when isDown
				// is true) and set to 90 degrees about Y.
				var pV4 = (joints[i] as GameObject).transform.localPosition; pV4.y = (-0.866f) * (isDown == false ? -1 : 1); (joints[i] as GameObject).transform.localPosition = pV4;
                (joints[i] as GameObject).transform.localRotation = Quaternion.Euler(0, 90, 0);
			}
			
			// The last plank is turned toward pointB again, replacing the rotation just set.
			if (i == bridgeDetail)
				(joints[i] as GameObject).transform.LookAt(pointB);
			
			// Each plank is hinged to the plank before it, and the first one to parentA's
			// rigidbody, which forms the chain.
			hJoint = (joints[i] as GameObject).AddComponent(typeof(HingeJoint)) as HingeJoint;
			hJoint.anchor = new Vector3(0, -0.025f, -0.025f);
			
			if (i == 0)
				hJoint.connectedBody = parentA.rigidbody;
			else
				hJoint.connectedBody = (joints[i - 1] as GameObject).rigidbody;
		}
		
		if (joints.length > 0)
		{
			// The last plank gets a second hinge to parentB's rigidbody, so the chain is held at
			// both ends.
			hJoint = (joints[joints.length - 1] as GameObject).AddComponent(typeof(HingeJoint)) as HingeJoint;
			hJoint.anchor = new Vector3(0, -0.025f, 1);
			hJoint.connectedBody = parentB.rigidbody;
		}
	}
	
	public virtual void  DestroyBridge ()
	{
		// Destroy is queued for each stored plank before the list is emptied.
		for (i=0; i < joints.length; i++)
			Destroy(joints[i] as GameObject);

		// this removes from the array all the bridge planks
		joints.Clear();
	}
}
