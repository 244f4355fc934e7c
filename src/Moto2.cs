using UnityEngine;

/// <summary>
/// The bike controller on the bike's root ("Moto(Clone)"; player two's is "Moto2": a root name with a
/// "2" is player two). It reads its player's lean, throttle and brake, publishes the lean in
/// balance1/balance2 for the rider's Hip/Knee/ShoulderControl, drives the rear wheel
/// (TRIAL/RearWheel) and brakes while the engine is on, and plays the engine sound (the AudioSource on
/// the rear wheel) and its exhaust (TRIAL/Exhaust). The bike rolls along its x axis (the track runs along world x) and its wheels turn
/// about its z axis; the stand-in physics has no friction, so the bike is also pushed along its x axis
/// while the rear wheel is on the ground.
///
/// Controls. Keys, as the input settings name them (player two uses the " 2" axes): "Body Lean" leans
/// back (-1) and forward (+1), "Body Lean Vert" up is throttle and down brake, "Brake" brakes.
/// Pad (InputManager, pad 1 or 2), the left stick LX leans in both layouts; the default layout gives
/// throttle to A and brake to B; the classic layout (GUISettingss.classicControl) works as the keys
/// do, stick LY up (positive, as the settings bind that axis to "Body Lean Vert") throttle, down brake.
/// </summary>
[System.Serializable]
public class Moto2 : MonoBehaviour
{
	[System.NonSerialized]
	public static bool isFrontOnAir;
	[System.NonSerialized]
	public static bool isFrontOnAir2;
	[System.NonSerialized]
	public static bool isRearOnAir;
	[System.NonSerialized]
	public static bool isRearOnAir2;
	[System.NonSerialized]
	public static bool frontPopped;
	[System.NonSerialized]
	public static bool frontPopped2;
	[System.NonSerialized]
	public static bool rearPopped;
	[System.NonSerialized]
	public static bool rearPopped2;
	// FlatTireControl shows a flat tyre with these rotations before any ground contact has set them.
	[System.NonSerialized]
	public static Quaternion frontRot = Quaternion.identity;
	[System.NonSerialized]
	public static Quaternion frontRot2 = Quaternion.identity;
	[System.NonSerialized]
	public static Quaternion rearRot = Quaternion.identity;
	[System.NonSerialized]
	public static Quaternion rearRot2 = Quaternion.identity;
	[System.NonSerialized]
	public static float balance1;
	[System.NonSerialized]
	public static float balance2;
	[System.NonSerialized]
	public static bool engineOn = true;
	[System.NonSerialized]
	public static bool engineOn2 = true;

	public int playerNumber = 1;
	public float wheelAcceleration = 60f;
	public float maxWheelSpin = 25f;
	public float pushAcceleration = 150f;
	public float maxSpeed = 250f;
	public float brakeDeceleration = 400f;
	public float minPitch = 0.6f;
	public float maxPitch = 2f;

	private Rigidbody myRigidbody;
	private Rigidbody rearWheel;
	private Rigidbody frontWheel;
	private AudioSource myAudio;
	private ParticleEmitter exhaust;
	private RiderAnimControl rider;
	private float throttle;
	private float brake;

	public virtual void Start()
	{
		playerNumber = name.Contains("2") ? 2 : 1;
		myRigidbody = rigidbody;
		myRigidbody.centerOfMass = transform.Find("COM").localPosition;
		rearWheel = transform.Find("TRIAL/RearWheel").rigidbody;
		frontWheel = transform.Find("TRIAL/Manubrio/FrontWheel").rigidbody;
		myAudio = rearWheel.audio;
		exhaust = transform.Find("TRIAL/Exhaust").particleEmitter;
		rider = GetComponentInChildren(typeof(RiderAnimControl)) as RiderAnimControl;
		if (Application.loadedLevelName.Equals("Game"))
			(rearWheel.gameObject.AddComponent(typeof(RecorderRollerSound)) as RecorderRollerSound).InitScript(GUISettingss.volumeFX);
	}

	/// <summary>The player rides: the play is on and this bike's rider has not crashed.</summary>
	private bool Riding()
	{
		bool crashed = (playerNumber == 1) ? GUISettingss.isPilotCrashed : GUISettingss.isPilot2Crashed;
		return GUISettingss.canPlay && !GUISettingss.isEndReached && !GUISettingss.isOnReplay && !GUINavegation.paused && !crashed && !rider.isCrashed;
	}

	private bool Driving()
	{
		return Riding() && ((playerNumber == 1) ? engineOn : engineOn2);
	}

	private static float Stronger(float a, float b)
	{
		return (Mathf.Abs(b) > Mathf.Abs(a)) ? b : a;
	}

	public virtual void Update()
	{
		// On replay RecorderRollerSound plays the engine back; while paused the last lean is kept.
		if (GUISettingss.isOnReplay || GUINavegation.paused)
			return;
		string axes = (playerNumber == 1) ? string.Empty : " 2";
		float lean = Stronger(Input.GetAxis("Body Lean" + axes), InputManager.GetAxis("LX", playerNumber));
		float vert = Input.GetAxis("Body Lean Vert" + axes);
		bool padThrottle = false;
		bool padBrake = false;
		if (GUISettingss.classicControl)
			vert = Stronger(vert, InputManager.GetAxis("LY", playerNumber));
		else
		{
			padThrottle = InputManager.GetButton("A", playerNumber);
			padBrake = InputManager.GetButton("B", playerNumber);
		}
		throttle = padThrottle ? 1f : Mathf.Max(vert, 0f);
		brake = (padBrake || Input.GetButton("Brake" + axes)) ? 1f : Mathf.Max(-vert, 0f);
		if (!Riding())
			lean = 0f;
		if (!Driving())
			throttle = brake = 0f;
		if (playerNumber == 1)
			balance1 = lean;
		else
			balance2 = lean;

		// The exhaust smokes while the throttle is open, blown back as the bike goes.
		exhaust.emit = throttle > 0f;
		exhaust.localVelocity = new Vector3(-0.1f * Vector3.Dot(myRigidbody.velocity, transform.right), 15f, 0f);
		if (Driving())
		{
			if (!myAudio.isPlaying)
				myAudio.Play();
			myAudio.volume = GUISettingss.volumeFX;
			float spin = Mathf.Abs(Vector3.Dot(rearWheel.angularVelocity, transform.forward));
			myAudio.pitch = Mathf.Lerp(minPitch, maxPitch, spin / maxWheelSpin) + 0.2f * throttle;
		}
		else if (myAudio.isPlaying)
			myAudio.Stop();
	}

	public virtual void FixedUpdate()
	{
		if (!Driving())
			return;
		// Rolling ahead (+x) turns the wheels about -z.
		Vector3 ahead = transform.right;
		float speed = Vector3.Dot(myRigidbody.velocity, ahead);
		bool rearOnGround = (playerNumber == 1) ? !isRearOnAir : !isRearOnAir2;
		bool onGround = rearOnGround || ((playerNumber == 1) ? !isFrontOnAir : !isFrontOnAir2);
		if (throttle > 0f)
		{
			if (-Vector3.Dot(rearWheel.angularVelocity, transform.forward) < maxWheelSpin)
				rearWheel.AddTorque(-transform.forward * throttle * wheelAcceleration, ForceMode.Acceleration);
			if (rearOnGround && speed < maxSpeed)
				myRigidbody.AddForce(ahead * throttle * pushAcceleration, ForceMode.Acceleration);
		}
		if (brake > 0f)
		{
			rearWheel.angularVelocity *= 1f - brake * 0.2f;
			frontWheel.angularVelocity *= 1f - brake * 0.2f;
			float slow = brakeDeceleration * brake * Time.deltaTime;
			if (onGround)
				myRigidbody.velocity -= ahead * Mathf.Clamp(speed, -slow, slow);
		}
	}

	/// <summary>The online crash: the bike stays where it fell (no static copy is made), with its engine silent.</summary>
	public virtual void Detach()
	{
		StopAudio();
	}

	public virtual void StopAudio()
	{
		myAudio.Stop();
	}
}
