// Stand-in for the device plugin NsPlugin (phone identifiers, memory figures): ids stable on one machine, memory read from this process.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class NsPlugin : MonoBehaviour
{
	/// <summary>Memory figures in MB.</summary>
	public class MemoryData
	{
		public float TotalUse;
		public float Threshold;
		public float DalvikTotal;
		public float DalvikKeep;
		public bool IsMemoryOver;
		public bool IsDarvikOver;
	}

	const float MB = 1024f * 1024f;

	static string Id(string kind)
	{
		return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(kind + ":" + SystemInfo.deviceUniqueIdentifier))).Substring(0, 32).ToLowerInvariant();
	}

	public static string GetSecureUDID() { return Id("udid"); }

	public static string GetIdfv() { return Id("idfv"); }

	public static string GetAccd() { return Id("adid"); }

	/// <summary>The process's memory against the device's times useRatio less bufferSize MB; the managed heap stands for Dalvik's, over at dalvikRatio of its limit.</summary>
	public MemoryData GetMemoryInfo(int bufferSize, float useRatio, float dalvikRatio)
	{
		MemoryData data = new MemoryData();
		data.TotalUse = System.Diagnostics.Process.GetCurrentProcess().WorkingSet64 / MB;
		data.Threshold = SystemInfo.systemMemorySize * useRatio - bufferSize;
		data.DalvikTotal = GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / MB;
		data.DalvikKeep = GC.GetTotalMemory(false) / MB;
		data.IsMemoryOver = data.TotalUse > data.Threshold;
		data.IsDarvikOver = data.DalvikKeep > data.DalvikTotal * dalvikRatio;
		return data;
	}

	/// <summary>Writes the memory figures to the log.</summary>
	public void OutputMemoryInfo(int size)
	{
		MemoryData data = GetMemoryInfo(0, 1f, 1f);
		Debug.Log("[NsPlugin] " + size + "MB: TotalUse " + data.TotalUse + " DalvikKeep " + data.DalvikKeep + " DalvikTotal " + data.DalvikTotal);
	}
}
