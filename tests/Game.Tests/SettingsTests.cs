/*
 * Drives the Settings scene by tapping keys, the way a player would. The first test picks rider,
 * bike and colours, downloads an online track and sets options. It checks that the choices reach
 * the Game scene and survive a restart that keeps the same home. The second shows online tracks
 * being downloaded, rated, cached, fetched again when the cache is spoilt, and read back from the
 * cache without a server. The third covers pause, keyboard and pad navigation, and the lobby
 * object across scenes. ChooseOnline assumes the bar was left on the track type by GoToSettings.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SettingsTests
{
	/// <summary>
	/// This is the folder where downloaded online tracks are cached; the tests compare files there
	/// with the served ones.
	/// </summary>
	static string OnlineDir { get { return new Track().GetOfflineDirectoryPath(); } }

	static void Keys(GameRun run, params string[] keys)
	{
		// Each key is a separate tap, so one call can walk a whole path through a menu.
		foreach (string k in keys) run.Do("tap " + k);
	}

	/// <summary>From the intro to Game, then to Settings with the pause menu (Menu, right, Brake); then
	/// to the rider panel and on to the track type (left, Brake, right).</summary>
	static void GoToSettings(GameRun run)
	{
		// The pause menu only opens once Game has loaded, so this waits up to 60 for the intro to
		// finish.
		run.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
		Keys(run, "escape", "right", "space");
		Assert.Equal("Settings", Application.loadedLevelName);
		Keys(run, "left", "space");
	}

	/// <summary>The track type (navRef 3) down to Online, and the first online track shown.</summary>
	static void ChooseOnline(GameRun run)
	{
		Keys(run, "right", "down");
		// The first online track loads asynchronously, so the test waits for the flag instead of a
		// fixed time.
		run.RunUntil(() => GUISettingss.isOnlineTrackLoaded, 30, "first online track shown");
	}

	/// <summary>
	/// The thumbnail is the one texture drawn 245 wide in the last frame; Single throws if there
	/// are none or several.
	/// </summary>
	static Texture2D Thumbnail() { return (Texture2D)GUI.LastFrame.Single(d => d.kind == "Texture" && d.rect.width == 245).image; }

	/// <summary>
	/// Loads a cached online track and decodes its image bytes. LoadImage resizes the 2 × 2
	/// placeholder texture to the image's size.
	/// </summary>
	static Color[] TrackImage(string name)
	{
		Track track = new Track(name, Track.ONLINE_TYPE);
		Assert.True(track.LoadOfflineTrack());
		Texture2D image = new Texture2D(2, 2);
		image.LoadImage(track.imageData);
		return image.GetPixels();
	}

	static string Material(string path) { return GameObject.Find(path).renderer.material.name; }

	[Fact]
	public void ChoicesReachTheGameAndAreKeptAtTheNextStart()
	{
		using (GameRun run = new GameRun())
		{
			GoToSettings(run);
			// Rider, Outfit and Bike once each, Color twice: the turntable turns to Zoe and the Enduro, liveries 2 and 3.
			Keys(run, "space", "down", "space", "down", "space", "down", "space", "space");
			// Both turntables are checked to two decimal places.
			Assert.Equal(180f, GameObject.Find("Selector1/Pilots").transform.localEulerAngles.y, 2);
			Assert.Equal(180f, GameObject.Find("Selector1/Motos").transform.localEulerAngles.y, 2);
			Assert.Equal("Zoe Style 2", Material("Selector1/Pilots/Zoe/Helmet"));
			Assert.Equal("Enduro Style 3", Material("Selector1/Motos/Enduro/Wheels"));
			ChooseOnline(run);
			Keys(run, "right", "down"); // Dune Jumper
			run.RunUntil(() => GUISettingss.isOnlineTrackLoaded, 30, "Dune Jumper downloaded");
			Keys(run, "right", "down", "right", "down", "right", "down"); // terrain, sounds, music
			Keys(run, "right", "space", "down", "space", "down", "space", "down", "space"); // the four options
			Keys(run, "left", "left", "left", "left", "space"); // back to the track list, and play it

			run.RunUntil(() => GUISettingss.isCameraReady, 90, "camera at the bike");
			Assert.Equal("Dune_Jumper", GUISettingss.track.trackName);
			Assert.True(GameObject.Find("WindPath").activeSelf); // terrain 2, Fall (the track's is 1); faster render off
			// Night mode is recognised by four lamp posts in the scene.
			Assert.Equal(4, Object.FindObjectsOfType(typeof(Transform)).Count(t => t.name == "LightPost(Clone)")); // night mode
			Assert.Equal("Rider Style 2", Material("Moto(Clone)/Rider/CADERA"));
			Assert.Equal("Bike Style 3", Material("Moto(Clone)/TRIAL"));
			Assert.True(GameObject.Find("Moto(Clone)/Rider").animation.IsPlaying("HandFem"));
			// The rider's static bike must be the same object as the recorder's bikes[1].
			Assert.Same(Recorder.Instance.bikes[1], GameObject.Find("Moto(Clone)/Rider").GetComponent<RiderAnimControl>().staticBike);
			// 0.95 × 0.2 = 0.19, checked to three decimals.
			Assert.Equal(0.95f * 0.2f, Camera.main.audio.volume, 3);
			Assert.True(GUISettingss.classicControl);
			Assert.Empty(UnityPlayer.Errors);
			GUIQuabetix.username = "Kenji";
			GUIQuabetix.password = "secret"; // as typed at a login
			run.Do("quit");
		}
		using (GameRun next = new GameRun(keepHome: true))
		{
			next.RunUntil(() => GUISettingss.isCameraReady, 90, "camera at the bike");
			Assert.Equal("Dune_Jumper", GUISettingss.track.trackName);
			// Style indices are zero-based, so liveries 2 and 3 are stored as 1 and 2.
			Assert.Equal(new[] { 2, 3 }, GUISettingss.pilot);
			Assert.Equal(new[] { 1, 1 }, GUISettingss.bike);
			Assert.Equal(new[] { 1, 0 }, GUISettingss.riderStyle);
			Assert.Equal(new[] { 2, 0 }, GUISettingss.bikeStyle);
			Assert.Equal(2, GUISettingss.selectedTerrain);
			Assert.Equal(0.95f, GUISettingss.volumeFX, 3);
			// 0.475 is half of 0.95.
			Assert.Equal(0.475f, GUISettingss.volumeBG, 3);
			Assert.True(GUISettingss.nightMode);
			Assert.False(GUISettingss.showInstructions);
			Assert.False(GUISettingss.fasterRender);
			Assert.Equal("Kenji", GUIQuabetix.username);
			Assert.Equal("Password", GUIQuabetix.password); // the field's hint: the password is not kept
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void OnlineTrackIsDownloadedRatedCachedAndShownFromTheCacheOffline()
	{
		string cached = Path.Combine(OnlineDir, "Dune_Jumper.trk");
		using (GameRun run = new GameRun())
		{
			// The ratings are seeded before the scene asks for them: 4 and 5 average to 4.5.
			run.Server.State.AddRating("Dune_Jumper", 4);
			run.Server.State.AddRating("Dune_Jumper", 5);
			GoToSettings(run);
			ChooseOnline(run);
			Assert.Contains(GUI.LastFrame, d => d.text == "by: Marta");
			Assert.Equal(TrackImage("Online_Hills"), Thumbnail().GetPixels());

			Keys(run, "right", "down");
			// Waits for both the track and its rating, because they arrive separately.
			run.RunUntil(() => GUISettingss.isOnlineTrackLoaded && !GUIObject().isDownloadingRating, 30, "Dune Jumper and its rating");
			byte[] served = File.ReadAllBytes(Path.Combine(run.Server.WwwRoot, "Motorbike/Tracks/Dune_Jumper.trk"));
			// The cached file must be byte for byte the same as the served one.
			Assert.Equal(served, File.ReadAllBytes(cached));
			Assert.Contains(GUI.LastFrame, d => d.text == "by: Kenji");
			Assert.Equal(TrackImage("Dune_Jumper"), Thumbnail().GetPixels());
			// The rating stars are recognised as the draws 16 wide.
			Assert.Equal(new[] { "[fullstar]", "[fullstar]", "[fullstar]", "[fullstar]", "[halfstar]" },
				GUI.LastFrame.Where(d => d.rect.width == 16).Select(d => d.text)); // 4.5 from two ratings

			// Spoils the cached copy, so the reload can only pass if the track is fetched again.
			File.WriteAllText(cached, "spoilt");
			run.Do("tap r"); // downloads it again
			run.RunUntil(() => GUISettingss.isOnlineTrackLoaded, 30, "downloaded again");
			Assert.Equal(served, File.ReadAllBytes(cached));
			Assert.Empty(UnityPlayer.Errors);
			run.Do("quit");
		}
		// Without a server, anything shown here can only come from the cache written above.
		using (GameRun offline = new GameRun(withServer: false, keepHome: true))
		{
			offline.RunUntil(() => GUISettingss.isCameraReady, 90, "camera at the bike");
			Assert.Equal("Dune_Jumper", GUISettingss.track.trackName); // the saved choice, from the cache
			GoToSettings(offline);
			Keys(offline, "right", "right", "down");
			offline.Run(1);
			Assert.Contains(GUI.LastFrame, d => d.text == "by: Kenji");
			Assert.Equal(TrackImage("Dune_Jumper"), Thumbnail().GetPixels());
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	static GUISettingss GUIObject() { return GameObject.Find("GUI").GetComponent<GUISettingss>(); }

	[Fact]
	public void PauseMutesAndSlowsAndTheBarMovesBetweenGameAndSettingsWithKeysAndPad()
	{
		using (GameRun run = new GameRun())
		{
			run.RunUntil(() => GUISettingss.isCameraReady, 90, "camera at the bike");
			run.Do("tap escape");
			Assert.True(GUINavegation.paused);
			// Pausing slows time to 0.5 and mutes every audio source; unpausing restores the run's
			// speed of 6.
			Assert.Equal(0.5f, Time.timeScale);
			Assert.All(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), a => Assert.True(a.mute));
			run.Do("tap escape");
			Assert.Equal(6f, Time.timeScale);
			Assert.All(Object.FindObjectsOfType(typeof(AudioSource)).Cast<AudioSource>(), a => Assert.False(a.mute));

			// The pad: Y pauses, the D-pad moves right to Settings, A goes there.
			MasterServer.ipAddress = null;
			Network.connectionTesterPort = 0;
			Input.SetJoystickNames("Pad");
			Keys(run, "joystick 1 button 3", "joystick 1 button 12", "joystick 1 button 0");
			Assert.Equal("Settings", Application.loadedLevelName);
			// Using the pad sets the ps3 flag.
			Assert.True(GUISettingss.ps3);
			run.RunUntil(() => MasterServer.ipAddress != null, 10, "the lobby's servers.txt read");
			Assert.Equal(10737, Network.connectionTesterPort);

			Keys(run, "escape", "left", "space");
			Assert.Equal("Game", Application.loadedLevelName);
			Assert.NotNull(GameObject.Find("ConnectedGUI")); // the lobby is kept across scenes, renamed
			Keys(run, "escape", "right", "space");
			Assert.Equal("Settings", Application.loadedLevelName);
			Assert.Null(GameObject.Find("ConnectedGUI")); // and ends when Settings comes back
			// After the return to Settings, exactly one GUIQuabetix exists.
			Assert.Single(Object.FindObjectsOfType(typeof(GUIQuabetix)));
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
