/*
 * Loads the default track and checks that the level matches its Track data, places the bike and
 * camera at the start, runs the timer while riding, and resets both after a crash before any
 * checkpoint.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameSceneTests
{
	[Fact]
	public void DefaultTrackLevelIsBuiltAndTimed()
	{
		using (GameRun run = new GameRun())
		{
			run.RunUntil(() => GUISettingss.isCameraReady, 90, "camera at the bike");
			Track track = GUISettingss.track;
			Assert.Equal("01_-_Basics_Bumps", track.trackName);
			Assert.Equal(track.trackLine, GUISettingss.currentTrackPoints);
			for (int i = 0; i < track.obstacles.Count; i++)
			{
				// Each placed obstacle is named after its track entry plus its index, such as
				// "Box0".
				GameObject placed = GameObject.Find(track.obstacles[i].name + i);
				Assert.Equal(new Vector3(track.obstacles[i].position[0], track.obstacles[i].position[1], track.obstacles[i].position[2]), placed.transform.position);
			}
			Vector3 bike = GameObject.Find("Moto(Clone)").transform.position;
			Assert.Equal(track.trackLine[0].x, bike.x, 1);
			// The camera must stand at least 300 units behind the track plane.
			Assert.True(GameObject.Find("Main Camera").transform.position.z <= -300f);

			Input.PressKey("up");
			run.Run(3);
			Input.ReleaseKey("up");
			string timer = GUI.LastFrame.Select(d => d.text).First(t => t.StartsWith("00:"));
			Assert.NotEqual("00:00:00", timer);

			Assert.Equal(0, GUISettingss.checkpoints.length);
			Assert.True(GameObject.Find("Moto(Clone)").transform.position.x > bike.x + 100);
			run.Do("tap r"); // a crash before any checkpoint: the camera flies back to the start and the time starts again
			run.RunUntil(() => !GUISettingss.isPilotCrashed, 10, "respawn");
			// Right after respawn the camera is not ready, since it is flying back to the start.
			Assert.False(GUISettingss.isCameraReady);
			run.RunUntil(() => GUI.LastFrame.Any(d => d.text == "00:00:00"), 10, "the timer reset");
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
