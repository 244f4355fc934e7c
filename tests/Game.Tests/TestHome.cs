using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every file the tests write (tracks, preferences) goes under a temporary home, never the user's.</summary>
public static class TestHome
{
	public static readonly string Root = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);

	[ModuleInitializer]
	internal static void Init()
	{
		Environment.SetEnvironmentVariable("HOME", Root);
		Environment.SetEnvironmentVariable("GAME_PREFS_DIR", null);
		Fresh();
	}

	/// <summary>Empties the home for one test (.NET reads HOME once, so the folder stays the same).</summary>
	public static string Fresh()
	{
		Directory.CreateDirectory(Root);
		foreach (string d in Directory.GetDirectories(Root)) Directory.Delete(d, true);
		foreach (string f in Directory.GetFiles(Root)) File.Delete(f);
		// .NET finds the "Personal" folder (where the game keeps its tracks) and the desktop under HOME
		// only when they exist, as Unity's player did.
		Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
		Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory, Environment.SpecialFolderOption.Create);
		return Root;
	}
}
