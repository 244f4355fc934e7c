using UnityEngine;
using System.Collections;
using System.IO;

/// <summary>
/// The track editor's GUI: the toolbar along the bottom of the screen (Save, Open, Reset, Help, the landscape button,
/// Play/Stop, the obstacle buttons, the weight and the selected obstacles' size, rotation and reactivity), its windows,
/// and the mouse work on the obstacles: drag a button onto the track to place one, click to select, shift-click to add
/// or take one off the selection, drag to move (Ctrl snaps to the grid), drop on the toolbar or press Delete to remove;
/// G puts the ghost start of the next test ride at the mouse.
/// </summary>
[System.Serializable]
public class GUIEditor : MonoBehaviour
{
	// The control the pad has the focus on; negative for none.
	[System.NonSerialized]
	public static int focus = -1;
	// How many obstacle buttons there are.
	[System.NonSerialized]
	public static int objLen;

	public GUISkin skinrest;
	public TerrainControl terrainControl;
	public LineTracer lineTracer;
	public GameObject bike;
	// What each obstacle button's obstacle weighs against GUISettingss.maximumTotalWeight.
	public int[] obstacleWeights;

	private GameObject[] prefabs;
	private bool moving;
	private Vector3 grabPoint;
	private Vector3[] grabbed;
	private GameObject ghost;
	private Vector3 cameraPos;
	private string trackName = "";
	private string author = "";
	private string message = "";
	private string[] customTracks;
	private string[] originalTracks;

	public virtual void Start()
	{
		prefabs = terrainControl.GetTerrainObjects();
		objLen = prefabs.Length;
		focus = -1;
		// The toolbar, in GUI coordinates: obstacles dropped on it are removed.
		GUISettingss.objectsWindowRect = new Rect(0, Screen.height - 90, Screen.width, 90);
		GUISettingss.selectedObjects = new UnityScript.Lang.Array();
		GUISettingss.lineEnded = GUISettingss.isTerrainLoaded = GUISettingss.isPlayStarted = GUISettingss.isObjectInstanced = false;
		GUISettingss.isSaving = GUISettingss.isLoading = GUISettingss.isHelping = GUISettingss.isGhostByke = false;
		GUISettingss.isLineEdit = true;
		GUISettingss.currentTotalWeight = 0;
	}

	public virtual void Update()
	{
		if (GUISettingss.isPlayStarted)
		{
			// The rider gets the controls once the camera has flown in.
			if (GUISettingss.isCameraReady)
				GUISettingss.canPlay = true;
			return;
		}
		if (!GUISettingss.isTerrainLoaded || GUISettingss.isSaving || GUISettingss.isLoading || GUISettingss.isHelping)
			return;
		Vector3 point = MousePoint();
		bool overBar = GUISettingss.objectsWindowRect.Contains(new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y));
		if (moving)
		{
			if (Input.GetMouseButton(0))
			{
				for (int i = 0; i < grabbed.Length; i++)
				{
					Vector3 p = grabbed[i] + point - grabPoint;
					if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl))
						p = new Vector3(Mathf.Round(p.x / GUISettingss.gridSeparation), Mathf.Round(p.y / GUISettingss.gridSeparation), 0) * GUISettingss.gridSeparation;
					((GameObject)GUISettingss.selectedObjects[i]).transform.position = p;
				}
			}
			else
			{
				moving = GUISettingss.isObjectInstanced = false;
				if (overBar)
					DeleteSelected();
			}
		}
		else if (Input.GetMouseButtonDown(0) && !overBar)
			Select(Pick(), Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));
		if (Input.GetKeyDown(KeyCode.Delete))
			DeleteSelected();
		if (Input.GetKeyDown(KeyCode.G))
		{
			if (ghost == null)
			{
				ghost = Instantiate(Recorder.Instance.bikes[(GUISettingss.bike[0] == 0 ? 0 : 1) + 2], point, Quaternion.identity) as GameObject;
				ghost.name = "MotoGhost";
			}
			ghost.transform.position = point;
			GUISettingss.isGhostByke = true;
		}
	}

	public virtual void OnGUI()
	{
		if (GUISettingss.isTakingImage)
			return;
		GUI.skin = skinrest;
		if (GUISettingss.isSaving)
			GUI.Window(1, new Rect(Screen.width * 0.5f - 200, 200, 400, 200), SaveWindow, "Save Track");
		if (GUISettingss.isLoading)
			GUI.Window(2, new Rect(Screen.width * 0.5f - 250, 100, 500, 500), OpenWindow, "Open Track");
		if (GUISettingss.isHelping)
			GUI.Window(3, new Rect(Screen.width * 0.5f - 300, 80, 600, 560), HelpWindow, "Help");

		bool idle = !GUISettingss.isSaving && !GUISettingss.isLoading && !GUISettingss.isHelping && !GUISettingss.isPlayStarted;
		float y = GUISettingss.objectsWindowRect.y;
		GUI.enabled = idle && GUISettingss.isTerrainLoaded;
		if (GUI.Button(new Rect(10, y + 5, 70, 38), "Save"))
			GUISettingss.isSaving = true;
		GUI.enabled = idle;
		if (GUI.Button(new Rect(10, y + 47, 70, 38), "Open"))
			GUISettingss.isLoading = GUISettingss.isLoadingFiles = true;
		if (GUI.Button(new Rect(85, y + 5, 70, 38), "Reset"))
			Retrace();
		if (GUI.Button(new Rect(85, y + 47, 70, 38), "Help"))
			GUISettingss.isHelping = true;
		int next = GUISettingss.isTerrainLoaded ? (terrainControl.GetTerrainIndex() + 1) % terrainControl.terrains.Length : terrainControl.GetTerrainIndex();
		GUI.enabled = idle && GUISettingss.lineEnded;
		if (GUI.Button(new Rect(160, y + 5, 80, 38), new GUIContent("Landscape", terrainControl.GetTerrainImages()[next])))
		{
			terrainControl.ActivateTerrain(next);
			GUISettingss.isTerrainLoaded = true;
		}
		GUI.enabled = GUISettingss.isTerrainLoaded && (idle || GUISettingss.isPlayStarted);
		if (GUI.Button(new Rect(160, y + 47, 80, 38), GUISettingss.isPlayStarted ? "Stop" : "Play"))
		{
			if (GUISettingss.isPlayStarted) Stop();
			else Play();
		}

		// The obstacle buttons: pressing one takes a new obstacle along with the mouse.
		for (int i = 0; i < prefabs.Length; i++)
		{
			Rect button = new Rect(250 + (i % 11) * 54, y + 5 + (i / 11) * 42, 52, 38);
			GUI.enabled = idle && GUISettingss.isTerrainLoaded && GUISettingss.currentTotalWeight + obstacleWeights[i] <= GUISettingss.maximumTotalWeight;
			if (GUI.enabled && Event.current.type == EventType.MouseDown && button.Contains(Event.current.mousePosition))
			{
				GameObject obj = Place(prefabs[i].name, MousePoint(), Quaternion.identity);
				(obj.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isDynamic = false;
				GUISettingss.selectedObjects.Clear();
				GUISettingss.selectedObjects.Add(obj);
				GUISettingss.isObjectInstanced = true;
				Grab();
			}
			GUI.Button(button, prefabs[i].name);
		}
		GUI.enabled = true;
		GUI.Label(new Rect(850, y + 5, 200, 38), "Weight " + GUISettingss.currentTotalWeight + "/" + GUISettingss.maximumTotalWeight);
		GUI.Label(new Rect(1090, y + 5, 180, 80), message);

		if (idle && GUISettingss.selectedObjects.length > 0)
		{
			GameObject first = (GameObject)GUISettingss.selectedObjects[0];
			TrackElementControl element = first.GetComponent(typeof(TrackElementControl)) as TrackElementControl;
			if (GUI.Button(new Rect(850, y + 47, 70, 38), "Size x" + (first.transform.localScale.x / Prefab(first.name).transform.localScale.x)))
				foreach (GameObject obj in GUISettingss.selectedObjects)
				{
					float size = obj.transform.localScale.x / Prefab(obj.name).transform.localScale.x;
					obj.transform.localScale = Prefab(obj.name).transform.localScale * (size >= 2 ? 0.5f : size + 0.5f);
				}
			if (GUI.Button(new Rect(925, y + 47, 70, 38), "Rotate " + Mathf.DeltaAngle(0, first.transform.eulerAngles.z).ToString("0.#")))
			{
				// Shift turns the other way.
				float step = (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift)) ? -GUISettingss.obstacleRotation : GUISettingss.obstacleRotation;
				foreach (GameObject obj in GUISettingss.selectedObjects)
					obj.transform.rotation = Quaternion.Euler(0, 0, Mathf.Clamp(Mathf.DeltaAngle(0, obj.transform.eulerAngles.z) + step, -GUISettingss.maxObstacleAngle, GUISettingss.maxObstacleAngle));
			}
			// An obstacle without a body cannot be dynamic.
			GUI.enabled = first.GetComponentsInChildren(typeof(Rigidbody)).Length > 0;
			if (GUI.Button(new Rect(1000, y + 47, 80, 38), element.isDynamic ? "Dynamic" : "Static"))
			{
				bool dynamic = !element.isDynamic;
				foreach (GameObject obj in GUISettingss.selectedObjects)
					if (obj.GetComponentsInChildren(typeof(Rigidbody)).Length > 0)
						(obj.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isDynamic = dynamic;
			}
			GUI.enabled = true;
		}
	}

	private void SaveWindow(int id)
	{
		GUI.Label(new Rect(20, 40, 80, 30), "Name");
		trackName = GUI.TextField(new Rect(100, 40, 280, 30), trackName);
		GUI.Label(new Rect(20, 80, 80, 30), "Author");
		author = GUI.TextField(new Rect(100, 80, 280, 30), author);
		GUI.enabled = trackName.Trim().Length > 0;
		if (GUI.Button(new Rect(100, 140, 130, 40), "OK"))
			StartCoroutine(SaveTrack());
		GUI.enabled = true;
		if (GUI.Button(new Rect(250, 140, 130, 40), "Cancel"))
			GUISettingss.isSaving = false;
	}

	private void OpenWindow(int id)
	{
		if (GUISettingss.isLoadingFiles)
		{
			Track folders = new Track();
			customTracks = Tracks(folders.GetCustomDirectoryPath());
			originalTracks = Tracks(folders.GetDirectoryPath());
			GUISettingss.isLoadingFiles = false;
		}
		if (GUI.Button(new Rect(180, 440, 140, 40), "Cancel"))
			GUISettingss.isLoading = false;
		GUISettingss.trackScrollPos = GUI.BeginScrollView(new Rect(20, 40, 460, 380), GUISettingss.trackScrollPos, new Rect(0, 0, 440, 34 * (customTracks.Length + originalTracks.Length + 2)));
		GUI.Label(new Rect(0, 0, 440, 30), "Custom");
		for (int i = 0; i < customTracks.Length; i++)
			if (GUI.Button(new Rect(0, 34 * (i + 1), 440, 30), customTracks[i].Replace("_", " ")))
				Open(customTracks[i], Track.CUSTOM_TYPE);
		GUI.Label(new Rect(0, 34 * (customTracks.Length + 1), 440, 30), "Original");
		for (int i = 0; i < originalTracks.Length; i++)
			if (GUI.Button(new Rect(0, 34 * (customTracks.Length + i + 2), 440, 30), originalTracks[i].Replace("_", " ")))
				Open(originalTracks[i], Track.ORIGINAL_TYPE);
		GUI.EndScrollView();
	}

	private void HelpWindow(int id)
	{
		GUI.Label(new Rect(20, 40, 560, 460), Instructions.guideText);
		if (GUI.Button(new Rect(230, 505, 140, 40), "Close"))
			GUISettingss.isHelping = false;
	}

	/// <summary>The track files of a folder, by name.</summary>
	private static string[] Tracks(string directory)
	{
		if (!Directory.Exists(directory))
			return new string[0];
		string[] files = Directory.GetFiles(directory, "*.trk");
		System.Array.Sort(files, System.StringComparer.Ordinal);
		return System.Array.ConvertAll(files, f => Path.GetFileNameWithoutExtension(f));
	}

	/// <summary>Saves the track into the Custom folder with a thumbnail read at the end of a frame drawn without the GUI.</summary>
	private IEnumerator SaveTrack()
	{
		GUISettingss.isSaving = false;
		GUISettingss.isTakingImage = true;
		yield return new WaitForEndOfFrame();
		Texture2D image = new Texture2D(200, 150, TextureFormat.RGB24, false);
		image.ReadPixels(new Rect((Screen.width - 200) / 2, (Screen.height - 150) / 2, 200, 150), 0, 0);
		image.Apply();
		GUISettingss.isTakingImage = false;

		Track track = new Track(trackName.Trim().Replace(" ", "_"), Track.CUSTOM_TYPE);
		track.trackLine = GUISettingss.currentTrackPoints;
		track.terrainIndex = terrainControl.GetTerrainIndex();
		track.author = author;
		track.imageData = image.EncodeToPNG();
		TrackElementControl[] placed = (TrackElementControl[])FindObjectsOfType(typeof(TrackElementControl));
		GameObject[] objects = new GameObject[placed.Length];
		bool[] dynamics = new bool[placed.Length];
		for (int i = 0; i < placed.Length; i++)
		{
			objects[i] = placed[i].gameObject;
			dynamics[i] = placed[i].isDynamic;
		}
		track.SetObstacles(objects, dynamics);
		try
		{
			track.SaveCustomTrack();
			message = "Saved " + trackName;
		}
		catch (IOException)
		{
			message = "Could not save " + trackName;
		}
		// Settings lists the custom tracks by these names.
		GUISettingss.customTrackList = System.Array.ConvertAll(Tracks(track.GetCustomDirectoryPath()), t => t.Replace("_", " "));
	}

	/// <summary>Brings a saved track into the editor: its line and pins, its landscape and its obstacles.</summary>
	private void Open(string name, int type)
	{
		Track track = new Track(name, type);
		if (!track.LoadTrackInt())
		{
			message = "Could not open " + name;
			return;
		}
		ClearObstacles();
		GUISettingss.currentTrackPoints = track.trackLine;
		lineTracer.SetPoints();
		terrainControl.ActivateTerrain(track.terrainIndex);
		GUISettingss.isTerrainLoaded = true;
		foreach (TrackObstacle obstacle in track.obstacles)
		{
			GameObject obj = Place(obstacle.name, new Vector3(obstacle.position[0], obstacle.position[1], obstacle.position[2]),
				Quaternion.Euler(obstacle.rotation[0], obstacle.rotation[1], obstacle.rotation[2]));
			if (obj == null)
				continue;
			obj.transform.localScale = Vector3.one * obstacle.scale;
			(obj.GetComponent(typeof(TrackElementControl)) as TrackElementControl).isDynamic = obstacle.isDynamic;
		}
		trackName = name.Replace("_", " ");
		author = track.author;
		GUISettingss.isLoading = false;
	}

	/// <summary>Reset: the line is traced again, the landscape and the obstacles go.</summary>
	private void Retrace()
	{
		GUISettingss.retrace = true;
		GUISettingss.lineEnded = GUISettingss.isTerrainLoaded = GUISettingss.isGhostByke = false;
		GUISettingss.isLineEdit = true;
		ClearObstacles();
		Destroy(ghost);
		// The line's reset (ActivateTerrain past the list) leaves the landscape's gates and the hidden pins.
		Destroy(GameObject.Find("StartGoal"));
		Destroy(GameObject.Find("EndGoal"));
		lineTracer.startingPoint.renderer.enabled = lineTracer.endPoint.renderer.enabled = true;
	}

	private void Play()
	{
		GUISettingss.selectedObjects.Clear();
		cameraPos = Camera.main.transform.position;
		GUISettingss.isPilotCrashed = GUISettingss.isEndReached = GUISettingss.canPlay = GUISettingss.isCameraReady = false;
		Moto2.frontPopped = Moto2.rearPopped = false;
		Moto2.engineOn = true;
		Vector3 start = GUISettingss.isGhostByke ? ghost.transform.position : GUISettingss.currentTrackPoints[0];
		GameObject moto = Instantiate(bike, start + Vector3.up * 40, Quaternion.identity) as GameObject;
		int chosen = GUISettingss.bike[0] == 0 ? 0 : 1;
		RiderAnimControl rider = moto.GetComponentInChildren(typeof(RiderAnimControl)) as RiderAnimControl;
		rider.staticBike = Recorder.Instance.bikes[chosen];
		rider.staticGhostBike = Recorder.Instance.bikes[chosen + 2];
		foreach (HandControl hand in moto.GetComponentsInChildren(typeof(HandControl)))
			hand.InitScript();
		if (ghost)
			ghost.SetActive(false);
		GUISettingss.isPlayStarted = true;
	}

	/// <summary>Ends the test ride; canPlay stays set so the obstacles (checkpoints) reset themselves.</summary>
	private void Stop()
	{
		GUISettingss.isPlayStarted = GUISettingss.isCameraReady = false;
		foreach (RiderAnimControl rider in FindObjectsOfType(typeof(RiderAnimControl)))
			Destroy(rider.gameObject);
		Destroy(GameObject.Find("Moto(Clone)"));
		Destroy(GameObject.Find("Moto_Static(Clone)"));
		Destroy(GameObject.Find("Moto_StaticGH(Clone)"));
		Camera.main.transform.position = cameraPos;
		if (ghost)
			ghost.SetActive(true);
	}

	private GameObject Prefab(string name)
	{
		return System.Array.Find(prefabs, p => p.name == name);
	}

	/// <summary>An obstacle named as its prefab (the name the saved track keeps and the game looks up), counted in the weight.</summary>
	private GameObject Place(string name, Vector3 position, Quaternion rotation)
	{
		GameObject prefab = Prefab(name);
		if (prefab == null)
			return null;
		GameObject obj = Instantiate(prefab, position, rotation) as GameObject;
		obj.name = name;
		GUISettingss.currentTotalWeight += obstacleWeights[System.Array.IndexOf(prefabs, prefab)];
		return obj;
	}

	private void ClearObstacles()
	{
		GUISettingss.selectedObjects.Clear();
		foreach (TrackElementControl obj in FindObjectsOfType(typeof(TrackElementControl)))
			Destroy(obj.gameObject);
		GUISettingss.currentTotalWeight = 0;
	}

	private void DeleteSelected()
	{
		moving = false;
		foreach (GameObject obj in GUISettingss.selectedObjects)
		{
			GUISettingss.currentTotalWeight -= obstacleWeights[System.Array.IndexOf(prefabs, Prefab(obj.name))];
			Destroy(obj);
		}
		GUISettingss.selectedObjects.Clear();
	}

	/// <summary>A click on an obstacle selects it (shift adds it or takes it off) and takes the selection along with the mouse; elsewhere it clears the selection.</summary>
	private void Select(GameObject hit, bool shift)
	{
		UnityScript.Lang.Array selected = GUISettingss.selectedObjects;
		if (shift && hit != null && selected.Contains(hit))
		{
			selected.Remove(hit);
			return;
		}
		if (!shift && !selected.Contains(hit))
			selected.Clear();
		if (hit == null)
			return;
		if (!selected.Contains(hit))
			selected.Add(hit);
		Grab();
	}

	private void Grab()
	{
		moving = true;
		grabPoint = MousePoint();
		grabbed = new Vector3[GUISettingss.selectedObjects.length];
		for (int i = 0; i < grabbed.Length; i++)
			grabbed[i] = ((GameObject)GUISettingss.selectedObjects[i]).transform.position;
	}

	/// <summary>The placed obstacle under the mouse, nearest first.</summary>
	private GameObject Pick()
	{
		GameObject found = null;
		float nearest = float.MaxValue;
		foreach (RaycastHit hit in Physics.RaycastAll(Camera.main.ScreenPointToRay(Input.mousePosition)))
			if (hit.distance < nearest && hit.transform.root.GetComponent(typeof(TrackElementControl)) != null)
			{
				nearest = hit.distance;
				found = hit.transform.root.gameObject;
			}
		return found;
	}

	/// <summary>The point of the track's plane (z = 0) under the mouse.</summary>
	private Vector3 MousePoint()
	{
		Vector3 point = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.WorldToScreenPoint(Vector3.zero).z));
		point.z = 0;
		return point;
	}
}
