/*
 * Rides the default track and checks that balance input leans the rider whether or not the engine
 * runs, while only a running engine turns the rear wheel and moves the bike. It then crashes the
 * rider by retiring or by setting the crash flag, and checks the static bike left behind and the
 * sounds it plays.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BikeTests
{
	[Fact]
	public void TheRiderLeansAlwaysAndTheThrottleDrivesOnlyWithTheEngineOn()
	{
		using (GameRun run = new GameRun())
		{
			GameObject moto = run.Ride();
			float start = moto.transform.position.x;
			Transform hip = moto.transform.Find("Rider/CADERA");
			Rigidbody rearWheel = moto.transform.Find("TRIAL/RearWheel").rigidbody;

			// engineOn is a static that each GameRun restores, so turning it off here shows
			// leaning works without drive.
			Moto2.engineOn = false; // as a Tesla coil's shot leaves it
			Input.PressKey("up");
			Input.PressKey("right");
			run.Run(1f);
			Assert.Equal(1f, Moto2.balance1);
			// The dot of the hip's up axis with world right is positive when the hip tips toward
			// +x.
			float forward = Vector3.Dot(hip.up, Vector3.right);
			Assert.True(forward > 0.1f, "the rider leans forward: " + forward);
			// With the engine off the throttle must leave the velocity exactly zero.
			Assert.Equal(Vector3.zero, moto.rigidbody.velocity);
			Assert.Equal(Vector3.zero, rearWheel.angularVelocity);
			Assert.False(rearWheel.audio.isPlaying);

			Moto2.engineOn = true;
			Input.ReleaseKey("right");
			Input.PressKey("left");
			run.Run(1f);
			Assert.Equal(-1f, Moto2.balance1);
			Assert.True(Vector3.Dot(hip.up, Vector3.right) < forward, "the rider leans back");
			Assert.True(rearWheel.angularVelocity.z < -5f, "the rear wheel rolls ahead: " + rearWheel.angularVelocity);
			// After one second of throttle the bike must exceed speed 50 and have moved more than
			// 20 units.
			Assert.True(moto.rigidbody.velocity.x > 50f && moto.transform.position.x > start + 20f, "the bike goes ahead: " + moto.rigidbody.velocity);
			Assert.True(rearWheel.audio.isPlaying && rearWheel.audio.pitch > 1f);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void ACrashLeavesTheStaticBikeWhichSoundsTheCrashUnlessTheRiderRetired(bool retire)
	{
		using (GameRun run = new GameRun())
		{
			GameObject moto = run.Ride();
			RiderAnimControl rider = moto.GetComponentInChildren<RiderAnimControl>();
			Input.PressKey("up");
			run.Run(1f);

			// r retires the rider; the other case raises the crash directly.
			if (retire) Input.PressKey("r");
			else rider.isCrashed = true; // as an exploding obstacle crashes the rider near it
			run.Run(0.5f);

			GameObject crashed = GameObject.Find("Moto_Static(Clone)");
			Assert.NotNull(crashed);
			Assert.Null(rider.transform.parent);
			Assert.True(GUISettingss.isPilotCrashed);
			Assert.True(moto.transform.position.y < -9000f, "the bike is hidden under the level");
			Assert.False(moto.transform.Find("TRIAL/RearWheel").audio.isPlaying);
			// Equal compares the clips in play order: a crash plays Crash then EngineFade, and a
			// retire plays only EngineFade.
			Assert.Equal(retire ? new[] { "EngineFade" } : new[] { "Crash", "EngineFade" }, crashed.audio.played.Select(p => p.clip.name));
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
