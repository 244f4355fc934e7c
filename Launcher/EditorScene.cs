using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Editor: the start and end pins, the pencil and the line it traces, "Terrains" as in Game, the editor camera, the
	/// navigation bar, GUIEditor with the obstacle buttons, the Recorder and "Fireworks" the obstacles read, and the bike
	/// for the test ride. The camera looks along +z from z = maxCamPosZ (the farthest zoom, where CameraControl keeps it
	/// centred): on the 1280x800 screen the pins at x -2000 and 2000 are at screen x 193 and 1087, height 0 is at screen
	/// y 400 and the heights the line may take, -1200..1200 (maxLineHeight), at 132..668; the toolbar (the bottom 90
	/// pixels) and the navigation bar lie beyond them, so a click there draws no point.
	/// </summary>
	public static void Editor()
	{
		// A scene carries its own render settings: the editor has no sky until a landscape is made.
		RenderSettings.skybox = null;
		GameObject[] obstacles = ObstaclePrefabs();
		TerrainControl terrains = Terrains(obstacles);
		BikePrefabs bikes = Bikes();
		new GameObject("Recorder").AddComponent<Recorder>().bikes = bikes.staticBikes;
		new GameObject("Fireworks").AddComponent<RecordedFirework>();

		GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 0f, GUISettingss.maxCamPosZ);
		cam.camera.farClipPlane = 20000f;
		cam.AddComponent<CameraControl>();

		// The pins: a unit box scaled 60 once a sky is set (PointControl), a taller one to grab before; each holds the
		// closed glove shown while it is dragged.
		GameObject start = Pin("StartPoint", -2000f), end = Pin("EndPoint", 2000f);

		GameObject pencil = new GameObject("PencilControl");
		Art.Child(pencil.transform, "Pencil", Vector3.zero).AddComponent<MeshRenderer>();
		Art.Child(pencil.transform, "Glove_Open", Vector3.zero).AddComponent<MeshRenderer>();
		PencilControl pen = pencil.AddComponent<PencilControl>();
		pen.lerpFactor = 10f;
		pen.blueprint = new GameObject("Blueprint");
		pen.blueprint.transform.position = new Vector3(0f, 0f, 200f);
		pen.blueprint.AddComponent<MeshRenderer>();

		// The line: fill points every 100 in x, as the bundled tracks are; at least 30 from the last point and 30 degrees
		// from vertical; heights averaged over 5 samples.
		GameObject line = new GameObject("Line");
		line.AddComponent<MeshFilter>();
		line.AddComponent<MeshRenderer>().sharedMaterial = Art.Material("Line");
		LineTracer tracer = line.AddComponent<LineTracer>();
		tracer.startingPoint = start;
		tracer.endPoint = end;
		tracer.minDistance = 30f;
		tracer.minSmoothDistance = 100f;
		tracer.height = 30f;
		tracer.lineColor = Color.yellow;
		tracer.minAngle = 30f;
		tracer.movAvgLength = 2;

		GameObject gui = new GameObject("GUI");
		GUINavegation nav = Art.Blanks(gui.AddComponent<GUINavegation>());
		gui.AddComponent<GUIMouse>().cursor = Art.Texture("Cursor");
		GUIEditor editor = gui.AddComponent<GUIEditor>();
		editor.skinrest = Art.Skin("skinrest");
		editor.terrainControl = terrains;
		editor.lineTracer = tracer;
		editor.bike = bikes.moto;
		// What each obstacle weighs against maximumTotalWeight: checkpoints are light, loose props middling, the rest heavy.
		editor.obstacleWeights = System.Array.ConvertAll(obstacles, o => o.name == "Checkpoint" ? 5 : System.Array.IndexOf(new[] { "Box", "Tire", "Rock", "Barrel" }, o.name) >= 0 ? 10 : 20);
	}

	static GameObject Pin(string name, float x)
	{
		GameObject pin = GameObject.Find(name);
		pin.transform.position = new Vector3(x, 400f, 0f);
		pin.transform.localScale = Vector3.one * 60f;
		pin.AddComponent<BoxCollider>().size = new Vector3(2f, 3f, 2f);
		Art.Child(pin.transform, "Glove_Closed", Vector3.zero).AddComponent<MeshRenderer>();
		pin.AddComponent<PointControl>();
		return pin;
	}
}
