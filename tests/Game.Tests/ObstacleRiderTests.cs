/*
 * Each test rides the default track, places one obstacle near the bike with Place, and checks its
 * effect on the bike or rider. Some tests raise contacts directly with UnityPlayer.Collide and
 * then step frames, so the outcome does not depend on the physics bringing the bodies together.
 */
using UnityEngine;
using Xunit;

/// <summary>The obstacles that act on the rider, ridden into on the default track.</summary>
public class ObstacleRiderTests
{
	/// <summary>Places an obstacle of the track's terrain on the track, as the level does.</summary>
	internal static GameObject Place(string name, Vector3 position, bool dynamic)
	{
		// The prefab is looked up by name among the current terrain's obstacles, so a name that
		// terrain lacks gives no prefab to instantiate.
		TerrainControl terrain = (TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl));
		GameObject prefab = System.Array.Find(terrain.GetTerrainObjects(), p => p.name == name);
		GameObject obstacle = (GameObject)Object.Instantiate(prefab, position, Quaternion.identity);
		// Scaled to 50, the same scale the level gives obstacles.
		obstacle.transform.localScale = Vector3.one * 50;
		obstacle.GetComponent<TrackElementControl>().isDynamic = dynamic;
		return obstacle;
	}

	[Fact]
	public void SpikesPopTheTyresTheyTouch()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			Transform front = bike.transform.Find("TRIAL/Manubrio/FrontWheel");
			// Twenty units below the front wheel, so the wheel rests on the spikes.
			Place("Spikes", front.position - Vector3.up * 20, false);
			run.Run(1);
			Assert.True(Moto2.frontPopped);
			Assert.True(bike.transform.Find("TRIAL/Manubrio/FrontWheel/Pinchazo Delantero").renderer.enabled);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void TeslaCoilSwitchesTheEngineOffAndOn()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			Place("TeslaCoil", bike.transform.position + Vector3.right * 150, false);
			// The first zap switches the engine off; throttle for a second must leave the rear
			// wheel still, and a later zap must switch it back on.
			run.RunUntil(() => !Moto2.engineOn, 20, "the zap");
			Input.PressKey("up");
			run.Run(1);
			Assert.Equal(Vector3.zero, bike.transform.Find("TRIAL/RearWheel").rigidbody.angularVelocity);
			run.RunUntil(() => Moto2.engineOn, 20, "the next zap");
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Theory]
	[InlineData("Barrel")]
	[InlineData("Gas")]
	public void ExplosivesAndKillerGasCrashTheRider(string obstacle)
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			Transform head = bike.transform.Find("Rider/CADERA/TORSO/HOMBROS/CABEZA");
			RiderAnimControl rider = bike.GetComponentInChildren<RiderAnimControl>();
			// Gas goes at head height and other obstacles go under the bike, both 10 units down.
			Place(obstacle, (obstacle == "Gas" ? head.position : bike.transform.position) - Vector3.up * 10, false);
			run.RunUntil(() => GUISettingss.isPilotCrashed, 5, "the crash");
			run.Run(0.5f);
			Assert.NotNull(GameObject.Find("Moto_Static(Clone)"));
			// the gas death: the rider is thrown off and his own voice, not the bike's crash, is heard
			Assert.Equal(obstacle == "Gas", rider.isSuicide && rider.wasPilotTouched);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void DynamiteGoesOffUnderBothWheels()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			GameObject dynamite = Place("Dynamite", bike.transform.position + Vector3.right * 100, true);
			Collider bar = dynamite.GetComponentInChildren<BarDetonator>().transform.Find("Collider/Part2").collider;
			// One frame lets the dynamite's scripts start before the contact is raised.
			run.Do("frames 1");
			// The front wheel at speed 20 alone only knocks: no crash and exactly one sound.
			UnityPlayer.Collide(bike.transform.Find("TRIAL/Manubrio/FrontWheel").collider, bar, bar.bounds.center, Vector3.right * 20);
			run.Run(0.2f);
			Assert.False(GUISettingss.isPilotCrashed);
			Assert.Single(dynamite.GetComponentInChildren<BarDetonator>().audio.played); // the knock of the wheel hitting it at 20
			// The rear wheel hitting the same bar as well sets the dynamite off.
			UnityPlayer.Collide(bike.transform.Find("TRIAL/RearWheel").collider, bar, bar.bounds.center, Vector3.right * 20);
			run.Run(0.5f);
			Assert.True(GUISettingss.isPilotCrashed);
			Assert.False(dynamite.GetComponentInChildren<BarDetonator>().renderer.enabled);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void ThreadmillHoldsTheRearWheel()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			Rigidbody rear = bike.transform.Find("TRIAL/RearWheel").rigidbody;
			Place("Threadmill", rear.position - Vector3.up * 20, false);
			run.Run(0.5f);
			// Contact sets the rear wheel's angular drag to 1, and the exit puts it back to 0.
			UnityPlayer.Collide(rear.collider, Object.FindObjectOfType<ThreadmillControl>().collider, rear.position, Vector3.up * 5);
			Assert.Equal(1f, rear.angularDrag);
			UnityPlayer.Collide(rear.collider, Object.FindObjectOfType<ThreadmillControl>().collider, rear.position, Vector3.up * 5, "OnCollisionExit");
			Assert.Equal(0f, rear.angularDrag);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void ElevatorMotorSlowsDownNearEachEnd()
	{
		using (GameRun run = new GameRun())
		{
			GameObject bike = run.Ride();
			Transform cabin = Place("Elevator", bike.transform.position + Vector3.right * 600, false).transform.Find("Shaft/Cabin");
			float top = 0, bottom = 0;
			// Runs up to 1200 frames, stopping once both pitches are recorded.
			for (int i = 0; i < 1200 && (top == 0 || bottom == 0); i++)
			{
				run.Do("frames 1");
				float y = cabin.localPosition.y, up = cabin.rigidbody.velocity.y;
				// Pitch is sampled near the top (local y 5.7 to 5.9, rising) and near the bottom
				// (0.1 to 0.3, falling); both must lie between 0.2 and 0.5.
				if (cabin.audio.isPlaying && y > 5.7f && y < 5.9f && up > 0) top = cabin.audio.pitch;
				if (cabin.audio.isPlaying && y > 0.1f && y < 0.3f && up < 0) bottom = cabin.audio.pitch;
			}
			Assert.InRange(top, 0.2f, 0.5f);
			Assert.InRange(bottom, 0.2f, 0.5f);
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
