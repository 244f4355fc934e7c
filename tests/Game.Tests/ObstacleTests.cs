/*
 * Builds a scene that holds every obstacle prefab side by side and makes every other one dynamic.
 * It then runs them through a stretch of editing and a stretch of play, and in the Game scene also
 * a replay. The test fails on any logged script error. A second test rides a bundled track and
 * checks that the last plank of the generated bridge ends near its far pillar.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ObstacleTests
{
	/// <summary>
	/// The test asserts that the prefab names equal this list in this order, so Place indices and
	/// the TeslaCoil lookup both rely on it.
	/// </summary>
	static readonly string[] Names = { "Checkpoint", "Box", "Tire", "Rock", "Car", "Bus", "Flipper", "Lift", "Elevator", "Guillotine", "Spikes",
		"TeslaCoil", "Threadmill", "Bridge", "Dynamite", "Barrel", "Gas", "Firework", "Strobe", "Geyser", "Mine" };

	/// <summary>
	/// Spaces obstacles 190 apart along x, starting at -2000, all at height 300. For example, index
	/// 11 (TeslaCoil) lands at x = -2000 + 2090 = 90.
	/// </summary>
	static Vector3 Place(int i) { return new Vector3(-2000 + 190 * i, 300, 0); }

	/// <summary>Every obstacle, static and dynamic, runs through editing, a minute of play and (in the game) a replay without a script error.</summary>
	[Theory]
	[InlineData("Game")]
	[InlineData("Editor")]
	public void EveryObstacleRuns(string scene)
	{
		UnityPlayer.Reset();
		GameObject[] prefabs = null;
		// The callback only runs when LoadScene is called, so prefabs stays null until the
		// LoadScene call below.
		UnityPlayer.RegisterScene(scene, () =>
		{
			prefabs = Scenes.ObstaclePrefabs();
			new GameObject("Recorder").AddComponent<Recorder>();
			TerrainControl terrains = Scenes.Terrains(prefabs);
			terrains.obstacleSounds = new[] { Art.Clip("Hit0"), Art.Clip("Hit1"), Art.Clip("Hit2"), Art.Clip("Hit3") };
			terrains.obstaclesMaterials = new[] { Art.Material("Obstacle0"), Art.Material("Obstacle1"), Art.Material("Obstacle2"), Art.Material("Obstacle3") };
			new GameObject("Fireworks").AddComponent<RecordedFirework>();
			new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
			// what the Tesla coil aims at (the bike is not part of this test)
			Art.Child(new GameObject("Moto(Clone)").transform, "COM", Place(System.Array.IndexOf(Names, "TeslaCoil")) + Vector3.up * 30);
		});
		try
		{
			UnityPlayer.LoadScene(scene);
			GUISettingss.checkpoints = new UnityScript.Lang.Array();
			GUISettingss.checkpoints2 = new UnityScript.Lang.Array();
			GUISettingss.canPlay = true;
			Time.timeScale = 6;
			// Select keeps the prefab index, so placed[i] is the instance of prefabs[i], standing
			// at Place(i).
			GameObject[] placed = prefabs.Select((p, i) => (GameObject)Object.Instantiate(p, Place(i), Quaternion.identity)).ToArray();
			Assert.Equal(Names, prefabs.Select(p => p.name));
			// Even indices are dynamic and odd ones static, so each kind of obstacle is exercised
			// in one of the two modes.
			for (int i = 0; i < placed.Length; i++) placed[i].GetComponent<TrackElementControl>().isDynamic = i % 2 == 0;
			// This stretch runs before the play flags are set, so the obstacles first run in their
			// editing state.
			Launcher.Run(2);

			// The play flags are raised before recording starts, so the recording covers only the
			// play stretch.
			GUISettingss.isPlayStarted = GUISettingss.isCameraReady = true;
			Recorder.Instance.StartRecording();
			Launcher.Run(60);
			if (scene == "Game")
			{
				Recorder.Instance.StopRecording();
				GUISettingss.isOnReplay = true;
				Recorder.Instance.StartPlayback(true);
				Launcher.Run(10);
			}

			Assert.Empty(UnityPlayer.Errors);
		}
		finally
		{
			// Resetting these static flags in finally keeps play and replay state from a failing
			// run out of the tests that follow.
			GUISettingss.isPlayStarted = GUISettingss.isCameraReady = GUISettingss.canPlay = GUISettingss.isOnReplay = false;
			Moto2.engineOn = true;
			UnityPlayer.Reset();
		}
	}

	[Fact]
	public void TheBridgeReachesItsFarPillar()
	{
		TestHome.Fresh();
		PlayerPrefs.SetString("Track", "04 - Wood Coaster");
		using (GameRun run = new GameRun(keepHome: true))
		{
			run.Ride();
			Transform pointB = GameObject.Find("Bridge1/PillarB/PointB").transform;
			// The plank with the greatest x under PillarA is taken as the last one. Its local
			// point (0, 0, 1) is treated as its far end and must lie within 5 of PointB.
			Transform last = GameObject.Find("Bridge1/PillarA/PointA").GetComponentsInChildren<Transform>().Where(t => t.name == "Plank(Clone)").OrderBy(t => t.position.x).Last();
			Assert.True(Vector3.Distance(last.TransformPoint(0, 0, 1), pointB.position) < 5, "the last plank ends at " + last.TransformPoint(0, 0, 1) + ", PointB is at " + pointB.position);
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
