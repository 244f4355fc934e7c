using UnityEngine;

/// <summary>The bike prefabs of the Game scene.</summary>
public class BikePrefabs
{
	/// <summary>"Moto": the rideable bike with its rider "Rider" (player two's is renamed "Moto2" with "Rider2").</summary>
	public GameObject moto;
	/// <summary>The crashed bikes: Moto_Static (male, female) and their ghosts Moto_StaticGH, in Recorder.bikes order.</summary>
	public GameObject[] staticBikes = new GameObject[0];
}

public static partial class Scenes
{
	public static BikePrefabs Bikes()
	{
		return new BikePrefabs { moto = UnityPlayer.MakePrefab(new GameObject("Moto")) };
	}
}
