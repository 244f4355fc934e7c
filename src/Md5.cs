using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Hashes that the game's web requests carry: the lower-case hex MD5 of a string's UTF-8 bytes.
/// </summary>
public class Md5
{
	public static string Md5Sum(string strToEncrypt)
	{
		byte[] hashBytes = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(strToEncrypt));
		return BitConverter.ToString(hashBytes).Replace("-", String.Empty).ToLowerInvariant();
	}
}
