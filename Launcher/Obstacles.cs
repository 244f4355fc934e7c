using UnityEngine;

// The obstacle prefabs. Geometry is about one unit in size and each root is at localScale 50 (the
// TrackObstacle default that the game applies as localScale), so an obstacle is tens of world units;
// the track runs along x at z = 0 and a root's origin sits on the ground. Scripts that look at
// transform.parent.parent (the root's scale) sit two levels down, ThreadmillControl three.
public static partial class Scenes
{
	/// <summary>The obstacle prefabs that tracks name (TerrainControl.obstaclesTerrain), each with a TrackElementControl on its root.</summary>
	public static GameObject[] ObstaclePrefabs()
	{
		return new[] { Checkpoint(), Prop("Box", "Crate", null, 10), Prop("Tire", "Tyre", Art.Clip("TireHit"), 5), Prop("Rock", "Stone", Art.Clip("RockHit"), 30),
			Prop("Car", "Body", Art.Clip("CarHit"), 100), Prop("Bus", "Body", Art.Clip("BusHit"), 300), Flipper(), Lift(), Elevator(), Guillotine(),
			Spikes(), TeslaCoil(), Threadmill(), Bridge(), Dynamite(), Barrel(), Gas(), Firework(), Strobe(), Geyser(), Mine() };
	}

	static GameObject Root(string name)
	{
		GameObject root = new GameObject(name);
		root.AddComponent<TrackElementControl>();
		return root;
	}

	static GameObject Prefab(GameObject root)
	{
		root.transform.localScale = Vector3.one * 50;
		return UnityPlayer.MakePrefab(root);
	}

	static Mesh BoxMesh(Vector3 size, Vector3 center)
	{
		Vector3[] v = new Vector3[8];
		for (int i = 0; i < 8; i++)
			v[i] = center + Vector3.Scale(size * 0.5f, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
		Mesh mesh = new Mesh { name = "Box" };
		mesh.vertices = v;
		mesh.triangles = new[] { 0, 2, 3, 0, 3, 1, 4, 5, 7, 4, 7, 6, 0, 1, 5, 0, 5, 4, 2, 6, 7, 2, 7, 3, 0, 4, 6, 0, 6, 2, 1, 3, 7, 1, 7, 5 };
		mesh.RecalculateNormals();
		return mesh;
	}

	/// <summary>A drawn box (no collider) on the obstacle layer.</summary>
	static GameObject Visual(Transform parent, string name, Vector3 pos, Vector3 size, Vector3 center)
	{
		GameObject go = Art.Child(parent, name, pos);
		go.layer = 11;
		go.AddComponent<MeshFilter>().sharedMesh = BoxMesh(size, center);
		go.AddComponent<MeshRenderer>().sharedMaterial = Art.Material(name);
		return go;
	}

	/// <summary>A drawn box with its box collider, and a rigidbody when it has a mass.</summary>
	static GameObject Solid(Transform parent, string name, Vector3 pos, Vector3 size, Vector3 center, float mass = 0)
	{
		GameObject go = Visual(parent, name, pos, size, center);
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		if (mass > 0) Body(go, mass, true);
		return go;
	}

	/// <summary>A rigidbody; a part no script of its own registers is recorded for replays.</summary>
	static Rigidbody Body(GameObject go, float mass, bool record)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.mass = mass;
		if (record) go.AddComponent<ObjectRecorder>();
		return body;
	}

	static AudioSource Audio(GameObject go, AudioClip clip, bool loop = false)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.playOnAwake = false;
		return source;
	}

	/// <summary>Moves only along its own y, like a platform on a slider joint.</summary>
	static ConfigurableJoint Slider(GameObject go, Rigidbody connected, Vector3 anchor, float limit)
	{
		ConfigurableJoint joint = go.AddComponent<ConfigurableJoint>();
		joint.connectedBody = connected;
		joint.anchor = anchor;
		joint.xMotion = joint.zMotion = joint.angularXMotion = joint.angularYMotion = joint.angularZMotion = ConfigurableJointMotion.Locked;
		joint.yMotion = ConfigurableJointMotion.Limited;
		joint.linearLimit = new SoftJointLimit { limit = limit };
		return joint;
	}

	static HingeJoint Hinge(GameObject go, Rigidbody connected, Vector3 anchor)
	{
		HingeJoint joint = go.AddComponent<HingeJoint>();
		joint.connectedBody = connected;
		joint.anchor = anchor;
		joint.axis = Vector3.forward;
		return joint;
	}

	static ParticleEmitter Emitter(GameObject go, Vector3 velocity, float energy)
	{
		ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
		emitter.emit = false;
		emitter.localVelocity = velocity;
		emitter.rndVelocity = velocity * 0.2f;
		emitter.minEnergy = emitter.maxEnergy = energy;
		emitter.minSize = 5;
		emitter.maxSize = 10;
		return emitter;
	}

	static T Detonation<T>(GameObject go) where T : Component
	{
		go.AddComponent<Detonator>();
		DetonatorForce force = go.AddComponent<DetonatorForce>();
		force.power = 1500;
		force.radius = 200;
		Audio(go, null);
		return go.AddComponent<T>();
	}

	/// <summary>The checkpoint gate: a trigger on the root (its name is what GUISettingss.checkpoints keeps), a pole beside the track with the flag that lights.</summary>
	static GameObject Checkpoint()
	{
		GameObject root = Root("Checkpoint");
		BoxCollider gate = root.AddComponent<BoxCollider>();
		gate.isTrigger = true;
		gate.center = new Vector3(0, 1.5f, 0);
		gate.size = new Vector3(0.5f, 3, 2);
		Audio(root, null);
		GameObject pole = Solid(root.transform, "Pole", new Vector3(0, 0, 1.2f), new Vector3(0.1f, 3, 0.1f), new Vector3(0, 1.5f, 0), 20);
		Audio(pole, null);
		pole.AddComponent<SoundController>().obstacleSound = Art.Clip("CheckpointHit");
		GameObject flag = Visual(pole.transform, "Flag", new Vector3(0, 2.6f, -0.4f), new Vector3(0.05f, 0.6f, 0.8f), Vector3.zero);
		Checkpoint checkpoint = root.AddComponent<Checkpoint>();
		checkpoint.offTexture = Art.Texture("CheckpointOff");
		checkpoint.onTexture = Art.Texture("CheckpointOn");
		checkpoint.obstacleRenderer = flag.renderer;
		checkpoint.checkSound = Art.Clip("CheckpointSound");
		return Prefab(root);
	}

	/// <summary>A loose prop: one body that knocks and sounds (SoundController keeps its own clip under "Tire", "Rock", "Car", "Bus"; a box takes the terrain's).</summary>
	static GameObject Prop(string name, string part, AudioClip hit, float mass)
	{
		GameObject root = Root(name);
		Vector3 size = name == "Bus" ? new Vector3(4, 1.5f, 1.2f) : name == "Car" ? new Vector3(2, 0.8f, 1) : name == "Rock" ? new Vector3(1.2f, 0.8f, 1) : Vector3.one;
		GameObject go;
		if (name == "Tire")
		{
			go = Visual(root.transform, part, new Vector3(0, 0.5f, 0), size, Vector3.zero);
			CapsuleCollider tread = go.AddComponent<CapsuleCollider>();
			tread.direction = 2;
			tread.height = 0.4f;
			Body(go, mass, true).maxAngularVelocity = 20;
		}
		else if (name == "Rock")
		{
			go = Visual(root.transform, part, new Vector3(0, size.y / 2, 0), size, Vector3.zero);
			MeshCollider shape = go.AddComponent<MeshCollider>();
			shape.sharedMesh = go.GetComponent<MeshFilter>().sharedMesh;
			shape.convex = true;
			Body(go, mass, true);
		}
		else
			go = Solid(root.transform, part, new Vector3(0, size.y / 2, 0), size, Vector3.zero, mass);
		Audio(go, null);
		go.AddComponent<SoundController>().obstacleSound = hit;
		return Prefab(root);
	}

	/// <summary>A paddle hinged at its right end that kicks up what lands on it.</summary>
	static GameObject Flipper()
	{
		GameObject root = Root("Flipper");
		GameObject bed = Solid(root.transform, "Base", Vector3.zero, new Vector3(1.2f, 0.4f, 1), new Vector3(0, 0.2f, 0), 50);
		GameObject paddle = Solid(bed.transform, "Paddle", new Vector3(0, 0.5f, 0), new Vector3(1.2f, 0.1f, 0.9f), Vector3.zero);
		Body(paddle, 20, false);
		Hinge(paddle, bed.rigidbody, new Vector3(0.6f, 0, 0));
		Audio(paddle, Art.Clip("FlipperKick"));
		Flipper flipper = paddle.AddComponent<Flipper>();
		flipper.pushTorque = 3000;
		flipper.delayTime = 0.3f;
		flipper.waitTime = 1;
		return Prefab(root);
	}

	/// <summary>A platform that springs up under a load, on a slider limited to 10 units.</summary>
	static GameObject Lift()
	{
		GameObject root = Root("Lift");
		GameObject bed = Solid(root.transform, "Base", Vector3.zero, new Vector3(1.5f, 0.2f, 1.2f), new Vector3(0, 0.1f, 0), 80);
		GameObject platform = Solid(bed.transform, "Platform", new Vector3(0, 0.3f, 0), new Vector3(1.4f, 0.1f, 1.1f), Vector3.zero);
		Body(platform, 50, false).drag = 5;
		Slider(platform, bed.rigidbody, new Vector3(0, 1.025001f, 0), 10);
		Audio(platform, null);
		Lift lift = platform.AddComponent<Lift>();
		lift.pushForce = 30000;
		lift.delayTime = 0.5f;
		lift.waitTime = 3;
		lift.upListSound = Art.Clip("LiftUp");
		lift.downLiftSound = Art.Clip("LiftDown");
		return Prefab(root);
	}

	/// <summary>A cabin going up and down its shaft between local y 0 and 6: it starts mid-way, its slider limit (150) reaching both ends.</summary>
	static GameObject Elevator()
	{
		GameObject root = Root("Elevator");
		GameObject shaft = Solid(root.transform, "Shaft", Vector3.zero, new Vector3(0.2f, 7, 0.2f), new Vector3(0, 3.5f, 1), 200);
		GameObject cabin = Solid(shaft.transform, "Cabin", new Vector3(0, 3, 0), new Vector3(1.5f, 0.1f, 1.2f), Vector3.zero);
		Body(cabin, 100, true).drag = 10;
		Slider(cabin, shaft.rigidbody, Vector3.zero, 150);
		Audio(cabin, Art.Clip("ElevatorMotor", 2), true);
		Elevator elevator = cabin.AddComponent<Elevator>();
		elevator.force = 12;
		elevator.waitTime = 2;
		return Prefab(root);
	}

	/// <summary>A blade falling from the top of its frame (local y 0) to the ground (-3.1) and rising again; it starts mid-way, its slider limit (80) reaching both ends.</summary>
	static GameObject Guillotine()
	{
		GameObject root = Root("Guillotine");
		GameObject frame = Solid(root.transform, "Frame", new Vector3(0, 3.7f, 0), new Vector3(0.3f, 0.2f, 1.8f), new Vector3(0, 0.4f, 0), 200);
		Solid(frame.transform, "PostL", new Vector3(0, 0, -0.85f), new Vector3(0.3f, 3.8f, 0.1f), new Vector3(0, -1.8f, 0));
		Solid(frame.transform, "PostR", new Vector3(0, 0, 0.85f), new Vector3(0.3f, 3.8f, 0.1f), new Vector3(0, -1.8f, 0));
		GameObject blade = Solid(frame.transform, "Blade", new Vector3(0, -1.55f, 0), new Vector3(0.2f, 0.6f, 1.5f), Vector3.zero);
		Body(blade, 50, false).drag = 1;
		Slider(blade, frame.rigidbody, Vector3.zero, 80);
		Audio(blade, null);
		Guillotine guillotine = blade.AddComponent<Guillotine>();
		guillotine.fallForce = 20000;
		guillotine.upForce = 8000;
		guillotine.waitTime = 1.5f;
		guillotine.risingSound = Art.Clip("GuillotineRise", 2);
		return Prefab(root);
	}

	/// <summary>A bed of spikes: the trigger named "Spikes" (renamed by RecordedObject after the root) pops the tyres.</summary>
	static GameObject Spikes()
	{
		GameObject root = Root("Spikes");
		GameObject bed = Solid(root.transform, "Base", Vector3.zero, new Vector3(1.5f, 0.1f, 1.2f), new Vector3(0, 0.05f, 0), 30);
		GameObject spikes = Visual(bed.transform, "Spikes", new Vector3(0, 0.1f, 0), new Vector3(1.5f, 0.3f, 1.2f), new Vector3(0, 0.15f, 0));
		BoxCollider points = spikes.AddComponent<BoxCollider>();
		points.isTrigger = true;
		points.size = new Vector3(1.5f, 0.3f, 1.2f);
		points.center = new Vector3(0, 0.15f, 0);
		Audio(spikes, null);
		spikes.AddComponent<SpikesControl>().popSound = Art.Clip("TirePop");
		return Prefab(root);
	}

	/// <summary>A tower behind the track whose "Spark" arcs to "Moto(Clone)/COM" within maxDistance and switches its engine; the end light follows the bolt.</summary>
	static GameObject TeslaCoil()
	{
		GameObject root = Root("TeslaCoil");
		GameObject tower = Solid(root.transform, "Tower", new Vector3(0, 0, 1.5f), new Vector3(0.4f, 3, 0.4f), new Vector3(0, 1.5f, 0), 100);
		GameObject spark = Art.Child(tower.transform, "Spark", new Vector3(0, 3.2f, 0));
		Emitter(spark, Vector3.zero, 1);
		Audio(spark, Art.Clip("TeslaHum", 2), true);
		Light end = Art.Add<Light>("EndLight", spark.transform);
		end.color = new Color(0.6f, 0.8f, 1);
		end.range = 150;
		TeslaCoil coil = spark.AddComponent<TeslaCoil>();
		coil.scale = 20;
		coil.chargeTime = 4;
		coil.maxDistance = 400;
		coil.shotTime = 2;
		coil.once = false;
		coil.endLight = end;
		coil.zapSound = Art.Clip("TeslaZap");
		return Prefab(root);
	}

	/// <summary>A belt of rollers spun about z (ThreadmillControl with a rigidbody) and two drawn gears (without); the hit sound plays on "Machine", the rollers' grandparent.</summary>
	static GameObject Threadmill()
	{
		GameObject root = Root("Threadmill");
		GameObject machine = Solid(root.transform, "Machine", Vector3.zero, new Vector3(3, 0.2f, 1.2f), new Vector3(0, 0.1f, 0), 200);
		Audio(machine, null);
		Transform rollers = Art.Child(machine.transform, "Rollers", new Vector3(0, 0.35f, 0)).transform;
		for (int i = 1; i <= 4; i++)
		{
			GameObject roller = Visual(rollers, "Roller" + i, new Vector3(-1.2f + 0.8f * (i - 1), 0, 0), new Vector3(0.3f, 0.3f, 1.2f), Vector3.zero);
			CapsuleCollider round = roller.AddComponent<CapsuleCollider>();
			round.direction = 2;
			round.radius = 0.15f;
			round.height = 1.2f;
			Body(roller, 10, false);
			Hinge(roller, machine.rigidbody, Vector3.zero);
			roller.AddComponent<ThreadmillControl>().mySound = Art.Clip("ThreadmillHit");
		}
		for (int i = 1; i <= 2; i++)
			Visual(rollers, "Gear" + i, new Vector3(i == 1 ? -1.5f : 1.5f, 0, 0.65f), new Vector3(0.4f, 0.4f, 0.05f), Vector3.zero).AddComponent<ThreadmillControl>();
		return Prefab(root);
	}

	/// <summary>Two pillars (their rigidbodies hold the end hinges) with the points the planks run between, 3.2 apart (the span of 160 at scale 50 that BridgeBuilder's planks cover); "PillarB" is turned over as BridgeBuilder turns it.</summary>
	static GameObject Bridge()
	{
		GameObject root = Root("Bridge");
		GameObject pillarA = Solid(root.transform, "PillarA", new Vector3(-1.6f, 0, 0), new Vector3(1, 1, 1), new Vector3(0, 0.5f, 0), 100);
		pillarA.transform.localRotation = Quaternion.Euler(0, 90, 0);
		GameObject pillarB = Solid(root.transform, "PillarB", new Vector3(1.6f, 0, 0), new Vector3(1, 1, 1), new Vector3(0, -0.5f, 0), 100);
		pillarB.transform.localRotation = Quaternion.Euler(0, 270, 180);
		GameObject pointA = Art.Child(pillarA.transform, "PointA", new Vector3(0, 1, 0));
		pointA.transform.localRotation = Quaternion.Euler(0, -90, 0);
		GameObject pointB = Art.Child(pillarB.transform, "PointB", new Vector3(0, -1, 0));
		GameObject plank = Solid(null, "Plank", Vector3.zero, new Vector3(1.4f, 0.05f, 1), new Vector3(0, -0.025f, 0.5f), 5);
		plank.transform.localScale = Vector3.one * 50;
		BridgeBuilder builder = root.AddComponent<BridgeBuilder>();
		builder.pointA = pointA.transform;
		builder.pointB = pointB.transform;
		builder.anchorA = Visual(root.transform, "AnchorA", new Vector3(-1.6f, 1, 0), new Vector3(0.2f, 0.2f, 1.4f), Vector3.zero).transform;
		builder.anchorB = Visual(root.transform, "AnchorB", new Vector3(1.6f, 1, 0), new Vector3(0.2f, 0.2f, 1.4f), Vector3.zero).transform;
		builder.refPlank = UnityPlayer.MakePrefab(plank);
		return Prefab(root);
	}

	/// <summary>A bar of dynamite on two supports (shown while static): its "Collider" holds "Part1".."Part3"; it goes off when both wheels touch it.</summary>
	static GameObject Dynamite()
	{
		GameObject root = Root("Dynamite");
		Renderer[] supports = new Renderer[2];
		for (int i = 0; i < 2; i++)
			supports[i] = Visual(root.transform, "Support" + (i + 1), new Vector3(i == 0 ? -0.8f : 0.8f, 0, 0), new Vector3(0.1f, 0.3f, 0.6f), new Vector3(0, 0.15f, 0)).renderer;
		GameObject bar = Visual(root.transform, "Bar", new Vector3(0, 0.45f, 0), new Vector3(2, 0.3f, 0.6f), Vector3.zero);
		Body(bar, 20, true);
		GameObject parts = Art.Child(bar.transform, "Collider", Vector3.zero);
		for (int i = 1; i <= 3; i++)
		{
			BoxCollider part = Art.Add<BoxCollider>("Part" + i, parts.transform);
			part.transform.localPosition = new Vector3(-0.66f + 0.66f * (i - 1), 0, 0);
			part.size = new Vector3(0.66f, 0.3f, 0.6f);
			part.gameObject.layer = 11;
		}
		BarDetonator detonator = Detonation<BarDetonator>(bar);
		detonator.sndExplosion = Art.Clip("Explosion", 2);
		detonator.obstacleSound = Art.Clip("DynamiteHit");
		detonator.otherRenderers = supports;
		return Prefab(root);
	}

	/// <summary>An explosive drum on a stand (shown while static); static drums are triggers.</summary>
	static GameObject Barrel()
	{
		GameObject root = Root("Barrel");
		Renderer stand = Visual(root.transform, "Stand", Vector3.zero, new Vector3(1, 0.1f, 1), new Vector3(0, 0.05f, 0)).renderer;
		GameObject drum = Visual(root.transform, "Drum", new Vector3(0, 0.65f, 0), new Vector3(0.8f, 1.1f, 0.8f), Vector3.zero);
		CapsuleCollider shape = drum.AddComponent<CapsuleCollider>();
		shape.radius = 0.4f;
		shape.height = 1.1f;
		Body(drum, 15, true);
		ElementDetonator detonator = Detonation<ElementDetonator>(drum);
		detonator.sndExplosion = Art.Clip("Explosion", 2);
		detonator.otherRenderers = new[] { stand };
		return Prefab(root);
	}

	/// <summary>A vent with a trigger cloud that chokes a rider's head ("CABEZA") while play runs.</summary>
	static GameObject Gas()
	{
		GameObject root = Root("Gas");
		Solid(root.transform, "Vent", Vector3.zero, new Vector3(0.6f, 0.2f, 0.6f), new Vector3(0, 0.1f, 0));
		GameObject cloud = Art.Child(root.transform, "GasCloud", Vector3.zero);
		BoxCollider zone = cloud.AddComponent<BoxCollider>();
		zone.isTrigger = true;
		zone.size = new Vector3(1.5f, 2.5f, 1.5f);
		zone.center = new Vector3(0, 1.25f, 0);
		Audio(cloud, Art.Clip("GasHiss", 2), true);
		ParticleEmitter[] emitters = new ParticleEmitter[2];
		for (int i = 0; i < 2; i++)
			emitters[i] = Emitter(Art.Child(cloud.transform, "Emitter" + (i + 1), new Vector3(i == 0 ? -0.2f : 0.2f, 0.2f, 0)), new Vector3(0, 50, 0), 3);
		cloud.AddComponent<GasControl>().gasEmiters = emitters;
		return Prefab(root);
	}

	/// <summary>A mortar behind the track that fires once, timeLimit seconds after it starts.</summary>
	static GameObject Firework()
	{
		GameObject root = Root("Firework");
		GameObject mortar = Solid(root.transform, "Mortar", new Vector3(0, 0, 1.5f), new Vector3(0.4f, 0.8f, 0.4f), new Vector3(0, 0.4f, 0), 20);
		GameObject rocket = Art.Child(mortar.transform, "Rocket", new Vector3(0, 0.8f, 0));
		Emitter(rocket, new Vector3(0, 300, 0), 2);
		Audio(rocket, Art.Clip("FireworkLaunch", 3));
		rocket.AddComponent<FireworkControl>();
		return Prefab(root);
	}

	/// <summary>A post behind the track with a flashing lamp (StrobeLight scales its own object, so it is not the root).</summary>
	static GameObject Strobe()
	{
		GameObject root = Root("Strobe");
		GameObject post = Solid(root.transform, "Post", new Vector3(0, 0, 1.2f), new Vector3(0.2f, 2.5f, 0.2f), new Vector3(0, 1.25f, 0), 20);
		GameObject lamp = Visual(post.transform, "Lamp", new Vector3(0, 2.6f, 0), new Vector3(0.3f, 0.3f, 0.3f), Vector3.zero);
		Light light = lamp.AddComponent<Light>();
		light.range = 200;
		lamp.AddComponent<StrobeLight>();
		return Prefab(root);
	}

	/// <summary>A hole that spouts a jet now and then.</summary>
	static GameObject Geyser()
	{
		GameObject root = Root("Geyser");
		GameObject hole = Solid(root.transform, "Hole", Vector3.zero, new Vector3(1, 0.1f, 1), new Vector3(0, 0.05f, 0));
		GameObject jet = Art.Child(hole.transform, "Jet", new Vector3(0, 0.1f, 0));
		Emitter(jet, new Vector3(0, 400, 0), 2).minEmission = 100;
		jet.AddComponent<IntermitentEmiter>();
		return Prefab(root);
	}

	/// <summary>A spiked ball hinged on an axle (0.6 up, where RollerSound puts it back), humming as it spins.</summary>
	static GameObject Mine()
	{
		GameObject root = Root("Mine");
		GameObject axle = Solid(root.transform, "Axle", Vector3.zero, new Vector3(0.2f, 0.6f, 0.2f), new Vector3(0, 0.3f, 0.6f), 50);
		GameObject mine = Visual(axle.transform, "Mine", Vector3.up * 0.6f, Vector3.one, Vector3.zero);
		mine.AddComponent<SphereCollider>();
		Body(mine, 30, false).maxAngularVelocity = 20;
		Hinge(mine, axle.rigidbody, Vector3.zero);
		Audio(mine, Art.Clip("MineHum", 2), true);
		mine.AddComponent<RollerSound>();
		return Prefab(root);
	}
}
