using UnityEngine;

public static partial class Scenes
{
	/// <summary>The obstacle prefabs that tracks name (TerrainControl.obstaclesTerrain), each with a TrackElementControl on its root.</summary>
	public static GameObject[] ObstaclePrefabs()
	{
		return new GameObject[0];
	}
}
