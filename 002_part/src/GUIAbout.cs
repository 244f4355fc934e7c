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

	// The key codes are the maker's secret, which is not here: this key is made at random each run,
	// so no code typed in can match.
	private static readonly byte[] codeKey = RandomNumberGenerator.GetBytes(32);

	public static string generatePassword(string email, string product)
	{
		byte[] mac = new HMACSHA256(codeKey).ComputeHash(Encoding.UTF8.GetBytes(email.Trim().ToLowerInvariant() + "|" + product));
		string hex = BitConverter.ToString(mac, 0, 8).Replace("-", String.Empty);
		return hex.Substring(0, 4) + "-" + hex.Substring(4, 4) + "-" + hex.Substring(8, 4) + "-" + hex.Substring(12, 4);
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
