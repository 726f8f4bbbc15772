// Acts as the host for the tests: a fresh world through the host's own scenes and loop, the log kept for the test.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
	static class Play
	{
		public static List<string> Log = new List<string>();
		public static List<string> Loaded = new List<string>();

		/// <summary>
		/// Subscribed once for the whole run. Fresh clears the list, so a test sees only the scenes
		/// loaded since its own Start.
		/// </summary>
		static Play() { Engine.SceneLoaded += name => Loaded.Add(name); }

		// one file a test run, so that runs at the same time don't read each other's saves
		static readonly string path = Path.Combine(Path.GetTempPath(), "vikings-test-prefs-" + System.Environment.ProcessId + ".txt");

		/// <summary>A fresh world starting at the scene; the saved prefs (if any) are written first, as a file the host reads.</summary>
		public static void Start(string scene, int joysticks = 0, Dictionary<string, object> saved = null)
		{
			Fresh();
			// Start begins from no prefs at all, unless some are given. Restart never deletes the
			// file, so it reads what the previous run saved.
			File.Delete(path);
			if (saved != null)
			{
				Engine.Reset(path);
				foreach (KeyValuePair<string, object> kv in saved)
				{
					// Any value that is not an int or a float is cast to string, so other types
					// throw here.
					if (kv.Value is int) PlayerPrefs.SetInt(kv.Key, (int)kv.Value);
					else if (kv.Value is float) PlayerPrefs.SetFloat(kv.Key, (float)kv.Value);
					else PlayerPrefs.SetString(kv.Key, (string)kv.Value);
				}
				// Saved before the host starts, so the prefs are in the file when the game first
				// reads it.
				PlayerPrefs.Save();
			}
			Host.Program.Start(scene, joysticks, path);
		}

		/// <summary>The game started again, as a new process: a fresh world at the scene, reading the prefs the last run saved.</summary>
		public static void Restart(string scene, int joysticks = 0)
		{
			Fresh();
			Host.Program.Start(scene, joysticks, path);
		}

		static void Fresh()
		{
			FreshStatics();
			// This is a new list, not a cleared one, and Engine.Log is rebound to it. Lines from
			// the previous test never reach this test's Errors.
			Log = new List<string>();
			Loaded.Clear();
			Engine.Log = Log.Add;
		}

		/// <summary>The game's static state as a new process has it: the values taken before any game code ran.</summary>
		static Dictionary<FieldInfo, object> initialStatics;
		static void FreshStatics()
		{
			// The snapshot is taken once, at the first Fresh. Class constructors are forced to run
			// first, so it records the initialised values, not the zeros a later lazy constructor
			// would overwrite.
			if (initialStatics == null)
			{
				initialStatics = new Dictionary<FieldInfo, object>();
				// Open generic types have no static values to read, so they are skipped.
				foreach (System.Type t in typeof(GameManager).Assembly.GetTypes().Where(t => !t.IsGenericTypeDefinition))
				{
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					// Consts and readonly fields are skipped. Only fields that can be set back are
					// recorded.
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
						if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null));
				}
			}
			// The snapshot is copied again on restore, so a test that changes a restored array or
			// list never changes the snapshot.
			foreach (KeyValuePair<FieldInfo, object> kv in initialStatics) kv.Key.SetValue(null, Copy(kv.Value));
		}
		/// <summary>
		/// The copy is shallow. Arrays are cloned and generic lists are rebuilt from their items.
		/// Other objects are shared as they are.
		/// </summary>
		static object Copy(object value)
		{
			if (value is System.Array) return ((System.Array)value).Clone();
			if (value is System.Collections.IList && value.GetType().IsGenericType) return System.Activator.CreateInstance(value.GetType(), value);
			return value;
		}

		public static void Frames(int n) { Host.Program.Run(new Host.InputLine[0], n); }
		/// <summary>
		/// The host runs 60 frames a second. The +1 makes even a tiny time run at least one frame:
		/// 0.25 s gives 15 + 1 = 16 frames.
		/// </summary>
		public static void Seconds(float s) { Frames((int)(s * 60) + 1); }

		/// <summary>Holds an action for a few frames, then lets go and waits a few frames.</summary>
		public static void Press(int player, string action, float value = 1f)
		{
			Rewired.ReInput.SetInput(player, action, value);
			// A press takes 6 frames in all: 3 held, 3 released.
			Frames(3);
			Rewired.ReInput.SetInput(player, action, 0);
			Frames(3);
		}

		public static GameObject Find(string name) { return GameObject.Find(name); }

		/// <summary>The exceptions the scripts threw (each is logged with its type).</summary>
		public static IEnumerable<string> Errors { get { return Log.Where(l => l.Contains("Exception")); } }
	}
}
