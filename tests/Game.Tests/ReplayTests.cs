/*
 * Checks that a ride is played back as it happened and that the game moves on cleanly after the
 * replay. The first test samples bike and camera positions against the recorder clock, crashes,
 * respawns, reaches the finish and replays. It then restarts and checks that a fresh recording
 * begins at the first track point. The second test records a flat tyre, a fork sound and a
 * firework, checks that the replay reproduces each, and then moves to the next track.
 */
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
			// Each sample pairs the time elapsed since recording started with the bike's position,
			// so playback can be checked at the same offset.
			var ridden = new List<KeyValuePair<float, Vector3>>();
			var filmed = new List<Vector3>();
			for (int i = 0; i < 20; i++)
			{
				run.Run(0.5f);
				// Twenty samples half a unit apart cover the first 10 units of the ride.
				ridden.Add(new KeyValuePair<float, Vector3>(Time.time - Recorder.Instance.StartTime, bike.transform.position));
				filmed.Add(Camera.main.transform.position);
			}
			Input.ReleaseKey("up");
			run.Run(1);
			run.Do("tap r");
			// The crash time is taken relative to the recording start and checked against playback
			// later, within ±1.
			float crashTime = Time.time - Recorder.Instance.StartTime;
			run.RunUntil(() => !GUISettingss.isPilotCrashed, 10, "respawn");
			// Respawning leaves a different bike object, so the reference is fetched again and
			// used for the playback comparisons.
			bike = GameObject.Find("Moto(Clone)");
			GameRun.Carry(bike, GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			Assert.True(GUISettingss.isEndReached);

			run.Do("tap right");
			run.Do("tap left");
			run.Do("tap space"); // Replay
			Assert.True(GUISettingss.isOnReplay);
			run.RunUntil(() => Recorder.Instance.IsPlayback, 3, "playback");
			// Playback has its own StartTime, and every sample time is measured from it.
			float start = Recorder.Instance.StartTime;
			bool crashedBikeSeen = false, smoked = false;
			for (int i = 0; i < ridden.Count; i++)
			{
				KeyValuePair<float, Vector3> sample = ridden[i];
				// Waits until the playback clock reaches the sample's offset, giving up after 30.
				run.RunUntil(() => Time.time - start >= sample.Key, 30, "sample time");
				Assert.True(Vector3.Distance(sample.Value, bike.transform.position) < 40f, sample.Key + ": " + sample.Value + " vs " + bike.transform.position);
				Assert.True(Vector3.Distance(filmed[i], Camera.main.transform.position) < 40f, "the camera follows: " + filmed[i] + " vs " + Camera.main.transform.position);
				// The crash came after the sampled 10 units, so the crashed bike must not appear
				// while the samples are checked.
				crashedBikeSeen |= GameObject.Find("Moto_Static(Clone)") != null;
				smoked |= bike.transform.Find("TRIAL/Exhaust").particleEmitter.emit;
			}
			Assert.False(crashedBikeSeen);
			Assert.True(smoked, "the exhaust smokes as it did");
			// The crashed bike is expected to appear only later in playback, within one unit of
			// the recorded crash time.
			run.RunUntil(() => GameObject.Find("Moto_Static(Clone)") != null, 10, "the crashed bike at the crash time");
			Assert.InRange(Time.time - start, crashTime - 1, crashTime + 1);
			run.RunUntil(() => Recorder.Instance.IsPlaybackEnded, 60, "the end of the replay");

			// From the end of the replay, two lefts bring the menu bar to Restart.
			run.Do("tap left");
			run.Do("tap left");
			run.Do("tap space"); // Restart
			run.Ride();
			Assert.False(GUISettingss.isOnReplay);
			Assert.True(Recorder.Instance.IsRecording);
			// Precision 1 compares x to one decimal place.
			Assert.Equal(GUISettingss.currentTrackPoints[0].x, GameObject.Find("Moto(Clone)").transform.position.x, 1);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void FlatTyreForkSoundAndFireworkReplayAsTheyHappened()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			TerrainControl terrain = (TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl));
			// Places the firework 500 to the right of the bike.
			GameObject firework = (GameObject)Object.Instantiate(System.Array.Find(terrain.GetTerrainObjects(), p => p.name == "Firework"), bike.transform.position + Vector3.right * 500, Quaternion.identity);
			Transform front = bike.transform.Find("TRIAL/Manubrio/FrontWheel");
			// Spikes placed 20 below the front wheel, so the tyre pops within the 2 units that
			// follow.
			Object.Instantiate(System.Array.Find(terrain.GetTerrainObjects(), p => p.name == "Spikes"), front.position - Vector3.up * 20, Quaternion.identity);
			run.Run(2);
			Renderer flat = front.Find("Pinchazo Delantero").renderer;
			Assert.True(flat.enabled);
			// The puncture time, relative to the recording start, bounds the later wait for the
			// fork sound.
			float popped = Time.time - Recorder.Instance.StartTime;

			AudioSource fork = bike.transform.Find("TRIAL/Manubrio/ForkFront").audio;
			front.localPosition += Vector3.up * 0.06f; // the suspension compressed, as the physics would
			run.Run(0.5f);
			// The last fork sound played after the compression is kept so its pitch can be
			// compared in the replay.
			AudioSource.Played compression = fork.played.Last();
			run.RunUntil(() => firework.GetComponentInChildren<ParticleEmitter>().emit, 70, "the firework");
			Vector3 shot = firework.transform.Find("Mortar/Rocket").position;

			GameRun.Carry(bike, GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			run.Do("tap right");
			run.Do("tap left");
			run.Do("tap space"); // Replay
			run.RunUntil(() => Recorder.Instance.IsPlayback, 3, "playback");
			float start = Recorder.Instance.StartTime;
			run.Run(1);
			// One unit into playback the tyre is whole again, because the puncture has not been
			// replayed yet.
			Assert.False(flat.enabled);
			// Only a fork sound played after playback began counts, so the original sound is not
			// mistaken for the replayed one.
			run.RunUntil(() => fork.played.Count > 0 && fork.played.Last().time > start, popped + 5, "the fork sound");
			Assert.Equal(compression.pitch, fork.played.Last().pitch, 1); // kept in hundredths
			Assert.True(flat.enabled);
			run.RunUntil(() => GameObject.Find("Rocket(Clone)") != null, 80, "the firework again");
			// The replayed rocket must appear at exactly the position of the original shot.
			Assert.Equal(shot, GameObject.Find("Rocket(Clone)").transform.position);

			run.Do("tap right");
			run.Do("tap space"); // Next Track
			run.RunUntil(() => GUISettingss.isCameraReady, 90, "the next track");
			// The test expects the track after the first one to be the second bundled track.
			Assert.Equal("02_-_Desert_Steps", GUISettingss.track.trackName);
			Assert.False(GUISettingss.isOnReplay);
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
