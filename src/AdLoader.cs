/*
 * Shows a randomly chosen ad image on this object's second material and opens the ad's link when
 * the object is clicked. Start picks a cache folder for each platform and creates it if it is
 * absent. Unless the ps3 setting is on, Start then runs LoadAd. LoadAd reads a remote ad list,
 * picks one line, and takes the image from the cache or from a download that it then caches.
 * Failures other than a bad cached file fall back to LoadLocalImage, which shows a random cached
 * .jpg. OnMouseDown reads the adurl that LoadAd sets.
 */
using System;

[Serializable]
public class AdLoader : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Link from the ad line last picked by LoadAd; it stays null until a line with at least two
	/// fields has been read.
	/// </summary>
	private string adurl;

	private string adsDirectory;

	private string separator;

	private UnityEngine.Texture2D offTexture;

	public AdLoader()
	{
	}

	public virtual void Start()
	{
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXEditor)
		{
			// In the editor dataPath ends in "/Assets", which is seven characters, so this gives
			// the project folder: "/Proj/Assets" becomes "/Proj/Ads".
			adsDirectory = UnityEngine.Application.dataPath.Substring(0, UnityEngine.Application.dataPath.Length - 7) + "/Ads";
			if (!System.IO.Directory.Exists(adsDirectory))
			{
				System.IO.Directory.CreateDirectory(adsDirectory);
			}
		}
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsEditor)
		{
			adsDirectory = UnityEngine.Application.dataPath + "/Ads";
			if (!System.IO.Directory.Exists(adsDirectory))
			{
				System.IO.Directory.CreateDirectory(adsDirectory);
			}
		}
		separator = "/";
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.OSXPlayer)
		{
			if (GUIAbout.macappstore)
			{
				adsDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
				if (!System.IO.Directory.Exists(adsDirectory))
				{
					System.IO.Directory.CreateDirectory(adsDirectory);
				}
			}
			else
			{
				adsDirectory = UnityEngine.Application.dataPath + "/Ads";
				if (!System.IO.Directory.Exists(adsDirectory))
				{
					System.IO.Directory.CreateDirectory(adsDirectory);
				}
			}
		}
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
		{
			adsDirectory = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Documents") + "/Motorbike/Ads";
			if (!System.IO.Directory.Exists(adsDirectory))
			{
				System.IO.Directory.CreateDirectory(adsDirectory);
			}
		}
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.WindowsPlayer)
		{
			adsDirectory = UnityEngine.Application.dataPath + "/Ads";
			if (!System.IO.Directory.Exists(adsDirectory))
			{
				System.IO.Directory.CreateDirectory(adsDirectory);
				System.IO.File.SetAttributes(adsDirectory, System.IO.File.GetAttributes(adsDirectory) | System.IO.FileAttributes.Hidden);
			}
		}
		if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.LinuxPlayer)
		{
			adsDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "/Library/Application Support/quabeTix Games/Motorbike/Ads";
			if (!System.IO.Directory.Exists(adsDirectory))
			{
				System.IO.Directory.CreateDirectory(adsDirectory);
			}
		}
		// LoadAd and LoadLocalImage both join paths onto adsDirectory, so it has to be set before
		// the coroutine starts.
		if (!GUISettingss.ps3)
		{
			StartCoroutine(LoadAd());
		}
	}

	public virtual System.Collections.IEnumerator LoadAd()
	{
		// The first reply is the base URL of the ad list. A reply containing "</" is treated as an
		// HTML page rather than a URL and sends control to the local fallback.
		UnityEngine.WWW www = new UnityEngine.WWW("http://www.motorbike-ads.example/Motorbike/Ads/adsurl.txt");
		string baseUrl = null;
		yield return www;
		if (!string.IsNullOrEmpty(www.error) || www.text.Contains("</"))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		baseUrl = www.text;
		// The list comes from the returned base URL, and its raw bytes are saved as ads.txt in the
		// cache folder before parsing.
		www = new UnityEngine.WWW(baseUrl + "ads.txt");
		yield return www;
		if (!string.IsNullOrEmpty(www.error) || www.text.Contains("</"))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.OSXDashboardPlayer)
		{
			System.IO.File.WriteAllBytes(adsDirectory + separator + "ads.txt", www.bytes);
		}
		string adsText = www.text;
		// Empty lines are dropped, so a trailing newline cannot be picked. A list with no lines
		// falls back to the local image below.
		string[] lines = adsText.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
		string line = lines.Length > 0 ? lines[UnityEngine.Random.Range(0, lines.Length)] : string.Empty;
		// Each line has the form image|link: "banner.jpg|target" gives imageName "banner.jpg" and
		// adurl "target". Fields after the second are ignored, and a line with no '|' falls back.
		string[] parts = line.Split('|');
		if (parts.Length < 2)
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		string imageName = parts[0];
		// The name is joined to both adsDirectory and the ad host URL, so anything other than a
		// bare file name goes to the fallback.
		if (!IsPlainFileName(imageName))
		{
			StartCoroutine(LoadLocalImage());
			yield break;
		}
		adurl = parts[1];
		// A cached image with this name is reused. Otherwise it is downloaded from the fixed ad
		// host, not from baseUrl.
		if (System.IO.File.Exists(adsDirectory + separator + imageName))
		{
			UnityEngine.WWW localImage = new UnityEngine.WWW("file://" + adsDirectory + separator + imageName);
			yield return localImage;
			if (!string.IsNullOrEmpty(localImage.error))
			{
				yield break;
			}
			// Material slot 1 holds the ad, so the renderer needs at least two materials.
			this.renderer.materials[1].mainTexture = localImage.texture;
		}
		else
		{
			UnityEngine.WWW remoteImage = new UnityEngine.WWW("http://www.motorbike-ads.example/Motorbike/Ads/" + imageName);
			yield return remoteImage;
			if (!string.IsNullOrEmpty(remoteImage.error) || remoteImage.text.Contains("<HEAD>") || remoteImage.text.Contains("<head>"))
			{
				StartCoroutine(LoadLocalImage());
				yield break;
			}
			System.IO.File.WriteAllBytes(adsDirectory + separator + imageName, remoteImage.bytes);
			this.renderer.materials[1].mainTexture = remoteImage.texture;
		}
		yield return null;
	}

	/// <summary>
	/// True only for a non-empty name with no directory part, so adsDirectory + separator + name
	/// stays directly inside adsDirectory. For example, "../a.jpg" and "x\a.jpg" are rejected and
	/// "a.jpg" passes.
	/// </summary>
	private static bool IsPlainFileName(string name)
	{
		if (string.IsNullOrEmpty(name) || name == "." || name == ".." || name.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) >= 0 || name.IndexOf('/') >= 0 || name.IndexOf('\\') >= 0)
		{
			return false;
		}
		return System.IO.Path.GetFileName(name) == name;
	}

	public virtual System.Collections.IEnumerator LoadLocalImage()
	{
		// Only .jpg files are candidates, so cached ads of other types are never shown from here.
		// An empty folder ends the coroutine and leaves the texture unchanged.
		string[] files = System.IO.Directory.GetFiles(adsDirectory, "*.jpg");
		if (files.Length < 1)
		{
			yield break;
		}
		// Reduces full paths to bare names so they can be joined to adsDirectory again.
		for (int i = 0; i < files.Length; i++)
		{
			// Backslashes become slashes so LastIndexOf finds the last separator: "C:\A\Ads\b.jpg"
			// becomes "b.jpg".
			files[i] = files[i].Replace("\\", "/");
			files[i] = files[i].Substring(files[i].LastIndexOf("/") + 1);
		}
		string imageName = files[UnityEngine.Random.Range(0, files.Length)];
		if (System.IO.File.Exists(adsDirectory + separator + imageName))
		{
			UnityEngine.WWW localImage = new UnityEngine.WWW("file://" + adsDirectory + separator + imageName);
			yield return localImage;
			if (!string.IsNullOrEmpty(localImage.error))
			{
				yield break;
			}
			this.renderer.materials[1].mainTexture = localImage.texture;
		}
		yield return null;
	}

	public virtual void OnMouseDown()
	{
		if (!GUISettingss.multiplayer)
		{
			if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.LinuxPlayer)
			{
				// Double quotes are stripped and the whole link is wrapped in quotes, so xdg-open
				// gets it as one argument; a null link becomes an empty argument. Shell.shell
				// waits for the process to exit, and its output is discarded.
				string argument = "\"" + (adurl ?? string.Empty).Replace("\"", string.Empty) + "\"";
				Shell.shell("xdg-open", argument);
			}
			else
			{
				UnityEngine.Application.OpenURL(adurl);
			}
		}
	}

	public virtual void Main()
	{
	}
}
