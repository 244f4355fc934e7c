using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The scenes, built in code with what the scripts look up or are given in the inspector.
/// </summary>
public static partial class Scenes
{
	/// <summary>The tracks bundled with the game (Data/Tracks/*.trk), as text assets named after their files.</summary>
	public static TextAsset[] BundledTracks()
	{
		string dir = Path.Combine(Application.dataPath, "Tracks");
		return Directory.GetFiles(dir, "*.trk").OrderBy(f => f)
			.Select(f => new TextAsset(Path.GetFileNameWithoutExtension(f), File.ReadAllBytes(f))).ToArray();
	}

	public static void Intro()
	{
		GameObject intro = new GameObject("Intro");
		AudioSource sound = intro.AddComponent<AudioSource>();
		sound.clip = Art.Clip("IntroSound", 4f);
		sound.playOnAwake = false;
		PlayIntroSound player = intro.AddComponent<PlayIntroSound>();
		player.MyVideoTexture = Art.Movie("IntroMovie", 4f);
		player.skinrest = Art.Skin("skinrest");
		player.skinPS3 = Art.Skin("skinPS3");
		player.ps3 = true; // the Oculus Rift build
		intro.AddComponent<Splash>().tracks = BundledTracks();

		GameObject downloader = new GameObject("TrackDownloader");
		downloader.AddComponent<TrackDownloader>();
		downloader.AddComponent<TrackRepository>();

		new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
	}
}
