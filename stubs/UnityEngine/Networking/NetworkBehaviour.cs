// Stand-in for Unity's UNET high-level API (UnityEngine.Networking): NetworkBehaviour with the overridable serialization
// hooks, NetworkWriter/NetworkReader over a byte buffer, NetworkAnimator keeping its parameter auto-send flags.
using System.IO;

namespace UnityEngine.Networking
{
	public class NetworkBehaviour : MonoBehaviour
	{
		public virtual void OnStartLocalPlayer() { }
		public virtual void PreStartClient() { }
		public virtual bool OnSerialize(NetworkWriter writer, bool initialState) { return false; }
		public virtual void OnDeserialize(NetworkReader reader, bool initialState) { }

		/// <summary>Hosting: one state update: `from` serializes into a writer, `to` deserializes from a reader over the
		/// written bytes. Returns what OnSerialize returned (whether anything was dirty).</summary>
		public static bool Synchronize(NetworkBehaviour from, NetworkBehaviour to, bool initialState)
		{
			NetworkWriter writer = new NetworkWriter();
			bool dirty = from.OnSerialize(writer, initialState);
			to.OnDeserialize(new NetworkReader(writer.stream.ToArray()), initialState);
			return dirty;
		}
	}

	public class NetworkWriter
	{
		internal readonly MemoryStream stream = new MemoryStream();
		internal NetworkWriter() { }
	}

	public class NetworkReader
	{
		internal readonly MemoryStream stream;
		internal NetworkReader(byte[] bytes) { stream = new MemoryStream(bytes); }
	}

	public class NetworkAnimator : NetworkBehaviour
	{
		[SerializeField] uint parameterSendBits;

		public void SetParameterAutoSend(int index, bool value)
		{
			if (index < 0 || index > 31) return;
			if (value) parameterSendBits |= 1u << index; else parameterSendBits &= ~(1u << index);
		}

		/// <summary>Hosting: whether the parameter at that index is sent automatically.</summary>
		internal bool GetParameterAutoSend(int index) { return index >= 0 && index <= 31 && (parameterSendBits & (1u << index)) != 0; }
	}
}
