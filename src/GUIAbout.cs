using UnityEngine;
using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The About screen and the licence state that the intro, the in-game lock, the online login and
/// the ads read: unlocked, coins, expiry, and the licence server addresses.
/// </summary>
[Serializable]
public class GUIAbout : MonoBehaviour
{
	[NonSerialized]
	public static bool unlocked = false;
	[NonSerialized]
	public static bool macappstore = false;
	[NonSerialized]
	public static bool coincharged = false;
	[NonSerialized]
	public static int koins = 0;
	[NonSerialized]
	public static string expiration = String.Empty;
	[NonSerialized]
	public static string thesaddress = "http://www.vendor.example/Motorbike/Licenses/Subscription.php";
	[NonSerialized]
	public static string thepaddress = "http://www.vendor.example/Motorbike/Licenses/PayPerPlay.php";
	[NonSerialized]
	public static string theppaddress = "http://www.vendor.example/Motorbike/Licenses/ChargeCoin.php";
	[NonSerialized]
	public static string themaddress = "http://www.vendor.example/Motorbike/Licenses/Register.php";

	public GUISkin skinrest;

	private string email = String.Empty;
	private string keyCode = String.Empty;
	private bool saved;

	// The key codes are the maker's secret, which is not here: this key is made at random each run,
	// so no code typed in can match.
	private static readonly byte[] codeKey = RandomNumberGenerator.GetBytes(32);

	public static string generatePassword(string email, string product)
	{
		byte[] mac = new HMACSHA256(codeKey).ComputeHash(Encoding.UTF8.GetBytes(email.Trim().ToLowerInvariant() + "|" + product));
		string hex = BitConverter.ToString(mac, 0, 8).Replace("-", String.Empty);
		return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
	}

	public virtual void Start()
	{
		email = PlayerPrefs.GetString("Email", String.Empty);
		keyCode = PlayerPrefs.GetString("KeyCode", String.Empty);
	}

	/// <summary>The e-mail and key code, saved for the intro to check at the next start, and the licence state.</summary>
	public virtual void OnGUI()
	{
		float maxwidth = Screen.width;
		if (Screen.width < GUISettingss.widthLimit)
		{
			GUI.matrix = Matrix4x4.TRS(Vector3.zero, Quaternion.AngleAxis(0f, new Vector3(0f, 1f, 0f)), new Vector3(1f * Screen.width / GUISettingss.widthLimit, 1f * Screen.width / GUISettingss.widthLimit, 1f));
			maxwidth = GUISettingss.widthLimit;
		}
		GUI.skin = skinrest;
		float x = maxwidth * 0.5f - 250;
		GUI.Label(new Rect(x, 130, 500, 40), "Enter the e-mail and key code of your licence.");
		GUI.Label(new Rect(x, 180, 150, 40), "E-mail");
		email = GUI.TextField(new Rect(x + 150, 180, 350, 40), email);
		GUI.Label(new Rect(x, 230, 150, 40), "Key Code");
		keyCode = GUI.TextField(new Rect(x + 150, 230, 350, 40), keyCode);
		if (GUI.Button(new Rect(x + 150, 280, 350, 50), "Save"))
		{
			PlayerPrefs.SetString("Email", email);
			PlayerPrefs.SetString("KeyCode", keyCode);
			saved = true;
		}
		if (saved)
		{
			GUI.Label(new Rect(x, 340, 500, 40), "Saved. The key code is checked at the next start.");
		}
		GUI.Label(new Rect(x, 390, 500, 40), unlocked ? "Licence: unlocked" : "Licence: locked");
		GUI.Label(new Rect(x, 430, 500, 40), "Game coins: " + koins);
		GUI.Label(new Rect(x, 470, 500, 40), "Expires: " + expiration);
	}

	/// <summary>This machine's network card address, as XX-XX-XX-XX-XX-XX.</summary>
	public static string getMacAddress()
	{
		foreach (NetworkInterface card in NetworkInterface.GetAllNetworkInterfaces())
		{
			byte[] address = card.GetPhysicalAddress().GetAddressBytes();
			if (card.NetworkInterfaceType != NetworkInterfaceType.Loopback && address.Length == 6 && address.Any(b => b != 0))
				return BitConverter.ToString(address);
		}
		return "00-00-00-00-00-00";
	}
}
