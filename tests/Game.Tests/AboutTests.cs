/*
 * Drives the game through GameRun from the intro into the About screen and checks key-code entry,
 * the server's ad, the shell opener, the Settings download offer and a store intro. GoToAbout
 * records the error count on arrival, so each test counts only errors raised from About on.
 * Several tests chain two runs: the second passes keepHome to read what the first left on disk,
 * and withServer false shows that cached data is used without the server.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AboutTests
{
	/// <summary>
	/// Error count on reaching About; only GoToAbout sets it, so a test must call GoToAbout before
	/// comparing against it.
	/// </summary>
	int errorsBeforeAbout;

	/// <summary>From the intro to Game, then to About with the navigation bar as a player does (pause, right to About, A).</summary>
	void GoToAbout(GameRun run)
	{
		run.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
		run.Do("tap escape");
		// Escape opens the pause bar, and three steps right select About (two lead to Editor), so
		// a change to the bar's order changes this count.
		run.Do("tap right"); run.Do("tap right"); run.Do("tap right");
		run.Do("tap space");
		Assert.Equal("About", Application.loadedLevelName);
		Assert.False(GUISettingss.ps3);
		errorsBeforeAbout = UnityPlayer.Errors.Count; // the Game scene's are not this test's
	}

	/// <summary>
	/// A long email expects the refusal text as the intro's first label; the short one expects an
	/// empty label because no check runs.
	/// </summary>
	[Theory]
	[InlineData("rider@example.org", "Email or KeyCode is not correct.")]
	[InlineData("a@b.co", "")] // six characters or fewer: nothing is checked, the game stays locked
	public void KeyCodeSavedInAboutIsCheckedAtTheNextStartAndRefused(string email, string message)
	{
		using (GameRun run = new GameRun())
		{
			GoToAbout(run);
			// In order, the three clicks select the email field, select the key-code field and
			// save.
			run.Do("click 700 600");
			run.Do("type " + email);
			run.Do("click 700 550");
			run.Do("type ABCD-1234-EF56-7890");
			run.Do("click 700 495");
			Assert.Contains(GUI.LastFrame, d => d.text == "Saved. The key code is checked at the next start.");
			Assert.Equal(errorsBeforeAbout, UnityPlayer.Errors.Count);
		}
		// keepHome reuses the first run's home, so this intro reads the saved email and code from
		// disk.
		using (GameRun next = new GameRun(keepHome: true))
		{
			next.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
			// GameRun restores every static from its snapshot on construction, so these values can
			// only come from the saved data.
			Assert.Equal(email, PlayIntroSound.theemail);
			Assert.Equal("ABCD-1234-EF56-7890", PlayIntroSound.thecode);
			// GUI.LastFrame is still the intro's last frame; its first label is the message.
			Assert.Equal(message, GUI.LastFrame.First(d => d.kind == "Label").text);
			Assert.False(GUIAbout.unlocked);
		}
	}

	[Fact]
	public void AdComesFromTheServerIsCachedUsedOfflineAndOpensItsAddress()
	{
		// The game's ad cache folder, which the first run must fill from the server.
		string ads = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
		string opened = Path.Combine(TestHome.Root, "opened.txt");
		Color shown;
		using (GameRun run = new GameRun())
		{
			GoToAbout(run);
			// Single fails unless exactly one jpg was cached.
			string image = Path.GetFileName(Directory.GetFiles(ads, "*.jpg").Single());
			Assert.Equal(File.ReadAllBytes(Path.Combine(run.Server.WwwRoot, "Motorbike/Ads", image)), File.ReadAllBytes(Path.Combine(ads, image)));
			// The 2x2 size is only a start; LoadImage resizes the texture to the decoded image.
			Texture2D served = new Texture2D(2, 2);
			served.LoadImage(File.ReadAllBytes(Path.Combine(ads, image)));
			// Pixel (4, 4) serves as a sample of what the Ad object's second material shows.
			shown = AdImage().GetPixel(4, 4);
			Assert.Equal(served.GetPixel(4, 4), shown);

			// The finally clears the log variable even if the click throws, so later runs do not
			// write to this file.
			Environment.SetEnvironmentVariable("XDG_OPEN_LOG", opened);
			try { run.Do("click 640 192"); }
			finally { Environment.SetEnvironmentVariable("XDG_OPEN_LOG", null); }
			// ads.txt lines read "image|address"; the second field of this image's line is the
			// address the click must open.
			string address = File.ReadAllLines(Path.Combine(ads, "ads.txt")).Single(l => l.StartsWith(image + "|")).Split('|')[1];
			Assert.Equal("OpenURL " + address + "\n", File.ReadAllText(opened));
			Assert.Equal(errorsBeforeAbout, UnityPlayer.Errors.Count);
		}
		// No server but the same home: the ad must come from the cache and show the same sample
		// pixel.
		using (GameRun offline = new GameRun(withServer: false, keepHome: true))
		{
			GoToAbout(offline);
			Assert.Equal(shown, AdImage().GetPixel(4, 4));
			Assert.Equal(errorsBeforeAbout, UnityPlayer.Errors.Count);
		}
	}

	[Fact]
	public void TheOpenerNeitherWaitsForInputNorStopsOnAFullErrorStream()
	{
		// cat ends only when its input closes, then 200000 bytes go to standard error before
		// "opened" reaches standard output; the call returns only if the child's input is closed
		// and its error stream is read.
		var call = System.Threading.Tasks.Task.Run(() => Shell.shell("sh", "-c \"cat; head -c 200000 /dev/zero >&2; echo opened\""));
		// Wait returns false after 20000 ms, failing the test rather than hanging it.
		Assert.True(call.Wait(20000), "the call returns");
		Assert.Equal("opened\n", call.Result);
	}

	static Texture2D AdImage() { return (Texture2D)GameObject.Find("Ad").renderer.materials[1].mainTexture; }

	[Fact]
	public void MatchingVersionOffersNoDownloadInSettingsOutsideVR()
	{
		// The Settings screen as drawn outside VR mode (the Rift build never enters it so), with blank art.
		UnityPlayer.RegisterScene("SettingsOutsideVR", () =>
		{
			GameObject gui = new GameObject("GUI");
			GUINavegation nav = Art.Blanks(gui.AddComponent<GUINavegation>());
			GUISettingss settings = Art.Blanks(gui.AddComponent<GUISettingss>());
			// Settings reaches the navigation bar through this field.
			settings.guiNav = nav;
		});
		using (GameRun run = new GameRun())
		{
			run.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
			// The local major version equals the published one, so no download should be offered.
			Assert.Equal(PlayIntroSound.mayorversion, PlayIntroSound.publmayorversion); // "40", fetched from the server
			// Set before the scene loads, so its first frames draw outside VR.
			GUISettingss.ps3 = false;
			Application.LoadLevel("SettingsOutsideVR");
			run.Do("frames 1");
			int errors = UnityPlayer.Errors.Count; // the Game scene's first frame is not this test's
			run.Do("frames 2");
			Assert.Equal(errors, UnityPlayer.Errors.Count);
			Assert.Contains(GUI.LastFrame, d => d.text == "Check & Login");
			Assert.DoesNotContain(GUI.LastFrame, d => d.text == "Download New Version");
		}
	}

	[Fact]
	public void AppStoreIntroWithLiteStaysLocked()
	{
		UnityPlayer.RegisterScene("AppStoreIntro", () =>
		{
			GameObject intro = new GameObject("Intro");
			intro.AddComponent<AudioSource>().clip = Art.Clip("IntroSound", 4f);
			intro.audio.playOnAwake = false;
			cj player = intro.AddComponent<cj>();
			player.MyVideoTexture = Art.Movie("IntroMovie", 4f);
			player.skinPS3 = Art.Skin("skinPS3");
			// Both lite and ps3 are set to model the store build.
			player.lite = true;
			player.ps3 = true;
			intro.AddComponent<Splash>().tracks = Scenes.BundledTracks();
			GameObject downloader = new GameObject("TrackDownloader");
			downloader.AddComponent<TrackDownloader>();
			downloader.AddComponent<TrackRepository>();
			new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
		});
		using (GameRun run = new GameRun(firstScene: "AppStoreIntro"))
		{
			run.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
			Assert.True(GUISettingss.lite);
			Assert.True(GUIAbout.macappstore);
			Assert.False(GUIAbout.unlocked);
		}
	}
}
