// Stand-in for the Unity engine (UnityEngine): SystemInfo, what the device says about itself.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
	public static class SystemInfo
	{
		static string id;

		/// <summary>Stable per machine: a hash of the machine's name.</summary>
		public static string deviceUniqueIdentifier
		{
			get
			{
				if (id == null)
					id = Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
				return id;
			}
		}

		public static string deviceModel { get { return "Stand-in Device"; } }
		public static string deviceName { get { return Environment.MachineName; } }
		public static string operatingSystem { get { return "Android OS (stand-in) / " + Environment.OSVersion; } }
		public static int systemMemorySize { get { return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20); } }
	}
}
