// Stand-in for the Unity engine (UnityEngine.Events): UnityEvent keeps the listeners added to it and calls them on Invoke.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }

		/// <summary>Calls every listener in the order added (the host uses it to click a Button).</summary>
		public void Invoke() { foreach (UnityAction call in listeners.ToList()) call(); }
	}
}
