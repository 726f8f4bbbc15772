// Stand-in for Unity UI (UnityEngine.EventSystems): EventSystem, the scene's one event system and the UI object
// selected in it.
using System;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		[NonSerialized] GameObject selected;

		/// <summary>The enabled EventSystem on an active GameObject of the scene.</summary>
		public static EventSystem current { get { return Object.FindObjectsOfType<EventSystem>().FirstOrDefault(e => e.enabled); } }

		/// <summary>Settable for hosting: the host selects the UI object it clicks.</summary>
		public GameObject currentSelectedGameObject { get { return selected; } set { selected = value; } }
	}
}
