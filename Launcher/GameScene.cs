using UnityEngine;

public static partial class Scenes
{
	public static void Game()
	{
		new GameObject("Main Camera", typeof(Camera), typeof(AudioListener)).tag = "MainCamera";
	}
}
