// Stand-in for the VLink tracking plugin (VLinkPlugin): an id stable on one machine; each access is noted in the log and sent nowhere.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public static class VLinkPlugin
{
	public static string GetUniqueID()
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes("vlink:" + SystemInfo.deviceUniqueIdentifier))).Substring(0, 32).ToLowerInvariant();
	}

	public static void AccessVLinkAPI(string kind, string code, string userId)
	{
		Debug.Log("[VLink] " + kind + " " + code + " " + userId);
	}
}
