using UnityEngine;

/// <summary>The bike prefabs of the Game scene (the Editor's test ride uses them too).</summary>
public class BikePrefabs
{
	/// <summary>"Moto": the rideable bike with its rider "Rider" (player two's is renamed "Moto2" with "Rider2").</summary>
	public GameObject moto;
	/// <summary>The crashed bikes: Moto_Static (male, female) and their ghosts Moto_StaticGH, in Recorder.bikes order.
	/// The rider of "moto" crashes into the male ones.</summary>
	public GameObject[] staticBikes = new GameObject[0];
}

/// <summary>
/// The bike as its scripts find it, in world units: about 100 long, wheels of radius 20, the rider's
/// head about 100 up. It rolls along its x axis (the track runs along world x), its wheels turn about
/// its z axis, and its origin is where it stands on the ground. Layers: the bike 9 and the rider 13
/// (RiderAnimControl keeps 0 and 9 off 13 while riding; crashed parts go to 11), ghosts 18.
///
/// Moto: Rigidbody, body collider, Moto2, the ConfigurableJoints holding the
///   rider's hands and feet (MANO/PIE IZQ/DER, broken on a crash)
///   Colliders (the bash plate the camera follows), COM (the centre of mass)
///   TRIAL (the bike styles): RearWheel/Pinchazo Trasero, ForkRear, Manubrio/FrontWheel/Pinchazo Delantero,
///     Manubrio/ForkFront (Moto2 three levels up)
///   Rider (RiderAnimControl, hand clips, HandControl, the rider styles): CADERA (HipControl)/TORSO/HOMBROS
///     (ShoulderControl)/CABEZA (PilotHead, RiderSound) and BRAZO/CODO/MANO; CADERA/PIERNA/RODILLA
///     (KneeControl)/TOBILLO/PIE; IZQ and DER
/// Moto_Static: the crashed bike (MotoSound), TRIAL/S_RearWheel, TRIAL/S_Manubrio/S_FrontWheel and their
/// flat tyres, each recorded for the replay; Moto_StaticGH: its ghost, whose parts follow those of
/// "Moto_Static(Clone)" (GhostDuplicator: the wheels are named with one more character).
/// </summary>
public static partial class Scenes
{
	const float WheelRadius = 20f;

	public static BikePrefabs Bikes()
	{
		GameObject[] statics = { StaticBike("Male", false), StaticBike("Female", false), StaticBike("Male", true), StaticBike("Female", true) };
		GameObject moto = new GameObject("Moto");
		moto.layer = 9;
		Body(moto, 100f, 0.05f);
		Box(moto, new Vector3(0, 40, 0), new Vector3(70, 30, 16));
		moto.AddComponent<Moto2>();
		Box(Part(moto.transform, "Colliders", 0, 28), Vector3.zero, new Vector3(40, 10, 14));
		Art.Child(moto.transform, "COM", new Vector3(0, 30, 0));

		GameObject trial = Part(moto.transform, "TRIAL", 0, 0);
		Styles(trial, "Bike", 5);
		GameObject rear = Tyre(Wheel(trial.transform, "RearWheel", -32, WheelRadius), false);
		rear.AddComponent<BackWheel>();
		// the engine sounds at the rear wheel, where RecordedParticle looks for it
		AudioSource engine = rear.AddComponent<AudioSource>();
		engine.playOnAwake = false;
		engine.loop = true;
		engine.clip = Art.Clip("Engine", 2f);
		GameObject exhaust = Part(trial.transform, "Exhaust", -40, 30);
		ParticleEmitter smoke = exhaust.AddComponent<ParticleEmitter>();
		smoke.emit = false;
		smoke.minEnergy = smoke.maxEnergy = 1f;
		smoke.minEmission = smoke.maxEmission = 20f;
		exhaust.AddComponent<RecordedParticle>().bikeParticleEmitter = smoke;
		Recorded(rear);
		Flat(rear, "Pinchazo Trasero");
		ForkRear swingArm = Part(trial.transform, "ForkRear", -4, 18).AddComponent<ForkRear>();
		swingArm.backWheel = rear.transform;
		swingArm.compSound = Art.Clip("Compress");
		swingArm.decompSound = Art.Clip("Decompress");
		// The handlebar keeps the model's units (scale 20): ForkFront reads the front fork's travel in
		// them (compressed above -0.55).
		GameObject bar = Part(trial.transform, "Manubrio", 24, 32);
		bar.transform.localScale = Vector3.one * WheelRadius;
		Recorded(bar);
		GameObject front = Tyre(Wheel(bar.transform, "FrontWheel", 0.4f, -0.6f), true);
		front.transform.localScale = Vector3.one;
		front.AddComponent<FrontWheel>();
		Recorded(front);
		Flat(front, "Pinchazo Delantero");
		GameObject frontFork = Part(bar.transform, "ForkFront", 0.4f, -0.6f);
		Recorded(frontFork);
		ForkFront fork = frontFork.AddComponent<ForkFront>();
		fork.frontWheel = front.transform;
		fork.visualwheel = Part(front.transform, "Llanta Delantera", 0, 0).transform;
		fork.xratio = 0.3f;
		fork.compSound = swingArm.compSound;
		fork.decompSound = swingArm.decompSound;

		Rider(moto, statics);
		GhostRider(moto.transform.Find("Rider"), moto.transform, "RiderGH").SetActive(false);
		return new BikePrefabs { moto = UnityPlayer.MakePrefab(moto), staticBikes = statics };
	}

	static void Rider(GameObject moto, GameObject[] statics)
	{
		GameObject rider = Art.Child(moto.transform, "Rider", Vector3.zero);
		rider.layer = 13;
		Body(rider, 1f, 10f);
		Styles(rider, "Rider", 4);
		rider.AddComponent<HandControl>();
		Animation hands = rider.AddComponent<Animation>();
		hands.clips.Add(new AnimationClip("HandMale", 1f));
		hands.clips.Add(new AnimationClip("HandFem", 1f));
		RiderAnimControl control = rider.AddComponent<RiderAnimControl>();
		control.animationSpeed = 1f;
		control.staticBike = statics[0];
		control.staticGhostBike = statics[2];

		GameObject hip = Limb(rider.transform, "CADERA", -6, 58, 0);
		hip.AddComponent<HipControl>().hipTorque = 30f;
		GameObject torso = Limb(hip.transform, "TORSO", 0, 8, 0);
		control.torso = Joint(torso);
		Hurts(torso, rider);
		GameObject shoulders = Limb(torso.transform, "HOMBROS", 0, 24, 0);
		shoulders.AddComponent<ShoulderControl>().shoulderTorque = 20f;
		GameObject head = Limb(shoulders.transform, "CABEZA", 2, 12, 0);
		control.head = Joint(head);
		head.AddComponent<PilotHead>();
		head.AddComponent<AudioSource>().playOnAwake = false;
		RiderSound voice = head.AddComponent<RiderSound>();
		voice.painSounds = new[] { Art.Clip("Pain1"), Art.Clip("Pain2") };
		voice.boneSoundClip = Art.Clip("Bone");
		voice.coughSound = Art.Clip("Cough", 2f);
		Hurts(head, rider);

		foreach (string side in new[] { "IZQ", "DER" })
		{
			float z = side == "IZQ" ? 10f : -10f;
			GameObject arm = Limb(shoulders.transform, "BRAZO " + side, 4, -2, z);
			GameObject elbow = Limb(arm.transform, "CODO " + side, 12, -12, 0);
			GameObject hand = Limb(elbow.transform, "MANO " + side, 14, 2, 0);
			GameObject thigh = Limb(hip.transform, "PIERNA " + side, 2, -2, z * 0.8f);
			GameObject knee = Limb(thigh.transform, "RODILLA " + side, 18, -2, 0);
			knee.AddComponent<KneeControl>().kneeTorque = 15f;
			GameObject foot = Limb(Part(knee.transform, "TOBILLO " + side, -6, -26).transform, "PIE " + side, 4, -4, 0);
			Hurts(arm, rider);
			Hurts(elbow, rider);
			Hurts(thigh, rider);
			if (side == "IZQ")
			{
				control.leftArm = Joint(arm); control.leftElbow = Joint(elbow); control.leftHip = Joint(thigh); control.leftKnee = Joint(knee);
				control.leftHand = hand.transform;
			}
			else
			{
				control.rightArm = Joint(arm); control.rightElbow = Joint(elbow); control.rightHip = Joint(thigh); control.rightKnee = Joint(knee);
				control.rightHand = hand.transform;
			}
			moto.AddComponent<ConfigurableJoint>().connectedBody = hand.rigidbody;
			moto.AddComponent<ConfigurableJoint>().connectedBody = foot.rigidbody;
		}
	}

	/// <summary>
	/// The rider's ghost "RiderGH" (shown in competitive mode): drawn parts only, each copying the pose
	/// of the rider's part of the same name through Replicator.
	/// </summary>
	static GameObject GhostRider(Transform real, Transform parent, string name)
	{
		GameObject ghost = Part(parent, name, 0, 0);
		ghost.transform.localPosition = real.localPosition;
		ghost.layer = 18;
		ghost.AddComponent<Replicator>();
		foreach (Transform part in real)
			if (part.GetComponent<Collider>() != null)
				GhostRider(part, ghost.transform, part.name);
		return ghost;
	}

	/// <summary>The crashed bike (or its ghost), "Moto_Static"/"Moto_StaticGH"; the variant only names its materials.</summary>
	static GameObject StaticBike(string variant, bool ghost)
	{
		GameObject bike = new GameObject(ghost ? "Moto_StaticGH" : "Moto_Static");
		bike.layer = ghost ? 18 : 9;
		GameObject trial = Part(bike.transform, "TRIAL", 0, 0);
		Styles(trial, variant + (ghost ? " Ghost" : string.Empty), 5);
		string mark = ghost ? "2" : string.Empty;
		GameObject rear = Wheel(trial.transform, "S_RearWheel" + mark, -32, WheelRadius);
		GameObject bar = Part(trial.transform, "S_Manubrio", 24, 70);
		GameObject front = Wheel(bar.transform, "S_FrontWheel" + mark, 8, -50);
		if (ghost)
		{
			foreach (GameObject part in new[] { trial, rear, bar, front })
				part.AddComponent<GhostDuplicator>().isReal = !part.name.EndsWith("2");
			return UnityPlayer.MakePrefab(bike);
		}
		Tyre(rear, false);
		Tyre(front, true);
		Body(bike, 100f, 0.05f);
		Box(bike, new Vector3(0, 40, 0), new Vector3(70, 30, 16));
		bike.AddComponent<ObjectRecorder>().canRespawn = true;
		foreach (GameObject part in new[] { rear, bar, front }) Recorded(part);
		Flat(rear, "S_Pinchazo Trasero");
		Flat(front, "S_Pinchazo Delantero");
		bike.AddComponent<AudioSource>().playOnAwake = false;
		MotoSound sound = bike.AddComponent<MotoSound>();
		sound.crashSound = Art.Clip("Crash", 2f);
		sound.fadeSound = Art.Clip("EngineFade", 3f);
		return UnityPlayer.MakePrefab(bike);
	}

	/// <summary>A visible part (placeholder renderer) on its parent's layer.</summary>
	static GameObject Part(Transform parent, string name, float x, float y)
	{
		GameObject go = Art.Child(parent, name, new Vector3(x, y, 0));
		go.layer = parent.gameObject.layer;
		go.AddComponent<MeshRenderer>().sharedMaterial = Art.Material(name);
		return go;
	}

	static Rigidbody Body(GameObject go, float mass, float angularDrag)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = mass;
		body.drag = 0.5f; // what slows a coasting bike or a thrown rider without gravity or ground contacts
		body.angularDrag = angularDrag;
		return body;
	}

	static void Box(GameObject go, Vector3 center, Vector3 size)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}

	/// <summary>A wheel at its axle, scaled so that its tyre's radius is 1 (SpikesControl shrinks that radius on a flat).</summary>
	static GameObject Wheel(Transform parent, string name, float x, float y)
	{
		GameObject wheel = Part(parent, name, x, y);
		wheel.transform.localScale = Vector3.one * WheelRadius;
		return wheel;
	}

	/// <summary>The wheel's body and tyre: a sphere in front, a capsule behind (as SpikesControl casts them).</summary>
	static GameObject Tyre(GameObject wheel, bool front)
	{
		Body(wheel, 10f, 0.05f).maxAngularVelocity = 30f;
		if (front) wheel.AddComponent<SphereCollider>().radius = 1f;
		else
		{
			CapsuleCollider tyre = wheel.AddComponent<CapsuleCollider>();
			tyre.radius = 1f;
			tyre.height = 0.5f;
			tyre.direction = 2;
		}
		return wheel;
	}

	/// <summary>A part the replay records and, when played back, lifts off its parent.</summary>
	static void Recorded(GameObject part)
	{
		ObjectRecorder recorder = part.AddComponent<ObjectRecorder>();
		recorder.detachFromParent = true;
		recorder.canRespawn = true;
	}

	/// <summary>The flat tyre on a wheel, hidden until FlatTireControl shows it.</summary>
	static void Flat(GameObject wheel, string name)
	{
		GameObject flat = Part(wheel.transform, name, 0, 0);
		flat.renderer.enabled = false;
		flat.AddComponent<FlatTireControl>();
	}

	static void Styles(GameObject go, string name, int count)
	{
		StyleControlPilot styles = go.AddComponent<StyleControlPilot>();
		styles.styles1 = new Material[count];
		styles.styles2 = new Material[count];
		for (int i = 0; i < count; i++)
		{
			styles.styles1[i] = Art.Material(name + " Style " + (i + 1));
			styles.styles2[i] = Art.Material(name + " Style " + (i + 1) + " Trim");
		}
	}

	/// <summary>A part of the rider's ragdoll: a body on the rider's layer with a collider.</summary>
	static GameObject Limb(Transform parent, string name, float x, float y, float z)
	{
		GameObject limb = Part(parent, name, x, y);
		limb.transform.localPosition = new Vector3(x, y, z);
		Body(limb, 5f, 10f);
		limb.AddComponent<SphereCollider>().radius = 6f;
		return limb;
	}

	/// <summary>The joint holding a limb to its parent.</summary>
	static CharacterJoint Joint(GameObject limb)
	{
		CharacterJoint joint = limb.AddComponent<CharacterJoint>();
		joint.connectedBody = limb.transform.parent.rigidbody;
		return joint;
	}

	/// <summary>The crash detection of a body part.</summary>
	static void Hurts(GameObject limb, GameObject rider)
	{
		PilotCollision hurt = limb.AddComponent<PilotCollision>();
		hurt.root = rider;
		hurt.maxMommentum = 250f;
	}
}
