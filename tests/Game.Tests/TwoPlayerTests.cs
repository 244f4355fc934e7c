/*
 * Exercises the two-player modes end to end: each test starts a GameRun in a given game mode,
 * waits until both players can ride, then drives keys, moves bikes directly and checks the static
 * state the game exposes. Every test finishes by asserting the player logged no errors, and
 * disposes the run through its using block. Mode 1 is used for the shared-view tests and mode 2
 * for the competitive ones.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TwoPlayerTests
{
	/// <summary>
	/// Resets the test home, then stores the game mode before the GameRun is built so the run
	/// starts in that mode. It allows up to 120 before giving up with the given label.
	/// </summary>
	static GameRun Start(int gameMode)
	{
		TestHome.Fresh();
		PlayerPrefs.SetInt("GameMode", gameMode);
		GameRun run = new GameRun(keepHome: true);
		run.RunUntil(() => GUISettingss.canPlay, 120, "both players riding");
		return run;
	}

	[Fact]
	public void BothBikesRideWithTheirOwnKeys()
	{
		using (GameRun run = Start(1))
		{
			GameObject one = GameObject.Find("Moto(Clone)"), two = GameObject.Find("Moto2");
			Assert.NotNull(GameObject.Find("Moto2/Rider2/CADERA"));
			Assert.Equal(2, two.GetComponent<Moto2>().playerNumber);
			// Start positions are taken before any key is held, so the checks below measure only
			// what one second of input did.
			float x1 = one.transform.position.x, x2 = two.transform.position.x;
			Input.PressKey("i");
			Input.PressKey("l");
			run.Run(1);
			// Player one must stay within one decimal place of where it began, showing that i and
			// l drive only player two.
			Assert.Equal(x1, one.transform.position.x, 1);
			Assert.True(two.transform.position.x > x2 + 20);
			Assert.Equal(1f, Moto2.balance2);
			Assert.Equal(0f, Moto2.balance1);

			// the replay moves player two's whole bike, body and rider, as ridden
			Input.ReleaseKey("i");
			Input.ReleaseKey("l");
			// Carrying player one onto the finish line ends the race. The three taps that follow
			// pick Replay from the end menu.
			GameRun.Carry(one, GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			// The time ridden so far is the timeout for the replay, so playback has as long as the
			// live ride took to bring player two's bike past the same mark.
			float rode = Time.time - Recorder.Instance.StartTime;
			run.Do("tap right");
			run.Do("tap left");
			run.Do("tap space"); // Replay
			run.RunUntil(() => Recorder.Instance.IsPlayback, 3, "playback");
			run.Run(0.2f);
			Assert.True(two.transform.position.x < x2 + 10, "player two's bike back at its start: " + two.transform.position);
			run.RunUntil(() => two.transform.position.x > x2 + 20, rode, "player two's bike ridden again");
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void TheSharedViewSplitsWhenTheRidersAreFarApart()
	{
		using (GameRun run = Start(1))
		{
			GameObject one = GameObject.Find("Moto(Clone)"), two = GameObject.Find("Moto2");
			run.Run(1);
			Assert.False(GUINavegation.showSecondCamera);
			Assert.False(GameObject.Find("Second Camera").camera.enabled);
			// At 800 units apart the view must split; bringing player two back to 100 units ahead
			// of player one must join it again.
			GameRun.Carry(two, two.transform.position + Vector3.right * 800);
			run.Run(1);
			Assert.True(GUINavegation.showSecondCamera);
			Assert.True(GameObject.Find("Second Camera").camera.enabled);
			Assert.Contains(GUI.LastFrame, d => d.text == "SecondView");
			GameRun.Carry(two, one.transform.position + Vector3.right * 100);
			run.Run(1);
			Assert.False(GUINavegation.showSecondCamera);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void EachRiderCrashesAndRespawnsAloneAndTheFirstThroughTheFinishWins()
	{
		using (GameRun run = Start(2))
		{
			GameObject one = GameObject.Find("Moto(Clone)");
			Assert.True(GameObject.Find("Moto2/RiderGH2/CADERA").activeInHierarchy);
			Assert.Equal(9, GameObject.Find("Moto2/RiderGH2").layer);
			// Retiring player two must crash only that rider and leave a static bike copy, while
			// player one's bike object survives the respawn unchanged.
			run.Do("tap t"); // Retire 2
			Assert.True(GUISettingss.isPilot2Crashed);
			Assert.False(GUISettingss.isPilotCrashed);
			Assert.NotNull(GameObject.Find("Moto_Static(Clone)2"));
			run.RunUntil(() => !GUISettingss.isPilot2Crashed, 10, "player two's respawn");
			Assert.Same(one, GameObject.Find("Moto(Clone)"));
			Assert.Equal(2, GameObject.Find("Moto2").GetComponent<Moto2>().playerNumber);

			run.RunUntil(() => GUISettingss.isCameraReady2, 30, "player two's camera");
			GameRun.Carry(GameObject.Find("Moto2"), GameObject.Find("EndGoal/FinishLine").transform.position);
			run.Run(1);
			Assert.Equal(2, EndSensor.winner);
			Assert.Contains(GUI.LastFrame, d => d.text == "Loser\n\n\n\n\n\nWinner");
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void EachPlayerZoomsHisOwnViewInCompetitiveMode()
	{
		using (GameRun run = Start(2))
		{
			run.RunUntil(() => GUISettingss.isCameraReady2, 30, "player two's camera");
			Input.PressKey("a"); // player one's Zoom
			// Holding player one's zoom key for 25 seconds must pull only the main camera back,
			// leaving the second camera near its start.
			run.Run(25);
			Assert.True(GameObject.Find("Main Camera").transform.position.z < -900, "player one's view zooms out");
			Assert.True(GameObject.Find("Second Camera").transform.position.z > -400, "player two's view stays");
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void BothRidersFlatTyresShow()
	{
		using (GameRun run = Start(1))
		{
			TerrainControl terrain = (TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl));
			GameObject spikes = System.Array.Find(terrain.GetTerrainObjects(), p => p.name == "Spikes");
			Transform front1 = GameObject.Find("Moto(Clone)/TRIAL/Manubrio/FrontWheel").transform;
			// Player two is first moved 300 units ahead so that each spike set, placed 20 units
			// below one front wheel, can reach only that bike.
			GameRun.Carry(GameObject.Find("Moto2"), GameObject.Find("Moto2").transform.position + Vector3.right * 300);
			Transform front2 = GameObject.Find("Moto2/TRIAL/Manubrio/FrontWheel").transform;
			Object.Instantiate(spikes, front2.position - Vector3.up * 20, Quaternion.identity);
			run.Run(1);
			Object.Instantiate(spikes, front1.position - Vector3.up * 20, Quaternion.identity);
			run.Run(1);
			Assert.True(Moto2.frontPopped && Moto2.frontPopped2);
			Assert.True(front1.Find("Pinchazo Delantero").renderer.enabled);
			Assert.True(front2.Find("Pinchazo Delantero").renderer.enabled);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void TheTeslaCoilFinishesItsShotAtPlayerTwoWhenPlayerOneComesCloser()
	{
		using (GameRun run = Start(1))
		{
			GameObject one = GameObject.Find("Moto(Clone)"), two = GameObject.Find("Moto2");
			// The coil sits 150 units ahead of player two while player one is carried 1000 units
			// past it. It fires at player two first, and only after that shot does player one, now
			// 50 units from it, take the next one.
			GameObject coil = ObstacleRiderTests.Place("TeslaCoil", two.transform.position + Vector3.right * 150, false);
			GameRun.Carry(one, coil.transform.position + Vector3.right * 1000);
			run.RunUntil(() => !Moto2.engineOn2, 20, "the zap at player two");
			GameRun.Carry(one, coil.transform.position + Vector3.right * 50);
			run.RunUntil(() => !Moto2.engineOn, 20, "the next zap, at player one");
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
