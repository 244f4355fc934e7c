using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Settings: GUISettingss with the navigation bar (GUINavegation, which takes its "LoadGame"
	/// message) and the pad cursor on "GUI"; the online lobby "GUIQuabetix" (kept across scenes by
	/// NetworkLevelLoad); and for each player a turntable seen by its camera into GUISettingss's render
	/// texture: the four riders (SpinnerPilots, 90 degrees apart) and the two bikes (SpinnerMotos, 180
	/// degrees apart), each with its liveries (StyleControlPilot) and idle animation, on a stand that
	/// turns slowly (RotateRider).
	/// </summary>
	public static void Settings()
	{
		GameObject gui = new GameObject("GUI");
		GUINavegation nav = Art.Blanks(gui.AddComponent<GUINavegation>());
		GUISettingss settings = Art.Blanks(gui.AddComponent<GUISettingss>());
		settings.checkedImage = new Texture2D(20, 20) { name = "checkedImage" }; // stamped into the thumbnail as 20x20
		settings.stars = new[] { settings.emptystar, settings.emptystar, settings.emptystar, settings.emptystar, settings.emptystar };
		settings.guiNav = nav;
		gui.AddComponent<GUIMouse>().cursor = Art.Texture("Cursor");

		GameObject lobby = new GameObject("GUIQuabetix");
		lobby.AddComponent<GUIQuabetix>();
		lobby.AddComponent<NetworkLevelLoad>();

		Turntable(0, new Vector3(-2000f, 0f, 0f), settings.rendTexture);
		Turntable(1, new Vector3(2000f, 0f, 0f), settings.rendTexture2);

		GameObject cam = new GameObject("Main Camera", typeof(Camera), typeof(AudioListener));
		cam.tag = "MainCamera";
		cam.transform.position = new Vector3(0f, 100f, -500f);
	}

	static void Turntable(int player, Vector3 at, RenderTexture view)
	{
		GameObject stand = new GameObject("Selector" + (player + 1));
		stand.transform.position = at;
		stand.AddComponent<RotateRider>();
		SpinnerPilots pilots = Art.Add<SpinnerPilots>("Pilots", stand.transform);
		pilots.transform.localPosition = new Vector3(-60f, 0f, 0f);
		pilots.selector = player;
		pilots.Pilots = new GameObject[4];
		string[] riders = { "Jason", "Ryan", "Zoe", "Kate" };
		for (int i = 0; i < 4; i++)
		{
			pilots.Pilots[i] = Model(pilots.transform, riders[i], -90f * i, 4, new[] { "Body", "Helmet" });
			pilots.Pilots[i].AddComponent<RiderSelector>().animSpeed = 1f;
		}
		SpinnerMotos motos = Art.Add<SpinnerMotos>("Motos", stand.transform);
		motos.transform.localPosition = new Vector3(60f, 0f, 0f);
		motos.selector = player;
		motos.Motos = new GameObject[2];
		string[] bikes = { "Trials", "Enduro" };
		for (int i = 0; i < 2; i++)
		{
			motos.Motos[i] = Model(motos.transform, bikes[i], -180f * i, 5, new[] { "Frame", "Wheels" });
			motos.Motos[i].AddComponent<MotoSelector>().animSpeed = 1f;
		}

		Camera camera = Art.Add<Camera>("Selector Camera" + (player + 1));
		camera.transform.position = at + new Vector3(0f, 80f, -300f);
		camera.targetTexture = view;
	}

	/// <summary>A rider or bike on a turntable, facing the front when the turntable is turned by -angle;
	/// its first part has two materials (livery and trim), the others one.</summary>
	static GameObject Model(Transform table, string name, float angle, int liveries, string[] parts)
	{
		GameObject model = Art.Child(table, name, Quaternion.Euler(0f, angle, 0f) * new Vector3(0f, 0f, -60f));
		foreach (string part in parts)
			Art.Child(model.transform, part, Vector3.zero).AddComponent<MeshRenderer>().sharedMaterials =
				part == parts[0] ? new[] { Art.Material(part), Art.Material(part + " Trim") } : new[] { Art.Material(part) };
		StyleControlPilot styles = model.AddComponent<StyleControlPilot>();
		styles.styles1 = new Material[liveries];
		styles.styles2 = new Material[liveries];
		for (int i = 0; i < liveries; i++)
		{
			styles.styles1[i] = Art.Material(name + " Style " + (i + 1));
			styles.styles2[i] = Art.Material(name + " Style " + (i + 1) + " Trim");
		}
		Animation idle = model.AddComponent<Animation>();
		idle.clips.Add(new AnimationClip("Idle", 2f));
		return model;
	}
}
