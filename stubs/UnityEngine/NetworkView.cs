// Stand-in for the Unity engine's legacy networking (NetworkView, NetworkViewID, RPC, BitStream), one process: an RPC
// calls the [RPC] method on the view's own scripts when the mode includes this peer and keeps the buffered ones per view;
// at each state send a view's scripts write their OnSerializeNetworkView into a BitStream, which really writes values to
// bytes and reads them back, so one view's state can be read into another's.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum RPCMode { All, AllBuffered, OthersBuffered }

	[AttributeUsage(AttributeTargets.Method)]
	public sealed class RPC : Attribute { }

	public struct NetworkMessageInfo { }

	public struct NetworkViewID
	{
		internal readonly int id, owner;
		internal NetworkViewID(int id, int owner) { this.id = id; this.owner = owner; }
		public static NetworkViewID unassigned { get { return default(NetworkViewID); } }
		public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id && a.owner == b.owner; }
		public static bool operator !=(NetworkViewID a, NetworkViewID b) { return !(a == b); }
		public override bool Equals(object o) { return o is NetworkViewID && (NetworkViewID)o == this; }
		public override int GetHashCode() { return id * 31 + owner; }
		public override string ToString() { return "ViewID " + id + " " + owner; }
	}

	public sealed class NetworkView : Behaviour
	{
		[NonSerialized] NetworkViewID id = Network.AllocateViewID();

		public NetworkViewID viewID { get { return id; } set { id = value; } }
		public bool isMine { get { return id != NetworkViewID.unassigned && id.owner == Network.player.index; } }

		public static NetworkView Find(NetworkViewID viewID)
		{
			foreach (GameObject go in Engine.SceneObjects())
				foreach (NetworkView view in go.GetComponents<NetworkView>())
					if (view.id == viewID) return view;
			return null;
		}

		public void RPC(string name, RPCMode mode, params object[] args)
		{
			if (!Network.isServer && !Network.isClient)
			{
				Engine.Log("Can't send RPC function since no connection was started.");
				return;
			}
			if (mode != RPCMode.All)
			{
				List<string> list;
				if (!Network.buffered.TryGetValue(id, out list)) Network.buffered[id] = list = new List<string>();
				list.Add(name);
			}
			if (mode == RPCMode.OthersBuffered) return;
			bool found = false;
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>())
			{
				MethodInfo m = Engine.Method(mb.GetType(), name);
				if (m == null || !m.IsDefined(typeof(RPC), true)) continue;
				found = true;
				object[] pass = args ?? new object[0];
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == pass.Length + 1 && ps[pass.Length].ParameterType == typeof(NetworkMessageInfo))
					pass = pass.Concat(new object[] { new NetworkMessageInfo() }).ToArray();
				bool fits = ps.Length == pass.Length;
				for (int i = 0; fits && i < ps.Length; i++)
					fits = pass[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(pass[i]);
				if (fits) Engine.Send(mb, name, pass);
				else Engine.Log("Sending RPC '" + name + "' failed because the supplied parameters don't match the rpc declaration.");
			}
			if (!found) Engine.Log("RPC call failed because the function '" + name + "' does not exist in any script attached to'" + gameObject.name + "'");
		}

		/// <summary>Hosting: one state update, as the network sends it: the scripts of `from` write their
		/// OnSerializeNetworkView into a stream, the scripts of `to` read theirs from the same bytes.</summary>
		public static void Synchronize(NetworkView from, NetworkView to)
		{
			BitStream reading = new BitStream(from.Write().ToArray());
			foreach (MonoBehaviour mb in to.GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnSerializeNetworkView", reading, new NetworkMessageInfo());
		}

		/// <summary>The view's scripts write their OnSerializeNetworkView into a new stream, as at each state send.</summary>
		internal BitStream Write()
		{
			BitStream writing = new BitStream(null);
			foreach (MonoBehaviour mb in GetComponents<MonoBehaviour>()) Engine.Send(mb, "OnSerializeNetworkView", writing, new NetworkMessageInfo());
			return writing;
		}
	}

	public sealed class BitStream
	{
		readonly MemoryStream data;
		readonly BinaryWriter writer;
		readonly BinaryReader reader;

		/// <summary>Null: a stream to write; bytes: a stream that reads them.</summary>
		internal BitStream(byte[] bytes)
		{
			data = bytes == null ? new MemoryStream() : new MemoryStream(bytes);
			if (bytes == null) writer = new BinaryWriter(data); else reader = new BinaryReader(data);
		}

		internal byte[] ToArray() { return data.ToArray(); }
		bool Has(int bytes) { return data.Length - data.Position >= bytes; }

		public bool isWriting { get { return writer != null; } }

		public void Serialize(ref int value) { if (isWriting) writer.Write(value); else if (Has(4)) value = reader.ReadInt32(); }
		public void Serialize(ref float value) { if (isWriting) writer.Write(value); else if (Has(4)) value = reader.ReadSingle(); }
		public void Serialize(ref bool value) { if (isWriting) writer.Write(value); else if (Has(1)) value = reader.ReadBoolean(); }
		public void Serialize(ref Vector3 value)
		{
			Serialize(ref value.x); Serialize(ref value.y); Serialize(ref value.z);
		}
		public void Serialize(ref NetworkViewID value)
		{
			int id = value.id, owner = value.owner;
			Serialize(ref id); Serialize(ref owner);
			value = new NetworkViewID(id, owner);
		}
	}
}
