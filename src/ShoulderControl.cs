/*
 * Applies a balance torque about world z to this shoulder rigidbody on each physics step. It uses
 * the rider's player number to pick Moto2.balance1 or balance2, and it stops steering once that
 * player has crashed.
 */
using UnityEngine;

[System.Serializable]
public class ShoulderControl : MonoBehaviour
{
	public float shoulderTorque;
	
	private float rightLeft;
	private Rigidbody myRigidbody;
	private bool isInGame;
	private Transform myTransform;
	private PilotHead pilotHead;
	private RiderAnimControl riderAnim;

	public virtual void Start()
	{
		myTransform = transform;
		myRigidbody = rigidbody;
		isInGame = Application.loadedLevelName.Equals("Game");
		
		var rider = transform;
		// Walks up the parents to the object named HOMBROS; the animation control is read three
		// levels above it.
		while(rider.gameObject.name != "HOMBROS")
			rider = rider.parent;
			
		if (rider != null)
		{
			pilotHead = rider.Find("CABEZA").gameObject.GetComponent("PilotHead") as PilotHead;
			riderAnim = rider.parent.parent.parent.gameObject.GetComponent("RiderAnimControl") as RiderAnimControl;
		}
		
		rider = null;
			
		if (isInGame) Recorder.Instance.RegisterRecordedObject(myTransform, this.GetType().ToString(), true, true);
	}
	
	public virtual void FixedUpdate()
	{
		if (myRigidbody.isKinematic || pilotHead.isParalized) return;
		
		if ( ((riderAnim.playerNumber == 1) && GUISettingss.isPilotCrashed) || ((riderAnim.playerNumber == 2) && GUISettingss.isPilot2Crashed)) {
			// After a crash, the body moves to layer 11 when gameMode is below 2.
			if (gameObject.layer != 11 && GUISettingss.gameMode < 2) gameObject.layer = 11; // ragdolls
		}
		else {
			if (GUISettingss.isEndReached || !GUISettingss.canPlay || GUISettingss.isOnReplay) return;
			
			if (!GUINavegation.paused){
				if (riderAnim.playerNumber == 1) rightLeft = Moto2.balance1;
				if (riderAnim.playerNumber == 2) rightLeft = Moto2.balance2;
				rightLeft = Mathf.Clamp(rightLeft, -1f, 1f);
			}
			// While paused, rightLeft keeps its last value, so the torque continues; a balance of
			// 1 gives -shoulderTorque about z.
			myRigidbody.AddTorque(Vector3.forward * rightLeft * -shoulderTorque);
		}
	}
}
