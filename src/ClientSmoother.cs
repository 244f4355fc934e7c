using UnityEngine;

public class ClientSmoother : MonoBehaviour
{
	Vector3 pos1;
	Vector3 pos2;
	
	Vector3 vel1;
	Vector3 vel2;
	
	public float rangeLimit = .5f;
	
	public float smoother = .1f;
	public float exceedLimit = 10f;
	
	void Start()
	{
		pos1 = transform.position;
		pos2 = pos1;
		
		vel1 = Vector3.zero;
		vel2 = Vector3.zero;
		
		if(!GUIQuabetix.loggedin) Destroy(this);
		
		if(GUIQuabetix.loggedin && networkView.isMine) Destroy (this);
	}
	
	void LateUpdate()
	{
		pos2 = pos1;
		vel2 = vel1;
		
		pos1 = transform.position;
		vel1 = (pos1 - pos2) / Time.deltaTime;
		
		//predicted position
		
		Vector3 predict = pos2 + Time.deltaTime * vel2;
		float dist = (pos1 - predict).magnitude;
		
		// decide weather to interpolate or extrapolate
		if(dist < rangeLimit)
		{
			transform.position = pos1;
		}
		
		// just teleport if we exceed limit
		else if(dist > exceedLimit)
		{
			transform.position = pos1;
		}
		
		else
		{	
			// extrapolate and keep our object smoother in the range
			transform.position = predict + (pos1 - predict).normalized * rangeLimit; 
			
			// smooth between our current position and the enxt received position
			transform.position = Vector3.Lerp(transform.position, pos1, smoother);
			
			// fix some rigid body issues
			pos1 = transform.position;
			vel1 = (pos1 - pos2) / Time.deltaTime;
			
		}
	}
}
