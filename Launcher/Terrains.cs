using UnityEngine;

public static partial class Scenes
{
	/// <summary>"Terrains" (TerrainControl with the four terrains, sky and ground, winds, birds, light posts, start and end markers) and the "StartPoint"/"EndPoint" objects.</summary>
	public static TerrainControl Terrains(GameObject[] obstaclePrefabs)
	{
		TerrainControl control = new GameObject("Terrains").AddComponent<TerrainControl>();
		control.obstaclesTerrain = obstaclePrefabs;
		new GameObject("StartPoint").AddComponent<MeshRenderer>();
		new GameObject("EndPoint").AddComponent<MeshRenderer>();
		return control;
	}
}
