/*
 * Rides bundled tracks through the game. The tests check that a crash respawns the rider at the
 * last checkpoint, and that a finish stores the best time both locally and on the server and shows
 * it at the next start. They also check that reaching point 22 of the eleventh track loads About
 * with nothing unlocked, whether the track was reached from the tenth or saved as the starting
 * track.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class RidingTests
{
	/// <summary>
	/// Reads a TrackObstacle's three position floats as x, y and z.
	/// </summary>
	static Vector3 At(TrackObstacle o) { return new Vector3(o.position[0], o.position[1], o.position[2]); }

	[Fact]
	public void CrashAfterACheckpointRespawnsThere()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			GameObject checkpoint = GameObject.Find("Checkpoint0");
			GameRun.Carry(bike, checkpoint.transform.position);
			run.Run(1);
			// checkpoints is a UnityScript Array; ToBuiltin turns it into an object array so xUnit
			// can compare it.
			Assert.Equal(new object[] { "Checkpoint0" }, GUISettingss.checkpoints.ToBuiltin(typeof(object)));
			Assert.Equal(checkpoint.transform.position, GUISettingss.checkpoint);

			run.Do("tap r");
			Assert.True(GUISettingss.isPilotCrashed);
			Assert.NotNull(GameObject.Find("Moto_Static(Clone)"));
			run.RunUntil(() => !GUISettingss.isPilotCrashed, 10, "respawn");
			GameObject reborn = GameObject.Find("Moto(Clone)");
			// Respawning creates a new bike object instead of moving the old one.
			Assert.NotSame(bike, reborn);
			Assert.Equal(checkpoint.transform.position.x, reborn.transform.position.x, 1);
			Assert.Null(GameObject.Find("Moto_Static(Clone)"));
			// After respawn exactly one rider animation controller remains.
			Assert.Single(Object.FindObjectsOfType(typeof(RiderAnimControl)));
			run.Ride();
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void FinishKeepsTheBestTimeForTheNextStart()
	{
		float best;
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			run.Run(12);
			GameRun.Carry(bike, GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			Assert.True(GUISettingss.isEndReached);
			Assert.Equal(1, EndSensor.winner);
			string message = GUI.LastFrame.Select(d => d.text).First(t => t.StartsWith("Track Completed"));
			Assert.StartsWith("Track Completed\n\nNew best time: 00:0", message);
			// The entry at index 1 is a '|'-separated string whose second field holds the time.
			best = float.Parse(((string)GUISettingss.trackTimeList[1]).Split('|')[1]);
			Assert.InRange(best, 1f, 3f);
			// The server's stored best time for the track matches the local one to three decimals.
			Assert.Equal(best, run.Server.State.GetBestTime("01_-_Basics_Bumps").Value, 3);
			run.Do("quit");
		}
		using (GameRun next = new GameRun(keepHome: true))
		{
			next.Ride();
			// The next start shows the best time as GameGUI.FormatTime renders it.
			Assert.Contains(GUI.LastFrame, d => d.text == new GameGUI().FormatTime(best));
		}
	}

	[Fact]
	public void TheEleventhTrackSendsTheLockedPlayerToAbout()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			// With listIndex set to 9, the end menu's next-track action leads to the eleventh
			// track, as the wait below expects.
			GUISettingss.listIndex = 9;
			GameRun.Carry(bike, GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			run.Do("tap right");
			run.Do("tap space");
			run.RunUntil(() => GUISettingss.track != null && GUISettingss.track.trackName == "11_-_Tesla_Towers", 30, "the eleventh track");
			Assert.Equal("Game", Application.loadedLevelName);
			// Carrying the bike 40 above track point 22 is what triggers the lock in both tests.
			GameRun.Carry(run.Ride(), GUISettingss.currentTrackPoints[22] + Vector3.up * 40);
			run.RunUntil(() => Application.loadedLevelName == "About", 10, "the lock");
			Assert.False(GUIAbout.unlocked);
		}
	}

	[Fact]
	public void TheKeptEleventhTrackIsLockedAtTheNextStart()
	{
		TestHome.Fresh();
		PlayerPrefs.SetString("Track", "11 - Tesla Towers");
		// Saves the eleventh track as the starting choice, so the game opens straight onto it.
		PlayerPrefs.SetInt("TrackType", 0);
		using (GameRun run = new GameRun(keepHome: true))
		{
			GameRun.Carry(run.Ride(), GUISettingss.currentTrackPoints[22] + Vector3.up * 40);
			Assert.Equal("11_-_Tesla_Towers", GUISettingss.track.trackName);
			run.RunUntil(() => Application.loadedLevelName == "About", 10, "the lock");
			Assert.False(GUIAbout.unlocked);
		}
	}
}
