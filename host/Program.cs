// The start: does the Unity player's part. It registers the scenes, runs frames of 1/60 s, feeds the input script to
// the controllers, and prints the log, each scene load and, at the end, the screen and the PlayerPrefs.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
	public static class Program
	{
		public static int Main(string[] args)
		{
			string scene = "Intro", input = null, prefs = null;
			int frames = 36000, joysticks = 0;
			for (int i = 0; i + 1 < args.Length; i += 2)
			{
				switch (args[i])
				{
					case "--scene": scene = args[i + 1]; break;
					case "--frames": frames = int.Parse(args[i + 1]); break;
					case "--joysticks": joysticks = int.Parse(args[i + 1]); break;
					case "--input": input = args[i + 1]; break;
					case "--prefs": prefs = args[i + 1]; break;
					default: Console.Error.WriteLine("usage: host [--scene NAME] [--frames N] [--joysticks N] [--input FILE] [--prefs FILE]"); return 2;
				}
			}
			Engine.SceneLoaded += name => Console.WriteLine("scene: " + name);
			Start(scene, joysticks, prefs);
			Run(input == null ? new InputLine[0] : InputScript.Read(File.ReadAllLines(input)), frames);
			Console.Write(Screen.Dump());
			return 0;
		}

		/// <summary>A fresh world with every scene registered, the controllers declared, and the first scene loaded.</summary>
		public static void Start(string scene, int joysticks, string prefsPath)
		{
			Engine.Reset(prefsPath);
			Input.JoystickCount = joysticks;
			Scenes.RegisterAll();
			Engine.LoadScene(scene);
		}

		/// <summary>Runs frames until Application.Quit or the frame count, applying each input line at its frame.</summary>
		public static void Run(IEnumerable<InputLine> script, int frames)
		{
			ILookup<int, InputLine> byFrame = script.ToLookup(l => l.Frame);
			for (int frame = 1; frame <= frames && !Engine.QuitRequested; frame++)
			{
				foreach (InputLine line in byFrame[frame])
				{
					if (line.Peer != null) Peer(line.Peer);
					else if (line.Typed != null) UnityEngine.UI.InputField.Type(line.Typed);
					else if (line.Player < 0) Open(line.Action);
					else Rewired.ReInput.SetInput(line.Player, line.Action, line.Value);
				}
				Engine.Step();
			}
		}

		/// <summary>`frame;open;CANVAS`: what MainMenuManager's missing online item would do (no game script opens the online
		/// menu): the main menu canvas off, that canvas on and its menu sent MenuIn(true).</summary>
		static void Open(string canvas)
		{
			GameObject.Find("MainMenuCanvas").GetComponent<Canvas>().enabled = false;
			GameObject menu = GameObject.Find(canvas);
			menu.GetComponent<Canvas>().enabled = true;
			menu.SendMessage("MenuIn", true);
		}

		/// <summary>What the other peer of an online match sends (one process has no second peer): `frame;peer;lost` drops
		/// the connection between them (this process's server goes, with its registered host); `frame;peer;viking;N` puts
		/// its viking N in, as its NetworkManager does in each level (player and team N; its HUD panel, its count);
		/// `frame;peer;OBJECT;RPC;ARG...` sends the RPC to OBJECT's NetworkView, each argument read as the RPC declares it
		/// (a view id: the named object's; a player: the peer).</summary>
		static void Peer(string[] args)
		{
			if (args[0] == "lost")
			{
				Network.Disconnect();
				return;
			}
			if (args[0] == "viking")
			{
				GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
				GameObject viking = (GameObject)Network.InstantiateForPeer(game.CharacterPrefabs[int.Parse(args[1])], game.GetValidSpawnPoints(), Quaternion.identity);
				VikingsController controller = viking.GetComponent<VikingsController>();
				//Its player and team index, as its first state update (VikingNetworkSerializer) brings them
				controller.PlayerIndex = controller.TeamIndex = int.Parse(args[1]);
				NetworkManager.instance.VikingIsIn(viking, int.Parse(args[1]));
				return;
			}
			NetworkView view = GameObject.Find(args[0]).GetComponent<NetworkView>();
			MethodInfo rpc = view.GetComponents<MonoBehaviour>().Select(mb => mb.GetType().GetMethod(args[1], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)).First(m => m != null);
			ParameterInfo[] parameters = rpc.GetParameters();
			view.RPC(args[1], RPCMode.All, args.Skip(2).Select((arg, i) => Argument(parameters[i].ParameterType, arg)).ToArray());
		}

		static object Argument(Type type, string text)
		{
			if (type == typeof(NetworkViewID)) return GameObject.Find(text).GetComponent<NetworkView>().viewID;
			if (type == typeof(NetworkPlayer)) return Network.connections[0];
			return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
		}
	}

	public struct InputLine
	{
		public int Frame, Player;
		public string Action;
		public float Value;
		public string[] Peer;
		public string Typed;
	}

	/// <summary>The input script: one line a change, `frame;player;action;value` (or `frame;open;CANVAS`, `frame;type;TEXT`, `frame;peer;...`).</summary>
	public static class InputScript
	{
		public static IEnumerable<InputLine> Read(IEnumerable<string> lines)
		{
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				string[] p = line.Split(';');
				if (p[1] == "peer") { yield return new InputLine { Frame = int.Parse(p[0]), Peer = p.Skip(2).ToArray() }; continue; }
				if (p[1] == "type") { yield return new InputLine { Frame = int.Parse(p[0]), Typed = p[2] }; continue; }
				if (p[1] == "open") { yield return new InputLine { Frame = int.Parse(p[0]), Player = -1, Action = p[2] }; continue; }
				yield return new InputLine { Frame = int.Parse(p[0]), Player = int.Parse(p[1]), Action = p[2], Value = float.Parse(p[3], CultureInfo.InvariantCulture) };
			}
		}
	}
}
