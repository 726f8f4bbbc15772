// Stand-in for the Unity engine's legacy networking (Network, MasterServer, HostData, NetworkPlayer, Ping), one process:
// this process is the only peer (NetworkPlayer 0). InitializeServer makes it the server; MasterServer keeps the host it
// registers; Connect to that host checks the password and the free slots and joins it as a client of its own server.
// The host can put in an object as the other peer (its first connection) instantiates it. While this peer is a server with
// a connection or a client, each enabled view of this peer's on an active object has its scripts write their state at
// the send rate, as the engine sends it (the other peer is played by the host's input lines, so nothing reads it).
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace UnityEngine
{
	public enum NetworkConnectionError { NoError, ConnectionFailed, TooManyConnectedPlayers, InvalidPassword }

	public enum NetworkDisconnection { Disconnected }

	public struct NetworkPlayer
	{
		internal readonly int index;
		internal NetworkPlayer(int index) { this.index = index; }
		public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.index == b.index; }
		public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.index != b.index; }
		public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).index == index; }
		public override int GetHashCode() { return index; }
		public override string ToString() { return index.ToString(); }
	}

	public static class Network
	{
		static readonly NetworkPlayer self = new NetworkPlayer(0);
		static readonly List<NetworkPlayer> clients = new List<NetworkPlayer>();
		static bool server, client;
		static int lastViewID, lastPlayer, sentPeriod;
		// Unity's Network.sendRate default: the state updates a second
		const float sendRate = 15f;
		internal static int session;
		internal static readonly Dictionary<NetworkViewID, List<string>> buffered = new Dictionary<NetworkViewID, List<string>>();

		public static string incomingPassword = "";
		internal static int maxConnections;

#pragma warning disable CA2255 // the stand-ins are reset from the host through Engine.Resetting
		[System.Runtime.CompilerServices.ModuleInitializer]
		internal static void Hook() { Engine.Resetting += Clear; Engine.FrameEnded += SendState; }
#pragma warning restore CA2255

		static void Clear()
		{
			clients.Clear(); buffered.Clear();
			server = client = false;
			lastViewID = lastPlayer = session = sentPeriod = 0;
			incomingPassword = "";
			maxConnections = 0;
			MasterServer.Clear();
		}

		public static bool isServer { get { return server; } }
		internal static bool isClient { get { return client; } }
		public static NetworkPlayer player { get { return self; } }
		public static NetworkPlayer[] connections { get { return clients.ToArray(); } }

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
		{
			if (server || client)
			{
				Engine.Log("Failed to initialize network interface: this peer is already connected");
				return NetworkConnectionError.ConnectionFailed;
			}
			server = true;
			session++;
			maxConnections = connections;
			Broadcast("OnServerInitialized");
			return NetworkConnectionError.NoError;
		}

		/// <summary>Joins the host if it is still registered by this process's server, the password matches and a slot is free.</summary>
		public static NetworkConnectionError Connect(HostData host, string password)
		{
			if (client)
			{
				Engine.Log("Failed to connect: already connected to a server");
				return NetworkConnectionError.ConnectionFailed;
			}
			NetworkConnectionError error = NetworkConnectionError.NoError;
			if (host == null || !server || MasterServer.registered == null || host.session != MasterServer.registered.session)
				error = NetworkConnectionError.ConnectionFailed;
			else if ((password ?? "") != (incomingPassword ?? ""))
				error = NetworkConnectionError.InvalidPassword;
			else if (clients.Count >= maxConnections)
				error = NetworkConnectionError.TooManyConnectedPlayers;
			if (error != NetworkConnectionError.NoError)
			{
				Broadcast("OnFailedToConnect", error);
				return error;
			}
			client = true;
			NetworkPlayer joined = new NetworkPlayer(++lastPlayer);
			clients.Add(joined);
			Broadcast("OnPlayerConnected", joined);
			Broadcast("OnConnectedToServer");
			return error;
		}

		/// <summary>Shuts the server (its registered host goes away) and the client connection down.</summary>
		public static void Disconnect()
		{
			if (!server && !client) return;
			server = client = false;
			clients.Clear();
			buffered.Clear();
			MasterServer.registered = null;
			Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
		}

		public static NetworkViewID AllocateViewID() { return AllocateViewID(self); }
		static NetworkViewID AllocateViewID(NetworkPlayer owner) { return new NetworkViewID(++lastViewID, owner.index); }

		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group)
		{
			if (!server && !client)
			{
				Engine.Log("Failed Network.Instantiate because we are not connected.");
				return null;
			}
			return InstantiateFor(self, prefab, position, rotation);
		}

		/// <summary>Hosting: an object that the other peer (the first connection) instantiates on the network, its views that peer's.</summary>
		public static Object InstantiateForPeer(Object prefab, Vector3 position, Quaternion rotation)
		{
			return InstantiateFor(clients[0], prefab, position, rotation);
		}

		static Object InstantiateFor(NetworkPlayer owner, Object prefab, Vector3 position, Quaternion rotation)
		{
			Object copy = Object.Instantiate(prefab, position, rotation);
			GameObject go = copy is Component ? ((Component)copy).gameObject : (GameObject)copy;
			GiveViewIDs(go.transform, owner);
			return copy;
		}

		static void GiveViewIDs(Transform t, NetworkPlayer owner)
		{
			foreach (NetworkView view in t.gameObject.GetComponents<NetworkView>()) view.viewID = AllocateViewID(owner);
			foreach (Transform child in t.children) GiveViewIDs(child, owner);
		}

		public static void Destroy(GameObject gameObject) { Object.Destroy(gameObject); }
		public static void Destroy(NetworkViewID viewID)
		{
			NetworkView view = NetworkView.Find(viewID);
			if (view == null) Engine.Log("Couldn't destroy object because the associated network view was not found");
			else Object.Destroy(view.gameObject);
		}

		public static void RemoveRPCs(NetworkViewID viewID) { buffered.Remove(viewID); }

		/// <summary>Once each 1/sendRate of game time while a connection runs: this peer's views write their state.</summary>
		static void SendState()
		{
			int period = (int)(Time.time * sendRate);
			if (period == sentPeriod || !(server && clients.Count > 0 || client)) return;
			sentPeriod = period;
			foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
				foreach (NetworkView view in go.GetComponents<NetworkView>())
					if (view.enabled && view.isMine) view.Write();
		}

		/// <summary>Sends a network message to every script of the active scene objects (disabled scripts too).</summary>
		internal static void Broadcast(string message, params object[] args)
		{
			foreach (GameObject go in Engine.SceneObjects().Where(g => g.activeInHierarchy))
				foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
					Engine.Send(mb, message, args);
		}
	}

	public class HostData
	{
		public string gameName, comment;
		public string[] ip;
		public int connectedPlayers, playerLimit;
		public bool passwordProtected;
		internal string gameType;
		internal int session;
	}

	public static class MasterServer
	{
		internal static HostData registered;
		static readonly List<HostData> received = new List<HostData>();

		internal static void Clear() { registered = null; received.Clear(); }

		public static void RegisterHost(string gameTypeName, string gameName, string comment)
		{
			if (!Network.isServer)
			{
				Engine.Log("It's not possible to register a host until it is running.");
				return;
			}
			registered = new HostData { gameType = gameTypeName, gameName = gameName, comment = comment, session = Network.session };
		}

		/// <summary>Takes a snapshot of the registered host of that game type, with its current players and password state.</summary>
		public static void RequestHostList(string gameTypeName)
		{
			received.Clear();
			if (registered == null || registered.gameType != gameTypeName) return;
			received.Add(new HostData
			{
				gameType = registered.gameType, gameName = registered.gameName, comment = registered.comment, session = registered.session,
				ip = new[] { "127.0.0.1" },
				connectedPlayers = Network.connections.Length + 1,
				playerLimit = Network.maxConnections + 1,
				passwordProtected = !string.IsNullOrEmpty(Network.incomingPassword)
			});
		}

		public static HostData[] PollHostList() { return received.ToArray(); }
	}

	/// <summary>An address of this machine answers at once (time 0 ms, loopback); any other address never answers here.</summary>
	public sealed class Ping
	{
		readonly bool done;
		public Ping(string address)
		{
			IPAddress a;
			done = IPAddress.TryParse(address, out a) && IPAddress.IsLoopback(a);
		}
		public bool isDone { get { return done; } }
		public int time { get { return done ? 0 : -1; } }
	}
}
