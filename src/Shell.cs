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
		// Nothing is written to the child, and stderr is drained in the background, so neither a
		// read of stdin nor a full error pipe can block it while stdout is read to its end.
		process.StandardInput.Close();
		process.BeginErrorReadLine();
		string result = process.StandardOutput.ReadToEnd();
		process.WaitForExit();
		process.Close();
		return result;
	}

	public Shell()
	{
	}

	public virtual void Main()
	{
	}
}
