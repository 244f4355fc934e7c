/*
 * Builds the Game scene in code: the obstacle prefabs feed the terrains, and the bike prefabs feed
 * both the level manager and the replay Recorder. One listener object is shared by two cameras.
 * The second camera renders into a texture that the navigation bar also receives, and it is active
 * only in multiplayer. The GUI scripts get blank art first, and their explicit arrays and links
 * are set after that.
 */
using UnityEngine;

public static partial class Scenes
{
	/// <summary>The cameras of Game: the main one (player one) and the second one (player two).</summary>
	static Camera GameCamera(string name, string tag, Vector3 position, GameObject listener, RenderTexture target)
	{
		// Both cameras are built the same way and differ only in name, tag and render target; main
		// passes null for the target.
		GameObject cam = new GameObject(name);
		cam.tag = tag;
		cam.transform.position = position;
		Camera camera = cam.AddComponent<Camera>();
		camera.farClipPlane = 20000f;
		cam.AddComponent<AudioSource>().clip = Art.Clip("Music", 120f);
		cam.audio.loop = true;
		cam.audio.playOnAwake = false;
		GameCamera follow = cam.AddComponent<GameCamera>();
		follow.transitionDistance = 800f;
		follow.audioListen = listener;
		follow.rendTexture = target;
		cam.AddComponent<ObjectRecorder>();
		return camera;
	}

	public static void Game()
	{
		// Order matters: Terrains takes the obstacle array, so the prefabs must exist first.
		GameObject[] obstacles = ObstaclePrefabs();
		TerrainControl terrains = Terrains(obstacles);
		BikePrefabs bikes = Bikes();

		GameObject manager = new GameObject("Manager");
		LevelControl level = manager.AddComponent<LevelControl>();
		level.bike = bikes.moto;
		level.terrainControl = terrains;
		manager.AddComponent<Spawner>();

		GameObject recorder = new GameObject("Recorder");
		recorder.AddComponent<Recorder>().bikes = bikes.staticBikes;
		// what a replay sets off again: the rocket of the firework obstacle (FireworkControl.myIndex 0)
		new GameObject("Fireworks").AddComponent<RecordedFirework>().fireworks = new[] { System.Array.Find(obstacles, o => o.name == "Firework").transform.Find("Mortar/Rocket").gameObject };

		// This one listener is handed to both cameras' GameCamera, so the scene holds a single
		// AudioListener.
		GameObject listener = new GameObject("Listener");
		listener.AddComponent<AudioListener>();
		listener.AddComponent<AudioSource>().clip = Art.Clip("Wind", 10f);
		listener.audio.loop = true;
		listener.AddComponent<ListenerController>();
		Camera main = GameCamera("Main Camera", "MainCamera", new Vector3(0f, 600f, -1500f), listener, null);
		GameObject eye = Art.Child(main.transform, "CenterEyeAnchor", Vector3.zero);
		eye.AddComponent<AudioSource>().clip = Art.Clip("Ambience", 60f);
		eye.audio.playOnAwake = false;
		RenderTexture secondView = Art.RenderTexture("SecondView");
		Camera second = GameCamera("Second Camera", "Untagged", new Vector3(0f, 600f, -1500f), listener, secondView);
		// Read once, when the scene is built; changing multiplayer later needs a reload.
		second.gameObject.SetActive(GUISettingss.multiplayer);

		GameObject gui = new GameObject("GUI");
		GUINavegation nav = Art.Blanks(gui.AddComponent<GUINavegation>());
		nav.rendTexture = secondView;
		// Blanks fills the skin, style and texture fields first; the arrays set below replace
		// blanks only for those fields.
		GameGUI game = Art.Blanks(gui.AddComponent<GameGUI>());
		game.playbackImgs = new[] { Art.Texture("Play"), Art.Texture("Pause"), Art.Texture("Stop") };
		game.stars = new[] { Art.Texture("Star0"), Art.Texture("Star1"), Art.Texture("Star2"), Art.Texture("Star3"), Art.Texture("Star4"), Art.Texture("Star5") };
		game.guiNav = nav;
		gui.AddComponent<AudioSource>().playOnAwake = false;
		gui.AddComponent<LockControl>().koin = Art.Clip("Coin");
		gui.AddComponent<VideoControl>();
		// the VR screen: the GUI drawn into capturedGUI, on a quad that follows the camera
		GameObject screen = GameObject.CreatePrimitive(PrimitiveType.Plane);
		screen.name = "GUIScreen";
		// capturedGUI is read once, here; a later reassignment of that field won't reach this
		// material.
		screen.renderer.material.mainTexture = game.capturedGUI;
		screen.collider.enabled = false;
		screen.AddComponent<FollowOVRCamera>().OVRCamera = main.transform;
	}
}
