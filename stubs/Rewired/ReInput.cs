// Stand-in for the Rewired input plugin (ReInput, Player, Controller): four players (ids 0-3) read the input state
// that the host sets each frame; player i owns joystick i while i < Input.JoystickCount (the host's joysticks); a
// player without a joystick plays on the keyboard and gets no input while its "Keyboard" maps are disabled.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace Rewired
{
	public enum ControllerType
	{
		Keyboard,
		Joystick
	}

	public sealed class ControllerStatusChangedEventArgs : EventArgs
	{
	}

	public sealed class Controller
	{
		internal Controller(bool connected) { isConnected = connected; }
		public bool isConnected { get; private set; }
	}

	public static class ReInput
	{
		static readonly Player[] all = { new Player(0), new Player(1), new Player(2), new Player(3) };
		internal static readonly Controller keyboard = new Controller(true);

		public static bool isReady { get { return true; } }
		public static PlayerHelper players { get; } = new PlayerHelper();
		public static ControllerHelper controllers { get; } = new ControllerHelper();

		/// <summary>Hosting: the value of a player's action from this frame on (a button is held while it is non-zero).</summary>
		public static void SetInput(int playerId, string action, float value)
		{
			if (playerId < 0 || playerId >= all.Length) throw new ArgumentOutOfRangeException("playerId");
			all[playerId].values[action] = value;
		}

#pragma warning disable CA2255 // hooks Engine.Resetting as the assembly loads
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook()
		{
			Engine.Resetting += () => { foreach (Player p in all) p.Clear(); };
			Engine.FrameEnded += () => { foreach (Player p in all) p.EndFrame(); };
		}
#pragma warning restore CA2255

		public sealed class PlayerHelper
		{
			internal PlayerHelper() { }
			/// <summary>Every player; there is no System player here, so it counts the four players.</summary>
			public int allPlayerCount { get { return all.Length; } }
			public Player GetPlayer(int playerId) { return playerId >= 0 && playerId < all.Length ? all[playerId] : null; }
			public IList<Player> GetPlayers() { return GetPlayers(false); }
			public IList<Player> GetPlayers(bool includeSystemPlayer) { return new ReadOnlyCollection<Player>(all); }
		}

		public sealed class ControllerHelper
		{
			internal ControllerHelper() { }
			public int GetControllerCount(ControllerType controllerType) { return controllerType == ControllerType.Joystick ? Input.JoystickCount : 1; }
		}
	}

	public sealed class Player
	{
		internal readonly Dictionary<string, float> values = new Dictionary<string, float>();
		readonly HashSet<string> heldLastFrame = new HashSet<string>();
		readonly HashSet<string> disabledCategories = new HashSet<string>();

		internal Player(int playerId)
		{
			id = playerId;
			isPlaying = true;
			controllers = new ControllerHelper(this);
		}

		public int id { get; private set; }
		public bool isPlaying { get; set; }
		public ControllerHelper controllers { get; private set; }

		/// <summary>A joystick player always gets its input; a keyboard player only while its "Keyboard" maps are enabled.</summary>
		bool ReceivesInput { get { return controllers.joystickCount > 0 || !disabledCategories.Contains("Keyboard"); } }

		float Value(string action)
		{
			float v;
			return ReceivesInput && values.TryGetValue(action, out v) ? v : 0f;
		}

		public float GetAxis(string actionName) { return Value(actionName); }
		public float GetAxisRaw(string actionName) { return Value(actionName); }
		public bool GetButtonDown(string actionName) { return Value(actionName) != 0f && !heldLastFrame.Contains(actionName); }
		public bool GetButtonUp(string actionName) { return Value(actionName) == 0f && heldLastFrame.Contains(actionName); }

		internal void EndFrame()
		{
			heldLastFrame.Clear();
			foreach (string action in values.Keys) if (Value(action) != 0f) heldLastFrame.Add(action);
		}

		internal void Clear()
		{
			values.Clear();
			heldLastFrame.Clear();
			disabledCategories.Clear();
			isPlaying = true;
		}

		public sealed class ControllerHelper
		{
			readonly Player player;

			internal ControllerHelper(Player owner)
			{
				player = owner;
				maps = new MapHelper(owner);
			}

			public Controller Keyboard { get { return ReInput.keyboard; } }
			public int joystickCount { get { return player.id < Input.JoystickCount ? 1 : 0; } }
			public MapHelper maps { get; private set; }

			public sealed class MapHelper
			{
				readonly Player player;
				internal MapHelper(Player owner) { player = owner; }

				public void SetMapsEnabled(bool state, string categoryName)
				{
					if (state) player.disabledCategories.Remove(categoryName);
					else player.disabledCategories.Add(categoryName);
				}
			}
		}
	}
}
