/*
 * Checks that the intro copies the 12 bundled tracks, creates the custom folder, fetches the
 * online and ps3 track lists, caches the online list and loads Game locked. With the server down,
 * a second run must use and keep the cached list.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class IntroTests
{
	/// <summary>
	/// Swaps "Original Tracks" in the track directory path for a sibling folder; with "Original
	/// Tracks" the path is unchanged.
	/// </summary>
	static string Dir(string which) { return new Track().GetDirectoryPath().Replace("Original Tracks", which); }

	[Fact]
	public void IntroCopiesTracksFetchesListsAndLoadsGame()
	{
		using (GameRun run = new GameRun())
		{
			run.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");

			Assert.Equal(12, Directory.GetFiles(Dir("Original Tracks"), "*.trk").Length);
			Assert.True(Directory.Exists(Dir("Custom Tracks")));
			Assert.Equal(new[] { "Online Hills", "Dune Jumper" }, GUISettingss.onlineTrackList);
			Assert.Equal(new[] { "Rift Bumps", "Rift Woods" }, GUISettingss.ps3TrackList);
			Assert.Equal("01 - Basics Bumps", GUISettingss.trackList[0]);
			Assert.Contains("Dune_Jumper.trk|Kenji", File.ReadAllText(Path.Combine(Dir("Online Tracks"), "tracks.txt")));
			Assert.False(GUIAbout.unlocked);
			Assert.Equal("7.2.0.0 for Oculus Rift", PlayIntroSound.publishedversion);
		}
	}

	[Fact]
	public void WithTheServerDownTheCachedListIsUsed()
	{
		// The first run fills the cache; its contents are read between the runs.
		using (GameRun first = new GameRun())
			first.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
		string cache = File.ReadAllText(Path.Combine(Dir("Online Tracks"), "tracks.txt"));

		using (GameRun second = new GameRun(withServer: false, keepHome: true))
		{
			second.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
			Assert.Equal(new[] { "Online Hills", "Dune Jumper" }, GUISettingss.onlineTrackList);
			Assert.Equal(cache, File.ReadAllText(Path.Combine(Dir("Online Tracks"), "tracks.txt")));
		}
	}
}
