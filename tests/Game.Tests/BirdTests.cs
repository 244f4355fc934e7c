/*
 * Watches every bird for 300 frames after the first appears and requires the largest bank angle
 * seen to fall between 5 and 25 degrees.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BirdTests
{
	[Fact]
	public void BirdsBankWhileTheyTurn()
	{
		TestHome.Fresh();
		PlayerPrefs.SetInt("FasterRender", 0);
		using (GameRun run = new GameRun(keepHome: true))
		{
			run.RunUntil(() => GameObject.FindGameObjectsWithTag("Bird").Length > 0, 60, "the birds");
			float most = 0;
			for (int i = 0; i < 300; i++)
			{
				run.Do("frames 1");
				foreach (BirdControl bird in Object.FindObjectsOfType(typeof(BirdControl)))
				{
					// DeltaAngle maps z into -180..180, so 350 degrees counts as a tilt of 10.
					float tilt = Mathf.Abs(Mathf.DeltaAngle(0, bird.transform.rotation.eulerAngles.z));
					most = Mathf.Max(most, tilt);
				}
			}
			Assert.InRange(most, 5f, 25f);
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
