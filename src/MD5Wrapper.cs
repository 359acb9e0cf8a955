using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// Wrapper class for the .NET MD5 functionality.
/// </summary>
[NotRenamed]
[NotConverted]
public static class MD5Wrapper
{
	/// <summary>
	/// Returns an MD5 hash for the given string.  Note that UTF-8 encoding is used.
	/// </summary>
	/// <param name='strToEncrypt'>
	/// A string to hash.
	/// </param>
	[NotRenamed]
	public static string Md5Sum(string strToEncrypt)
	{
		UTF8Encoding ue = new UTF8Encoding();
		// A null string throws here, because UTF8Encoding.GetBytes rejects null.
		byte[] bytes = ue.GetBytes(strToEncrypt);
		
		MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
		byte[] hashBytes = md5.ComputeHash(bytes);
		
		string hashString = string.Empty;
		
		for (int i = 0; i < hashBytes.Length; i++)
		{
			// Each byte becomes two lowercase hex digits: 0x0A gives "a", padded to "0a".
			hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
		}
		
		// An MD5 hash is 16 bytes, so the string is already 32 characters long and this padding
		// adds nothing.
		return hashString.PadLeft(32, '0');
	}
}
