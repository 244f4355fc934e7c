using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: the scene registry used by Application.LoadLevel, the frames, and the commands
/// that stand for the keyboard, the mouse and the screen (frames, run, key, release, tap, mouse,
/// click, drag, type, screen, scene, quit).
/// </summary>
public static class Launcher
{
	/// <summary>Registers the scenes built in code; the first scene loaded is "Intro".</summary>
	public static void RegisterScenes()
	{
		UnityPlayer.RegisterScene("Intro", Scenes.Intro);
		UnityPlayer.RegisterScene("Game", Scenes.Game);
		UnityPlayer.RegisterScene("Settings", Scenes.Settings);
		UnityPlayer.RegisterScene("Editor", Scenes.Editor);
		UnityPlayer.RegisterScene("About", Scenes.About);
	}

	/// <summary>Prepares the player (its folders, the scenes) and loads the first scene.</summary>
	public static void Start(string firstScene = "Intro")
	{
		// Unity's player has the user's documents and desktop folders; .NET finds them only when
		// they exist.
		Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
		Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create);
		// The game opens addresses on Linux with xdg-open (AdLoader, GUISettingss); the stand-in in
		// bin/ (stubs/Desktop) prints them.
		string bin = Path.Combine(AppContext.BaseDirectory, "bin"), path = Environment.GetEnvironmentVariable("PATH") ?? "";
		if (!path.StartsWith(bin + Path.PathSeparator)) Environment.SetEnvironmentVariable("PATH", bin + Path.PathSeparator + path);
		UnityPlayer.Reset();
		RegisterScenes();
		UnityPlayer.LoadScene(firstScene);
	}

	public static void Frames(int n)
	{
		for (int i = 0; i < n && !UnityPlayer.QuitRequested; i++) UnityPlayer.Frame();
	}

	/// <summary>Runs frames until the game clock has gone on by the given seconds.</summary>
	public static void Run(float seconds)
	{
		float end = Time.time + seconds;
		int guard = 0;
		while (Time.time < end && !UnityPlayer.QuitRequested && guard++ < 1000000)
		{
			float before = Time.time;
			UnityPlayer.Frame();
			if (Time.time == before && guard > 100000) break; // the game is paused (timeScale 0)
		}
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	public static void Execute(string line, TextWriter output)
	{
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return;
		int space = line.IndexOf(' ');
		string cmd = space < 0 ? line : line.Substring(0, space);
		string rest = space < 0 ? "" : line.Substring(space + 1).Trim();
		string[] a = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		switch (cmd)
		{
			case "frames": Frames(int.Parse(rest)); break;
			case "run": Run(F(rest)); break;
			case "key": Input.PressKey(rest); break;
			case "release": Input.ReleaseKey(rest); break;
			case "tap": Input.PressKey(rest); Frames(1); Input.ReleaseKey(rest); Frames(1); break;
			case "mouse": Input.SetMousePosition(F(a[0]), F(a[1])); break;
			case "click":
				Input.SetMousePosition(F(a[0]), F(a[1]));
				Input.PressKey("mouse 0"); Frames(1);
				Input.ReleaseKey("mouse 0"); Frames(1);
				break;
			case "drag":
				Input.SetMousePosition(F(a[0]), F(a[1]));
				Input.PressKey("mouse 0"); Frames(1);
				for (int i = 1; i <= 10; i++)
				{
					Input.SetMousePosition(Mathf.Lerp(F(a[0]), F(a[2]), i / 10f), Mathf.Lerp(F(a[1]), F(a[3]), i / 10f));
					Frames(1);
				}
				Input.ReleaseKey("mouse 0"); Frames(1);
				break;
			case "type": Input.TypeText(rest); Frames(1); break;
			case "screen":
				output.WriteLine("-- screen (" + Application.loadedLevelName + ", t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ")");
				foreach (GUI.DrawCommand d in GUI.LastFrame) output.WriteLine(d);
				break;
			case "scene":
				output.WriteLine("-- scene " + Application.loadedLevelName);
				foreach (GameObject go in UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(g => g.transform.parent == null))
					PrintTree(go.transform, 0, output);
				break;
			case "quit": Application.Quit(); UnityPlayer.Frame(); break;
			default: output.WriteLine("unknown command: " + cmd); break;
		}
		output.Flush();
	}

	static void PrintTree(Transform t, int depth, TextWriter output)
	{
		if (!t.gameObject.activeInHierarchy) return;
		Vector3 p = t.position;
		output.WriteLine(new string(' ', depth * 2) + t.name + " (" + p.x.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.y.ToString("0.0", CultureInfo.InvariantCulture) + ", " + p.z.ToString("0.0", CultureInfo.InvariantCulture) + ")");
		foreach (Transform c in t) PrintTree(c, depth + 1, output);
	}
}
