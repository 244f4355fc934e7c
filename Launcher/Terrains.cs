using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// "Terrains" (TerrainControl with the four terrains, sky and ground, winds, birds, light posts, start and end gates) and
	/// the "StartPoint"/"EndPoint" objects. The generators' values keep each terrain to a few hundred objects: smoothing
	/// factor 1 (50 units between rows, so MountainChain's grass, which needs rows within 30 units, does not grow), and side
	/// offsets just large enough for the ranges their code reads.
	/// </summary>
	public static TerrainControl Terrains(GameObject[] obstaclePrefabs)
	{
		GameObject root = new GameObject("Terrains");
		TerrainControl control = root.AddComponent<TerrainControl>();
		PhysicMaterial track = new PhysicMaterial("Track");
		GameObject cubeCol = TerrainCollider();

		MountainChain chain = Generator<MountainChain>(root, "MountainChain");
		chain.cubeCol = cubeCol;
		chain.physMaterial = track;
		chain.decorations = new[] { Prop("Pine"), Prop("Oak") };
		chain.rock = Prop("Rock");
		chain.foliage = new[] { Grass("Grass"), Grass("Fern") };
		chain.maxSlope = 2f;
		chain.baseSideOffset = 5;
		chain.sideOffset = 17;
		chain.lineSmoothFactor = 1;
		chain.extensionFactor = 3;
		chain.mountainWidthFactor = 2f;
		chain.MeshMaterial = Art.Material("Mountain");
		chain.insideMaterial = Art.Material("MountainInside");
		chain.treesParent = Art.Child(chain.transform, "Trees", Vector3.zero).transform;
		chain.grassParent = Shape("GrassMesh", chain.transform, Vector3.zero, Vector3.one).transform;
		chain.grassParent2 = Shape("GrassMesh2", chain.transform, Vector3.zero, Vector3.one).transform;
		// Column 20 of the far field, where SmoothMore digs the pond, in the middle of the line.
		chain.pond = Prop("Pond", "Tree", new Vector3(0f, 0f, 1000f));
		chain.pond.gameObject.AddComponent<CubemapGenerator>(); // the water's reflection

		DesertDunes dunes = Generator<DesertDunes>(root, "DesertDunes");
		dunes.cubeCol = cubeCol;
		dunes.physMaterial = track;
		dunes.decorations = new[] { Prop("Cactus"), Prop("Palm") };
		dunes.storm = Prop("SandStorm");
		dunes.pyramid = Prop("Pyramid", "Tree");
		dunes.maxSlope = 2f;
		dunes.baseSideOffset = 6;
		dunes.sideOffset = 17;
		dunes.lineSmoothFactor = 1;
		dunes.extensionFactor = 1;
		dunes.mountainWidthFactor = 5f;
		dunes.MeshMaterial = Art.Material("Dunes");
		dunes.insideMaterial = Art.Material("DunesInside");

		MountainPath path = Generator<MountainPath>(root, "MountainPath");
		path.cubeCol = cubeCol;
		path.physMaterial = track;
		path.decorations = new[] { Prop("Bush"), Prop("Fir") };
		path.rock = Prop("Boulder");
		path.waterfall = Prop("Waterfall", "Tree");
		path.retainer = Prop("Retainer", "Tree");
		path.baseSideOffset = 8;
		path.sideOffset = 22;
		path.lineSmoothFactor = 1;
		path.noiseAmplitude = 1f;
		path.MeshMaterial = Art.Material("Path");
		path.insideMaterial = Art.Material("PathInside");

		WoodTrack wood = Generator<WoodTrack>(root, "WoodTrack");
		wood.cubeCol = cubeCol;
		wood.physMaterial = track;
		GameObject block = Shape("Block", null, Vector3.zero, Vector3.one);
		block.tag = "TerrainObject";
		Shape("Cube", block.transform, Vector3.zero, Vector3.one);
		wood.cubeElement = UnityPlayer.MakePrefab(block);
		wood.rampElement = Prop("Ramp", "TerrainObject").gameObject;
		wood.trackHeightOffset = -400f;
		wood.minRampHeight = 40f;
		wood.lineSmoothFactor = 1;
		wood.sideOffset = 3;
		wood.MeshMaterials = new[] { Art.Material("Boards"), Art.Material("BoardSides") };
		wood.clouds = new Transform[5];
		for (int i = 0; i < 5; i++)
		{
			wood.clouds[i] = Prop("Cloud" + i, "TerrainObject");
			wood.clouds[i].gameObject.AddComponent<CloudAnimator>();
			wood.clouds[i].localScale = new Vector3(3000f, 1000f, 1f);
		}

		control.terrains = new[] { chain.gameObject, dunes.gameObject, path.gameObject, wood.gameObject };

		SkyGroundControl sky = Art.Add<SkyGroundControl>("SkyGround", root.transform);
		sky.skyCone = Shape("SkyCone", sky.transform, Vector3.zero, Vector3.one * 20000f);
		sky.skyboxes = new Material[8];
		sky.clouds = new Material[8];
		sky.grounds = new GameObject[4];
		control.winds = new GameObject[4];
		control.birds = new GameObject[4];
		control.obstacleSounds = new AudioClip[4];
		control.imagesTerrain = new Texture2D[4];
		control.obstaclesMaterials = new Material[4];
		control.postMaterials = new Material[4];
		string[] names = { "Mountains", "Desert", "Path", "Wood" };
		for (int i = 0; i < 4; i++)
		{
			sky.skyboxes[i] = Art.Material("Sky" + names[i]);
			sky.skyboxes[i + 4] = Art.Material("NightSky" + names[i]);
			sky.clouds[i] = Art.Material("Clouds" + names[i]);
			sky.clouds[i + 4] = Art.Material("NightClouds" + names[i]);
			// The base the generators drop to: -maxLineHeight, and the wood pillars' -(maxLineHeight + trackHeightOffset).
			sky.grounds[i] = Shape("Ground" + names[i], sky.transform, new Vector3(0f, i == 3 ? -800f : -1200f, 0f), new Vector3(60000f, 1f, 30000f));
			sky.grounds[i].SetActive(false);
			control.winds[i] = Art.Child(root.transform, "Wind" + names[i], Vector3.zero);
			control.winds[i].AddComponent<ParticleSystem>();
			control.winds[i].AddComponent<AudioSource>().clip = Art.Clip("Wind" + names[i], 10f);
			control.winds[i].audio.loop = true;
			control.winds[i].AddComponent<PauseScript>();
			control.winds[i].SetActive(false);
			control.birds[i] = Bird("Bird" + names[i]);
			control.obstacleSounds[i] = Art.Clip("Hit" + names[i]);
			control.imagesTerrain[i] = Art.Texture("Landscape" + names[i]);
			control.obstaclesMaterials[i] = Art.Material("Obstacles" + names[i]);
			control.postMaterials[i] = Art.Material("Post" + names[i]);
		}
		control.skyGroundCtrl = sky;

		GameObject post = new GameObject("LightPost");
		post.tag = "Tree";
		Shape("Column", post.transform, new Vector3(0f, 150f, 0f), new Vector3(10f, 300f, 10f));
		Shape("Farol", post.transform, new Vector3(0f, 310f, 0f), new Vector3(30f, 30f, 30f));
		control.lightPost = UnityPlayer.MakePrefab(post).transform;
		control.numOfPosts = 4;

		control.obstaclesTerrain = obstaclePrefabs;
		control.starterPoint = Gate("StartGoal", false);
		control.enderPoint = Gate("EndGoal", true);

		new GameObject("StartPoint").AddComponent<MeshRenderer>();
		new GameObject("EndPoint").AddComponent<MeshRenderer>();
		return control;
	}

	static T Generator<T>(GameObject root, string name) where T : Component
	{
		GameObject go = Art.Child(root.transform, name, Vector3.zero);
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<T>();
	}

	/// <summary>A unit quad (corners at +/-1 in x and z) with a renderer.</summary>
	static GameObject Shape(string name, Transform parent, Vector3 localPosition, Vector3 scale)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		go.transform.localScale = scale;
		Mesh quad = new Mesh { name = "Quad" };
		quad.vertices = new[] { new Vector3(-1f, 0f, -1f), new Vector3(-1f, 0f, 1f), new Vector3(1f, 0f, 1f), new Vector3(1f, 0f, -1f) };
		quad.uv = new[] { new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(1f, 1f), new Vector2(1f, 0f) };
		quad.triangles = new[] { 0, 1, 2, 0, 2, 3 };
		quad.RecalculateNormals();
		go.AddComponent<MeshFilter>().sharedMesh = quad;
		go.AddComponent<MeshRenderer>().sharedMaterial = Art.Material(name);
		return go;
	}

	/// <summary>A prefab placed by a generator. "Tree" marks the pieces a generator does not remove itself (TerrainControl
	/// destroys them before the next terrain, as it does the night light posts); "TerrainObject" the ones
	/// WoodTrack.DeactivateTerrain removes.</summary>
	static Transform Prop(string name, string tag = "Untagged", Vector3 position = default(Vector3))
	{
		GameObject go = Shape(name, null, position, Vector3.one);
		go.tag = tag;
		return UnityPlayer.MakePrefab(go).transform;
	}

	static Transform Grass(string name)
	{
		GameObject go = Shape(name, null, Vector3.zero, Vector3.one);
		go.AddComponent<GrassControl>();
		return UnityPlayer.MakePrefab(go).transform;
	}

	/// <summary>The box the generators stretch along each track segment: 25 high (its top on the line once moved down by
	/// 12.5) and 300 deep across the lane, with the terrain's wheel sound.</summary>
	static GameObject TerrainCollider()
	{
		GameObject go = new GameObject("TrackCollider");
		go.transform.localScale = new Vector3(1f, 25f, 300f);
		go.AddComponent<BoxCollider>();
		go.AddComponent<AudioSource>().playOnAwake = false;
		go.AddComponent<TerrainSound>().terrainSound = Art.Clip("WheelOnGround", 0.5f);
		return UnityPlayer.MakePrefab(go);
	}

	/// <summary>A bird (tag "Bird"): BirdControl moves its parent, so it sits on a child with the glide and flap
	/// animations and the cry.</summary>
	static GameObject Bird(string name)
	{
		GameObject bird = new GameObject(name);
		bird.tag = "Bird";
		GameObject body = Shape("Body", bird.transform, Vector3.zero, new Vector3(20f, 1f, 10f));
		Animation anim = body.AddComponent<Animation>();
		anim.clips.Add(new AnimationClip("Planeo", 2f));
		anim.clips.Add(new AnimationClip("Aleteo", 1f));
		AudioSource cry = body.AddComponent<AudioSource>();
		cry.clip = Art.Clip(name + "Cry", 2f);
		cry.playOnAwake = false;
		BirdControl control = body.AddComponent<BirdControl>();
		control.linearSpeed = 150f;
		control.angleSpeed = 30f;
		return UnityPlayer.MakePrefab(bird);
	}

	/// <summary>The start or end gate: two posts beside the lane (z +/-150) that sound when hit, a banner, and on the end
	/// gate the finish: a trigger across the lane, 100 thick and 800 high, with EndSensor.</summary>
	static GameObject Gate(string name, bool finish)
	{
		GameObject gate = new GameObject(name);
		foreach (float z in new[] { -150f, 150f })
		{
			GameObject post = Shape(z < 0 ? "PostFront" : "PostBack", gate.transform, new Vector3(0f, 200f, z), new Vector3(20f, 400f, 20f));
			post.AddComponent<BoxCollider>();
			post.AddComponent<AudioSource>().playOnAwake = false;
			post.AddComponent<SoundController>().obstacleSound = Art.Clip(name + "Hit");
		}
		Shape("Banner", gate.transform, new Vector3(0f, 420f, 0f), new Vector3(10f, 40f, 170f));
		if (finish)
		{
			GameObject line = Art.Child(gate.transform, "FinishLine", new Vector3(0f, 300f, 0f));
			BoxCollider trigger = line.AddComponent<BoxCollider>();
			trigger.isTrigger = true;
			trigger.size = new Vector3(100f, 800f, 300f);
			line.AddComponent<EndSensor>();
		}
		return UnityPlayer.MakePrefab(gate);
	}
}
