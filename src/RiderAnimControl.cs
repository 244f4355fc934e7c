/*
 * Drives a rider rig that starts parented under a bike. While riding, it holds a hand clip frozen
 * and watches for a retire button, or for the head staying within 15 units of the right knee for
 * more than 0.7 seconds. Once crashed, Update flags the crash in shared static settings, scrubs
 * the hand clip and clamps height. On the first crashed frame it also unparents the rider and
 * starts two coroutines. DetachFromBike releases the hand joints, may launch the torso, then
 * signals the bike or spawns a replacement and registers it with the recorder, while ResetRagdoll
 * loosens each body joint's limits one frame apart.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class RiderAnimControl : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Scales Time.deltaTime when scrubbing the hand clip during a crash; Start sets the clip's own
	/// speed to zero, so nothing else moves it.
	/// </summary>
	public float animationSpeed;
	/// <summary>
	/// Only read in DetachFromBike, where true suppresses the crash sound on the replacement bike.
	/// </summary>
	public bool wasPilotTouched;
	
	/// <summary>
	/// Public and never cleared here; once true, Update runs the crash branch every frame.
	/// </summary>
	public bool isCrashed;
	
	public Transform leftHand;
	
	public Transform rightHand;
	
	public GameObject staticBike;
	
	public GameObject staticGhostBike;
	
	/// <summary>
	/// Stays 0 until a frame after Start begins, and Update does nothing while it is 0.
	/// </summary>
	public int playerNumber;
	
	public CharacterJoint head;
	
	public CharacterJoint torso;
	
	public CharacterJoint leftArm;
	
	public CharacterJoint leftElbow;
	
	public CharacterJoint rightArm;
	
	public CharacterJoint rightElbow;
	
	public CharacterJoint leftHip;
	
	public CharacterJoint rightHip;
	
	public CharacterJoint leftKnee;
	
	public CharacterJoint rightKnee;
	
	/// <summary>
	/// Set by the retire buttons; it adds an ejection impulse and skips the crash sound.
	/// </summary>
	public bool isSuicide;
	
	/// <summary>
	/// Captured in Start, so it still points to the bike after the rider's parent is set to null.
	/// </summary>
	private GameObject bike;
	
	private Component[] myJoints;
	
	private bool isCrashing;
	
	private string animName;
	
	private bool isInGame;
	
	/// <summary>
	/// Together with offsetTime, times how long the head has stayed close to the right knee.
	/// </summary>
	private bool isInBadPosition;
	
	/// <summary>
	/// Set once a replacement bike exists; from then on Update keeps the original bike at y =
	/// -10000.
	/// </summary>
	private bool staticCreated;
	
	private float offsetTime;
	
	/// <summary>
	/// Ensures SendDeath is called at most once per rider.
	/// </summary>
	private bool deathSent;
	
	public virtual IEnumerator Start()
	{
		deathSent = false;
		isInGame = UnityEngine.Application.loadedLevelName.Equals("Game");
		bike = transform.parent.gameObject;
		// IgnoreLayerCollision is global to the two layers, so this affects every object on layers
		// 0, 9 and 13 until the crash turns it back on.
		Physics.IgnoreLayerCollision(0, 13, true);
		Physics.IgnoreLayerCollision(9, 13, true);
		// Waiting one frame keeps playerNumber at 0, so Update skips, until the parent name and
		// pilot settings are read.
		yield return null;
		// A parent named "Bike2" gives 2; any name without a "2" gives 1.
		playerNumber = ((!transform.parent.gameObject.name.Contains("2")) ? 1 : 2);
		int pilotIndex = GUISettingss.pilot[0];
		if (playerNumber == 2)
		{
			pilotIndex = GUISettingss.pilot[1];
		}
		animName = ((pilotIndex >= 2) ? "HandFem" : "HandMale");
		animation.wrapMode = WrapMode.Once;
		// Speed 0 freezes the clip; Update advances its time by hand only after a crash.
		animation[animName].speed = 0;
		animation.CrossFade(animName);
	}

	public virtual void Update()
	{
		if (playerNumber == 0 || GUISettingss.isOnReplay)
		{
			return;
		}
		if (playerNumber == 2)
		{
			// The retire check is skipped while paused; either the axis button or the InputManager
			// button counts.
			if ((UnityEngine.Input.GetButtonDown("Retire 2") || InputManager.GetButtonDown("X2", 2)) && !GUINavegation.paused)
			{
				isCrashed = true;
				isSuicide = true;
			}
		}
		else if ((UnityEngine.Input.GetButtonDown("Retire") || InputManager.GetButtonDown("X2", 1)) && !GUINavegation.paused)
		{
			isCrashed = true;
			isSuicide = true;
		}
		if (isCrashed)
		{
			if (playerNumber == 1)
			{
				GUISettingss.isPilotCrashed = true;
			}
			else
			{
				GUISettingss.isPilot2Crashed = true;
			}
			if (GUIQuabetix.loggedin && !deathSent)
			{
				deathSent = true;
				GUIQuabetix.instance.SendDeath();
			}
			// Runs every crashed frame, so the original bike stays hidden even if something moves
			// it back.
			if (!GUISettingss.isOnReplay && staticCreated && bike != null)
			{
				Vector3 hiddenPosition = bike.transform.position;
				hiddenPosition.y = -10000f;
				bike.transform.position = hiddenPosition;
			}
			// Stops at 80% of the clip: for a 2-second clip, time stops advancing once it reaches
			// 1.6.
			if (animation[animName].time < animation[animName].length * 0.8f)
			{
				animation[animName].time += Time.deltaTime * animationSpeed;
			}
			if (!isCrashing)
			{
				Physics.IgnoreLayerCollision(0, 13, false);
				Physics.IgnoreLayerCollision(9, 13, false);
				isCrashing = true;
				// This must run before the next line, because transform.parent is null afterwards.
				transform.parent.rigidbody.constraints = RigidbodyConstraints.FreezeRotationZ;
				transform.parent = null;
				leftHand.localRotation = Quaternion.identity;
				rightHand.localRotation = Quaternion.identity;
				// Gathered just before DetachFromBike starts, which iterates this array.
				myJoints = bike.GetComponents(typeof(ConfigurableJoint));
				StartCoroutine(DetachFromBike());
				StartCoroutine(ResetRagdoll());
			}
			// Keeps the ragdoll between y = -1200 and 3000, and zeroes its velocity whenever it is
			// pushed back.
			if (transform.position.y > 3000)
			{
				Vector3 topPosition = transform.position;
				topPosition.y = 3000f;
				transform.position = topPosition;
				rigidbody.velocity = Vector3.zero;
			}
			if (transform.position.y < -1200)
			{
				Vector3 bottomPosition = transform.position;
				bottomPosition.y = -1200f;
				transform.position = bottomPosition;
				rigidbody.velocity = Vector3.zero;
			}
			return;
		}
		// The timer restarts whenever the distance returns to 15 or more, so the crash needs 0.7
		// seconds of continuous closeness.
		if (Vector3.Distance(head.transform.position, rightKnee.transform.position) < 15f)
		{
			if (!isInBadPosition)
			{
				isInBadPosition = true;
				offsetTime = Time.time;
			}
			if (Time.time - offsetTime > 0.7f)
			{
				isCrashed = true;
			}
		}
		else
		{
			isInBadPosition = false;
		}
	}

	public virtual IEnumerator DetachFromBike()
	{
		GameObject newBike = null;
		GameObject bikeBody;
		int index = 0;
		Component[] joints = myJoints;
		for (int count = joints.Length; index < count; index++)
		{
			ConfigurableJoint joint = joints[index] as ConfigurableJoint;
			if (joint != null)
			{
				// Zero break force and torque make joints to bodies whose names contain "DER" or
				// "IZQ" break on the next physics step.
				if (joint.connectedBody.name.IndexOf("DER") > -1 || joint.connectedBody.name.IndexOf("IZQ") > -1)
				{
					joint.breakForce = 0f;
					joint.breakTorque = 0f;
				}
			}
		}
		// Yields a frame so the joints can break before any impulse is applied.
		yield return null;
		if (isSuicide)
		{
			// Moving with positive x velocity at speed 20 gives 1250 + 200 = 1450; with x velocity
			// at or below zero it stays 1250.
			float ejectForce = 1250 + ((bike.rigidbody.velocity.x <= 0) ? 0f : (10f * bike.rigidbody.velocity.magnitude));
			torso.rigidbody.AddForce((bike.transform.up - bike.transform.right) * ejectForce, ForceMode.Impulse);
		}
		// When logged in, the live bike only gets a "Detach" message (in the Game level) and no
		// static copy is made, so the later block that depends on newBike is skipped.
		if (GUIQuabetix.loggedin)
		{
			if (isInGame)
			{
				bike.SendMessage("Detach");
			}
		}
		else
		{
			newBike = UnityEngine.Object.Instantiate(staticBike, bike.transform.position, bike.transform.rotation) as GameObject;
			if (playerNumber == 2)
			{
				// The "2" suffix keeps the name pattern that playerNumber is derived from, and the
				// lookup below searches for this copy's TRIAL child by its name.
				newBike.name = RuntimeServices.op_Addition(newBike.name, "2");
			}
			bikeBody = GameObject.Find(RuntimeServices.op_Addition(newBike.name, "/TRIAL"));
			if ((bool)bikeBody)
			{
				bikeBody.SendMessage("ChangeStyle", GUISettingss.bikeStyle[playerNumber - 1]);
			}
		}
		if (GUISettingss.gameMode == 2)
		{
			// In game mode 2 a ghost copy also spawns, on layer 9 for player 2 and on layer 18 for
			// player 1.
			GameObject newGhostBike = UnityEngine.Object.Instantiate(staticGhostBike, bike.transform.position, bike.transform.rotation) as GameObject;
			if (playerNumber == 2)
			{
				newGhostBike.name = RuntimeServices.op_Addition(newGhostBike.name, "2");
				SetLayerRecursively(newGhostBike, 9);
			}
			else
			{
				SetLayerRecursively(newGhostBike, 18);
			}
			bikeBody = GameObject.Find(RuntimeServices.op_Addition(newGhostBike.name, "/TRIAL"));
			if ((bool)bikeBody)
			{
				bikeBody.SendMessage("ChangeStyle", GUISettingss.bikeStyle[playerNumber - 1]);
			}
		}
		if (isInGame)
		{
			if (playerNumber == 1)
			{
				// The first argument is true when the selected bike index is 0.
				Recorder.Instance.RegisterBike(GUISettingss.bike[0] == 0, GUISettingss.bikeStyle[0], bike.transform.position, bike.transform.rotation, GUISettingss.gameMode == 2);
			}
			else
			{
				Recorder.Instance.RegisterBike2(GUISettingss.bike[1] == 0, GUISettingss.bikeStyle[1], bike.transform.position, bike.transform.rotation, GUISettingss.gameMode == 2);
			}
		}
		if ((bool)newBike)
		{
			MotoSound motoSound = (MotoSound)newBike.GetComponent(typeof(MotoSound));
			if (GUISettingss.gameMode == 2)
			{
				SetLayerRecursively(newBike, (playerNumber != 2) ? 15 : 20);
			}
			if (!isSuicide && !wasPilotTouched)
			{
				motoSound.PlayCrash();
			}
			// The fade plays only if the old bike's rear wheel was spinning with angular speed
			// above 5.
			if (bike.transform.Find("TRIAL/RearWheel").rigidbody.angularVelocity.magnitude > 5)
			{
				motoSound.PlayFade();
			}
			// Copying velocity and pose lets the replacement carry on the old bike's motion
			// seamlessly.
			newBike.rigidbody.velocity = bike.rigidbody.velocity;
			newBike.rigidbody.angularVelocity = bike.rigidbody.angularVelocity;
			newBike.rigidbody.position = bike.rigidbody.position;
			newBike.rigidbody.rotation = bike.rigidbody.rotation;
			Vector3 hiddenPosition = bike.transform.position;
			hiddenPosition.y = -10000f;
			bike.transform.position = hiddenPosition;
			staticCreated = true;
			if (!GUISettingss.isEndReached)
			{
				if (isInGame)
				{
					bike.SendMessage("StopAudio");
				}
				// Unless the end was reached, the hidden original is destroyed after 45 seconds;
				// the bike != null check in Update then fails.
				yield return new WaitForSeconds(45f);
				UnityEngine.Object.Destroy(bike);
			}
		}
		yield break;
	}
	
	/// <summary>
	/// Depth-first, it sets the layer on obj and on every descendant, coercing any enumerated item
	/// that is not already a Transform.
	/// </summary>
	public virtual void SetLayerRecursively(GameObject obj, int newLayer)
	{
		obj.layer = newLayer;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(obj.transform);
		while (enumerator.MoveNext())
		{
			System.Object current = enumerator.Current;
			Transform child = (Transform)((!(current is Transform)) ? RuntimeServices.Coerce(current, typeof(Transform)) : current);
			SetLayerRecursively(child.gameObject, newLayer);
		}
	}

	/// <summary>
	/// Rewrites the twist and swing limits of the ten body joints, yielding once after each, so the
	/// loosening spreads over ten frames. SoftJointLimit is a struct, so each limit is copied,
	/// edited and assigned back; editing the copy alone would change nothing. Only the head also
	/// has gravity turned on, and the arms and elbows get new axes. The knees end with a twist
	/// range of -100 to 0 and no swing.
	/// </summary>
	public virtual IEnumerator ResetRagdoll()
	{
		CharacterJoint joint;
		SoftJointLimit limit;

		joint = head;
		joint.rigidbody.useGravity = true;
		limit = joint.lowTwistLimit;
		limit.limit = -40;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 25;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 25;
		joint.swing1Limit = limit;
		limit = joint.swing2Limit;
		limit.limit = 0;
		limit.spring = 10;
		limit.damper = 100;
		joint.swing2Limit = limit;
		yield return null;

		joint = torso;
		limit = joint.lowTwistLimit;
		limit.limit = -20;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 20;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 10;
		joint.swing1Limit = limit;
		yield return null;

		joint = leftArm;
		joint.axis = new Vector3(0f, 1f, 0f);
		joint.swingAxis = new Vector3(0f, 0f, 1f);
		limit = joint.lowTwistLimit;
		limit.limit = -70;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 10;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 20;
		joint.swing1Limit = limit;
		limit = joint.swing2Limit;
		limit.limit = 0;
		limit.spring = 20000;
		limit.damper = 1000;
		joint.swing2Limit = limit;
		yield return null;

		joint = rightArm;
		joint.axis = new Vector3(0f, 1f, 0f);
		joint.swingAxis = new Vector3(0f, 0f, 1f);
		limit = joint.lowTwistLimit;
		limit.limit = -70;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 10;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 20;
		joint.swing1Limit = limit;
		limit = joint.swing2Limit;
		limit.limit = 0;
		joint.swing2Limit = limit;
		yield return null;

		joint = leftElbow;
		joint.axis = new Vector3(0f, 1f, 0f);
		joint.swingAxis = new Vector3(0f, 0f, 1f);
		limit = joint.lowTwistLimit;
		limit.limit = -90;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 40;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 0;
		joint.swing1Limit = limit;
		limit = joint.swing2Limit;
		limit.limit = 30;
		joint.swing2Limit = limit;
		yield return null;

		joint = rightElbow;
		joint.axis = new Vector3(0f, 1f, 0f);
		joint.swingAxis = new Vector3(0f, 0f, 1f);
		limit = joint.lowTwistLimit;
		limit.limit = -90;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 40;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 0;
		joint.swing1Limit = limit;
		limit = joint.swing2Limit;
		limit.limit = 30;
		joint.swing2Limit = limit;
		yield return null;

		joint = leftHip;
		limit = joint.lowTwistLimit;
		limit.limit = -20;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 40;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 30;
		joint.swing1Limit = limit;
		yield return null;

		joint = rightHip;
		limit = joint.lowTwistLimit;
		limit.limit = -20;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 40;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 30;
		joint.swing1Limit = limit;
		yield return null;

		joint = leftKnee;
		limit = joint.lowTwistLimit;
		limit.limit = -100;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 0;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 0;
		joint.swing1Limit = limit;
		yield return null;

		joint = rightKnee;
		limit = joint.lowTwistLimit;
		limit.limit = -100;
		joint.lowTwistLimit = limit;
		limit = joint.highTwistLimit;
		limit.limit = 0;
		joint.highTwistLimit = limit;
		limit = joint.swing1Limit;
		limit.limit = 0;
		joint.swing1Limit = limit;
		yield return null;
	}

	public virtual void Main()
	{
	}
}
