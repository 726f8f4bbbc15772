// Stand-in for Steamworks.NET (SteamManager, SteamUserStats, SteamFriends): a Steam client that is always running in
// this process; achievements set and stored are kept in memory, the persona name is the machine's user name.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SteamManager
{
	/// <summary>The stand-in client needs no start-up, so it is always initialized.</summary>
	public static bool Initialized { get { return true; } }
}

namespace Steamworks
{
	public static class SteamUserStats
	{
		static readonly List<string> set = new List<string>();
		static readonly List<string> stored = new List<string>();

#pragma warning disable CA2255 // hooks Engine.Resetting as the assembly loads
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook() { Engine.Resetting += () => { set.Clear(); stored.Clear(); }; }
#pragma warning restore CA2255

		/// <summary>Hosting: the achievements stored so far (names, in the order they were first stored).</summary>
		public static IEnumerable<string> StoredAchievements { get { return stored.ToArray(); } }

		public static bool RequestCurrentStats() { return true; }

		public static bool SetAchievement(string pchName)
		{
			if (!set.Contains(pchName)) set.Add(pchName);
			return true;
		}

		public static bool StoreStats()
		{
			foreach (string name in set) if (!stored.Contains(name)) stored.Add(name);
			return true;
		}
	}

	public static class SteamFriends
	{
		public static string GetPersonaName() { return Environment.UserName; }
	}
}
