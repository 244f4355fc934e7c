using System;
using UnityEngine;

/// <summary>
/// The start: does the Unity player's part. It registers the scenes, loads "Intro", then reads one
/// command a line from standard input until "quit" or the end of the input.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		Launcher.Start();
		string line;
		while (!UnityPlayer.QuitRequested && (line = Console.ReadLine()) != null)
			Launcher.Execute(line, Console.Out);
		if (!UnityPlayer.QuitRequested) Launcher.Execute("quit", Console.Out);
		return 0;
	}
}
