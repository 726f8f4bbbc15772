// Stand-in for the Unity engine (UnityEngine.AnimationModule): Animator keeps its parameters and a current state.
// Clips and controllers are assets that can't be had, so a scene setup gives an animator a small table (hosting calls
// OnTrigger, OnBool, StateOnTrigger, state) standing for the clips' animation events and the state machine's states.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		class Entry { public string parameter; public bool trigger, value; public float delay; public string method, state; public object argument; }
		class Pending { public Entry entry; public float left; public int frame; }

		static readonly List<Animator> running = new List<Animator>();

		List<Entry> table = new List<Entry>();
		string defaultState = "";
		[NonSerialized] string currentState;
		[NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		[NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
		[NonSerialized] readonly List<Pending> pending = new List<Pending>();

		// static state exists only once the type is touched, so subscribing then is soon enough
		static Animator()
		{
			Engine.Resetting += running.Clear;
			Engine.FrameEnded += Tick;
		}

		/// <summary>Hosting: the current state's name; setting it makes it the initial state too (a clone starts there).</summary>
		public string state
		{
			get { return currentState ?? defaultState; }
			set { defaultState = value; currentState = value; }
		}

		/// <summary>Hosting: when this trigger is set, after afterSeconds of game time the animation event calls method
		/// (with the event's argument, if it has one) on this GameObject.</summary>
		public void OnTrigger(string trigger, float afterSeconds, string method, object argument = null)
		{
			table.Add(new Entry { parameter = trigger, trigger = true, delay = afterSeconds, method = method, argument = argument });
		}

		/// <summary>Hosting: when this trigger is set, after afterSeconds (default at once) of game time the current state becomes state.</summary>
		public void StateOnTrigger(string trigger, string state, float afterSeconds = 0f)
		{
			table.Add(new Entry { parameter = trigger, trigger = true, delay = afterSeconds, state = state });
		}

		/// <summary>Hosting: when this bool becomes value, after afterSeconds of game time method is called on this GameObject
		/// (cancelled if the bool changes back first).</summary>
		public void OnBool(string name, bool value, float afterSeconds, string method)
		{
			table.Add(new Entry { parameter = name, value = value, delay = afterSeconds, method = method });
		}

		public void SetTrigger(string name)
		{
			List<Entry> taken = table.Where(e => e.trigger && e.parameter == name).ToList();
			// a trigger that no transition takes stays set, as in Unity
			bools[name] = taken.Count == 0;
			if (taken.Count > 0)
			{
				// a trigger that takes the animator to its clip leaves the clip that was playing: its events still to come are dropped
				pending.RemoveAll(p => p.entry.trigger);
				Schedule(name, true, taken);
			}
		}

		public void SetBool(string name, bool value)
		{
			bool was = GetBool(name);
			bools[name] = value;
			if (was != value) Schedule(name, false, table.Where(e => !e.trigger && e.parameter == name && e.value == value).ToList());
		}

		public bool GetBool(string name) { bool v; return bools.TryGetValue(name, out v) && v; }
		public void SetFloat(string name, float value) { floats[name] = value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }

		/// <summary>The clip starts again: what the parameter started before and hasn't happened yet is dropped.</summary>
		void Schedule(string parameter, bool trigger, List<Entry> entries)
		{
			pending.RemoveAll(p => p.entry.parameter == parameter && p.entry.trigger == trigger);
			foreach (Entry e in entries) pending.Add(new Pending { entry = e, left = e.delay, frame = Engine.Frame });
			if (pending.Count > 0 && !running.Contains(this)) running.Add(this);
		}

		/// <summary>End of frame: time passes for the pending events of every enabled animator on an active GameObject.</summary>
		static void Tick()
		{
			foreach (Animator a in running.ToList())
			{
				if (a.destroyed || a.pending.Count == 0) { running.Remove(a); continue; }
				if (!a.enabled || !a.gameObject.activeInHierarchy) continue;
				foreach (Pending p in a.pending) if (p.frame < Engine.Frame) p.left -= Time.deltaTime;
				foreach (Pending p in a.pending.Where(p => p.left <= 1e-5f).OrderBy(p => p.left).ToList())
				{
					if (a.destroyed) break;
					if (!a.pending.Remove(p)) continue;
					if (p.entry.state != null) a.currentState = p.entry.state;
					if (p.entry.method != null) a.gameObject.SendMessage(p.entry.method, p.entry.argument);
				}
			}
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string name;
		internal AnimatorStateInfo(string name) { this.name = name; }
		public bool IsName(string name) { return name == this.name || name == "Base Layer." + this.name; }
	}
}
