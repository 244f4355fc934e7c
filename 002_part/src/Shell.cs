using System;

[Serializable]
public class Shell : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Starts the program directly with no window and all streams redirected, and returns the
	/// running process.
	/// </summary>
	public static System.Diagnostics.Process shellp(string filename, string arguments)
	{
		System.Diagnostics.Process process = new System.Diagnostics.Process();
		process.StartInfo.Arguments = arguments;
		process.StartInfo.CreateNoWindow = true;
		process.StartInfo.UseShellExecute = false;
		process.StartInfo.RedirectStandardOutput = true;
		process.StartInfo.RedirectStandardInput = true;
		process.StartInfo.RedirectStandardError = true;
		process.StartInfo.FileName = filename;
		process.Start();
		return process;
	}

	public static string shell(string filename, string arguments)
	{
		System.Diagnostics.Process process = Shell.shellp(filename, arguments);
		// Reads all of stdout before WaitForExit, so a full output pipe cannot block the child.
		// Unread stderr is not drained.
		string result = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		return result;
	}

	public Shell()
	{
	}

	public virtual void Main()
	{
	}
}
