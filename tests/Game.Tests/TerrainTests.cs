using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The terrains of the Launcher's builder, activated on a track line as the Game scene does.</summary>
public class TerrainTests
{
	static void Build()
	{
		Scenes.Terrains(Scenes.ObstaclePrefabs());
		new GameObject("Main Camera", typeof(Camera)).tag = "MainCamera";
		new GameObject("Recorder").AddComponent<Recorder>();
	}

	/// <summary>A fresh run that starts in the builder's scene.</summary>
	static GameRun Run()
	{
		UnityPlayer.RegisterScene("TerrainTest", Build);
		return new GameRun(withServer: false, firstScene: "TerrainTest");
	}

	/// <summary>Loads the builder under the level name ("Game" takes the in-game path: decorations, winds, birds), puts
	/// the line in currentTrackPoints and StartPoint/EndPoint at its ends, as LevelControl does, and runs the first frame.</summary>
	static TerrainControl Load(string level, Vector3[] line)
	{
		UnityPlayer.RegisterScene(level, Build);
		UnityPlayer.LoadScene(level);
		GUISettingss.currentTrackPoints = line;
		GameObject.Find("StartPoint").transform.position = line[0];
		GameObject.Find("EndPoint").transform.position = line[line.Length - 1];
		UnityPlayer.Frame();
		return (TerrainControl)GameObject.Find("Terrains").GetComponent(typeof(TerrainControl));
	}

	static Track Bundled(string name)
	{
		Track track = new Track(name, 0);
		Directory.CreateDirectory(track.GetDirectoryPath());
		File.Copy(Path.Combine(Application.dataPath, "Tracks", name + ".trk"), Path.Combine(track.GetDirectoryPath(), name + ".trk"));
		Assert.True(track.LoadTrack());
		return track;
	}

	static Mesh TerrainMesh(TerrainControl control, int i) { return control.terrains[i].GetComponent<MeshFilter>().mesh; }

	static int Count(string name) { return UnityEngine.Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

	[Theory]
	[InlineData("01_-_Basics_Bumps")]
	[InlineData("02_-_Desert_Steps")]
	[InlineData("03_-_Mountain_Path")]
	[InlineData("04_-_Wood_Coaster")]
	public void TerrainFollowsTheTrackLine(string trackName)
	{
		using (Run())
		{
			try
			{
				Track track = Bundled(trackName);
				Vector3[] line = track.trackLine;
				int index = track.terrainIndex;
				TerrainControl control = Load("Game", line);
				control.ActivateTerrain(index);
				Launcher.Frames(10);

				// Every generator smooths the line by its lineSmoothFactor and gives the smoothed heights to its track
				// columns (rows for WoodTrack) on both sides of z = 0, and nothing in the lane is higher. The lane is
				// 1.5 lineWidth: MountainPath moves its track edge columns up to 80 back. The grid generators fill the
				// second-to-last row with the last height ("the tail band starts two rows early"). Heights go into the grid
				// unchanged (their strings round-trip), so 0.01 only allows for float rounding; rows are 50 apart in x.
				Component generator = control.terrains[index].GetComponents<Component>().Single(c => c.GetType().GetField("lineSmoothFactor") != null);
				Vector3[] smooth = Smoother.SmoothArray(line, (int)generator.GetType().GetField("lineSmoothFactor").GetValue(generator));
				Vector3[] lane = TerrainMesh(control, index).vertices.Where(v => Mathf.Abs(v.z) <= 1.5f * GUISettingss.lineWidth).ToArray();
				for (int j = 0; j < smooth.Length; j++)
				{
					float expected = (index < 3 && j == smooth.Length - 2) ? line[line.Length - 1].y : smooth[j].y;
					Vector3[] at = lane.Where(v => Mathf.Abs(v.x - smooth[j].x) < 1f).ToArray();
					Assert.Equal(expected, at.Max(v => v.y), 2);
					Assert.Contains(at, v => v.z <= 0 && Mathf.Abs(v.y - expected) < 0.01f);
					Assert.Contains(at, v => v.z >= 0 && Mathf.Abs(v.y - expected) < 0.01f);
				}

				for (int i = 0; i < 4; i++)
				{
					Assert.Equal(i == index, TerrainMesh(control, i).vertexCount > 0);
					Assert.Equal(i == index, control.winds[i].activeSelf);
				}
				Assert.Equal(1, Count("ColliderContainer"));
				Assert.Equal(line[0].x - 100, GameObject.Find("StartGoal").transform.position.x, 2);
				Assert.Equal(line[line.Length - 1].x + 100, GameObject.Find("EndGoal").transform.position.x, 2);
				Assert.True(GameObject.Find("EndGoal").GetComponentInChildren<EndSensor>().collider.bounds.Contains(line[line.Length - 1] + new Vector3(100, 50, 0)));
				Assert.Empty(UnityPlayer.Errors);
			}
			finally { Launcher.RegisterScenes(); }
		}
	}

	[Fact]
	public void NarrowMountainsArePlantedToo()
	{
		using (Run())
		{
			try
			{
				TerrainControl control = Load("Game", Bundled("01_-_Basics_Bumps").trackLine);
				control.terrains[0].GetComponent<MountainChain>().extensionFactor = 1; // the narrow grid, with no far field
				Assert.True(System.Threading.Tasks.Task.Run(() => { control.ActivateTerrain(0); Launcher.Frames(10); }).Wait(30000), "the decorations are placed");
				Assert.NotEqual(0, Count("Pine(Clone)") + Count("Oak(Clone)"));
				Assert.Empty(UnityPlayer.Errors);
			}
			finally { Launcher.RegisterScenes(); }
		}
	}

	[Fact]
	public void IndexPastTheListClearsTheTerrainAndKeepsTheSky()
	{
		using (Run())
		{
			TerrainControl control = Load("TerrainTest", Bundled("03_-_Mountain_Path").trackLine);
			control.ActivateTerrain(2);
			Material sky = RenderSettings.skybox;
			UnityPlayer.Frame();

			control.ActivateTerrain(1000);
			UnityPlayer.Frame();

			Assert.All(Enumerable.Range(0, 4), i => Assert.Equal(0, TerrainMesh(control, i).vertexCount));
			Assert.Equal(0, Count("ColliderContainer"));
			Assert.Same(sky, RenderSettings.skybox);
			Assert.Empty(UnityPlayer.Errors);
		}
	}

	[Fact]
	public void PondAndPyramidSitAtTheAverageHeightOfTheMiddle()
	{
		using (Run())
		{
			try
			{
				Vector3[] flat = Enumerable.Range(0, 41).Select(i => new Vector3(-2000 + 100 * i, 500, 0)).ToArray();
				TerrainControl control = Load("Game", flat);

				// The pond lies 100 below the middle's average height, the pyramid 50 below it.
				control.ActivateTerrain(0);
				Assert.Equal(400f, GameObject.Find("Pond").transform.position.y, 2);
				control.ActivateTerrain(1);
				Assert.Equal(450f, GameObject.Find("Pyramid(Clone)").transform.position.y, 2);
			}
			finally { Launcher.RegisterScenes(); }
		}
	}
}
