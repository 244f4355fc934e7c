using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The track editor worked with the mouse as the Launcher joins it. On the 1280x800 screen the pins stand at screen x 193
/// and 1087 (track x -2000 and 2000), a screen pixel is 4.475 track units, height 0 is at screen y 400 and the pins start
/// at 400 high (screen y 489).
/// </summary>
public class EditorTests
{
	/// <summary>A run that starts in the editor (the intro, which reads the best times the navigation bar saves, is skipped).</summary>
	static GameRun InEditor()
	{
		GameRun run = new GameRun(withServer: false, firstScene: "Editor");
		GUISettingss.trackTimeList = new UnityScript.Lang.Array();
		run.Do("frames 1");
		return run;
	}

	/// <summary>The control drawn in the last frame with the text, or with the text and a value after it ("Rotate 22.5").</summary>
	static GUI.DrawCommand Drawn(string text) { return GUI.LastFrame.Last(d => (d.text == text || d.text.StartsWith(text + " ")) && d.kind != "Label"); }

	/// <summary>The middle of a control drawn in the last frame, in screen pixels (y up).</summary>
	static string At(GUI.DrawCommand d) { return (int)d.rect.center.x + " " + (int)(Screen.height - d.rect.center.y); }

	static string At(string text) { return At(Drawn(text)); }

	static void Click(GameRun run, string text) { run.Do("click " + At(text)); }

	/// <summary>A line traced from left to right and its landscape, ready for obstacles.</summary>
	static void TraceAndLandscape(GameRun run)
	{
		run.Do("drag 260 500 1020 560");
		Click(run, "Landscape");
	}

	[Fact]
	public void TracedLineBecomesTheTrackPointsByTheTracersRules()
	{
		using (GameRun run = InEditor())
		{
			run.Do("drag 193 489 193 400"); // the start pin down to height 0
			run.Do("drag 1087 489 1087 668"); // the end pin up to 1200
			run.Do("drag 260 450 995 350"); // the line, ending low just short of the end's 400-unit margin
			Vector3[] line = GUISettingss.currentTrackPoints;
			Assert.True(GUISettingss.lineEnded);
			Assert.Equal(-2000f, line[0].x, 2);
			Assert.Equal(0f, line[0].y, 2);
			for (int i = 1; i < line.Length; i++)
				Assert.Equal(100f, line[i].x - line[i - 1].x, 2);
			Assert.All(line, p => Assert.InRange(p.y, -GUISettingss.maxLineHeight, GUISettingss.maxLineHeight));
			// The closing run to the end pin was steeper than minAngle from vertical: the pin came down to that angle.
			Vector3 end = GameObject.Find("EndPoint").transform.position;
			Assert.Equal(end, line[line.Length - 1]);
			Assert.True(end.y < 1000f, "the end pin came down: " + end);
			Assert.Equal(GameObject.Find("Line").GetComponent<LineTracer>().minAngle, Vector3.Angle(line[line.Length - 1] - line[line.Length - 2], Vector3.up), 1);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void SavedTrackReopensWithItsLineTerrainAndObstaclesAndPlaysInTheGame()
	{
		using (GameRun run = new GameRun(withServer: false))
		{
			run.RunUntil(() => Application.loadedLevelName == "Game", 60, "Game loaded");
			run.Do("tap escape");
			run.Do("tap right"); run.Do("tap right");
			run.Do("tap space");
			Assert.Equal("Editor", Application.loadedLevelName);
			Assert.False(GUISettingss.ps3);
			int errors = UnityPlayer.Errors.Count; // the Game scene's are not this test's
			run.Do("frames 1");

			TraceAndLandscape(run);
			Click(run, "Landscape"); // mountains, then desert
			run.Do("drag " + At("Box") + " 640 520");
			Click(run, "Size");
			Click(run, "Rotate");
			Click(run, "Static");
			run.Do("drag " + At("Checkpoint") + " 400 480");
			Vector3[] line = GUISettingss.currentTrackPoints;
			Click(run, "Save");
			run.Do("click " + At(GUI.LastFrame.First(d => d.kind == "TextField"))); // the name
			run.Do("type My Track");
			Click(run, "OK");
			run.Do("frames 1"); // the frame drawn without the GUI, for the thumbnail, is over
			Assert.Contains("My Track", GUISettingss.customTrackList);

			Click(run, "Reset");
			Click(run, "Open");
			Assert.Contains(GUI.LastFrame, d => d.text == "01 - Basics Bumps");
			Click(run, "My Track");
			run.Do("frames 1");
			Assert.Equal(line, GUISettingss.currentTrackPoints);
			GameObject.Find("Line").GetComponent<LineTracer>().movAvgLength = 3; // smoothed again, from the opened line
			run.Do("frames 1");
			Assert.Equal(line.Select(p => p.x), GUISettingss.currentTrackPoints.Select(p => p.x));
			Assert.Equal(1, GameObject.Find("Terrains").GetComponent<TerrainControl>().GetTerrainIndex());
			Assert.True(GUISettingss.isTerrainLoaded);
			GameObject box = GameObject.Find("Box");
			Assert.Equal(75f, box.transform.localScale.x, 3);
			Assert.Equal(22.5f, box.transform.eulerAngles.z, 2);
			Assert.True(box.GetComponent<TrackElementControl>().isDynamic);
			Assert.Equal(new[] { "Box", "Checkpoint" }, Object.FindObjectsOfType<TrackElementControl>().Select(o => o.name).OrderBy(n => n));
			Assert.Equal(15, GUISettingss.currentTotalWeight);

			Track saved = new Track("My_Track", Track.CUSTOM_TYPE);
			Assert.True(saved.LoadTrackInt());
			Assert.Equal(new byte[] { 137, 80, 78, 71 }, saved.imageData.Take(4)); // the thumbnail, a PNG

			// Chosen in Settings' custom list, it is played from the navigation bar.
			GUISettingss.trackName = "My Track";
			GUISettingss.trackType = Track.CUSTOM_TYPE;
			Click(run, "Game");
			run.RunUntil(() => GameObject.Find("Box0") != null && GameObject.Find("Checkpoint1") != null, 10, "the obstacles placed in the game");
			Assert.Equal(errors, UnityPlayer.Errors.Count);
		}
	}

	[Fact]
	public void ResetClearsTheLineAndTheLandscapeForANewLine()
	{
		using (GameRun run = InEditor())
		{
			TraceAndLandscape(run);
			run.Do("drag " + At("Box") + " 640 520");
			Click(run, "Reset");
			run.Do("frames 1");
			Assert.False(GUISettingss.lineEnded || GUISettingss.isTerrainLoaded);
			Assert.Empty(GameObject.Find("Line").GetComponent<MeshFilter>().mesh.vertices);
			Assert.All(GameObject.Find("Terrains").GetComponent<TerrainControl>().terrains, t => Assert.Empty(t.GetComponent<MeshFilter>().mesh.vertices));
			Assert.Null(GameObject.Find("Box"));
			Assert.Null(GameObject.Find("StartGoal"));
			Assert.True(GameObject.Find("StartPoint").renderer.enabled);

			run.Do("drag 193 489 193 400"); // the pins move again
			run.Do("drag 260 300 1020 300");
			Assert.True(GUISettingss.lineEnded);
			Assert.Equal(0f, GUISettingss.currentTrackPoints[0].y, 2);
			Assert.Equal(-447.4f, GUISettingss.currentTrackPoints[20].y, 0.1f);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void ObstaclePlacedMovedRotatedAndDeletedWithinTheWeight()
	{
		using (GameRun run = InEditor())
		{
			TraceAndLandscape(run);
			run.Do("drag " + At("Box") + " 640 500");
			GameObject box = GameObject.Find("Box");
			Assert.Equal(447.4f, box.transform.position.y, 0.1f);
			Assert.Equal(10, GUISettingss.currentTotalWeight);

			run.Do("key left ctrl");
			run.Do("drag 640 500 652 520"); // by (54, 90): snapped to the grid of 50
			run.Do("release left ctrl");
			Assert.Equal(new Vector3(50, 550, 0), box.transform.position);

			Click(run, "Rotate");
			Click(run, "Rotate");
			Assert.Equal(GUISettingss.maxObstacleAngle, Mathf.DeltaAngle(0, box.transform.eulerAngles.z), 2);
			run.Do("key left shift");
			Click(run, "Rotate");
			run.Do("release left shift");
			Assert.Equal(7.5f, Mathf.DeltaAngle(0, box.transform.eulerAngles.z), 2);

			run.Do("tap delete");
			Assert.Null(GameObject.Find("Box"));
			run.Do("drag " + At("Tire") + " 400 500");
			run.Do("drag 400 500 400 40"); // onto the toolbar
			Assert.Null(GameObject.Find("Tire"));
			Assert.Equal(0, GUISettingss.currentTotalWeight);

			// Five buses weigh 100 of the 110: a sixth does not fit, a box does.
			for (int i = 0; i < 5; i++)
				run.Do("drag " + At("Bus") + " " + (300 + 150 * i) + " 450");
			Assert.Equal(100, GUISettingss.currentTotalWeight);
			Assert.False(Drawn("Bus").enabled);
			Assert.True(Drawn("Box").enabled);
			Assert.Empty(UnityPlayer.Errors);
		}
	}
}
