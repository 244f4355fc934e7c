using System.Collections;

/// <summary>
/// Records a replay's frames and sound into an AVI file.
/// </summary>
public class quabeTixCapture
{
	public static bool recOutput;

	public static void PrepareAudio(int sampleRate)
	{
	}

	public static void PrepareCapture(string aviPath)
	{
	}

	public static IEnumerator AddFrame()
	{
		yield break;
	}

	public static void SaveVideo()
	{
	}
}
