using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ReplayTests
{
	[Fact]
	public void ARideIsPlayedBackAndARestartRecordsAfresh()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			Input.PressKey("up");
			var ridden = new List<KeyValuePair<float, Vector3>>();
			for (int i = 0; i < 20; i++)
			{
				run.Run(0.5f);
				ridden.Add(new KeyValuePair<float, Vector3>(Time.time - Recorder.Instance.StartTime, bike.transform.position));
			}
			Input.ReleaseKey("up");
			run.Run(1);
			run.Do("tap r");
			float crashTime = Time.time - Recorder.Instance.StartTime;
			run.RunUntil(() => !GUISettingss.isPilotCrashed, 10, "respawn");
			bike = GameObject.Find("Moto(Clone)");
			GameRun.Carry(bike, GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			Assert.True(GUISettingss.isEndReached);

			run.Do("tap right");
			run.Do("tap left");
			run.Do("tap space"); // Replay
			Assert.True(GUISettingss.isOnReplay);
			run.RunUntil(() => Recorder.Instance.IsPlayback, 3, "playback");
			float start = Recorder.Instance.StartTime;
			bool crashedBikeSeen = false;
			foreach (KeyValuePair<float, Vector3> sample in ridden)
			{
				run.RunUntil(() => Time.time - start >= sample.Key, 30, "sample time");
				Assert.True(Vector3.Distance(sample.Value, bike.transform.position) < 40f, sample.Key + ": " + sample.Value + " vs " + bike.transform.position);
				crashedBikeSeen |= GameObject.Find("Moto_Static(Clone)") != null;
			}
			Assert.False(crashedBikeSeen);
			run.RunUntil(() => GameObject.Find("Moto_Static(Clone)") != null, 10, "the crashed bike at the crash time");
			Assert.InRange(Time.time - start, crashTime - 1, crashTime + 1);
			run.RunUntil(() => Recorder.Instance.IsPlaybackEnded, 60, "the end of the replay");

			run.Do("tap left");
			run.Do("tap left");
			run.Do("tap space"); // Restart
			run.Ride();
			Assert.False(GUISettingss.isOnReplay);
			Assert.True(Recorder.Instance.IsRecording);
			Assert.Equal(GUISettingss.currentTrackPoints[0].x, GameObject.Find("Moto(Clone)").transform.position.x, 1);
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
