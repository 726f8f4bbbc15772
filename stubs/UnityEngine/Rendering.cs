// Stand-in for the Unity engine (rendering and particles): Renderer, SpriteRenderer, TrailRenderer, Sprite, Material,
// TextMesh, ParticleSystem. Nothing is drawn: each keeps the state the scripts set (enabled, colour, sprite, text,
// playing), and art that can't be had is a blank named placeholder. A particle system that sends collision messages
// is reached by the physics step (PhysicsWorld.cs), which sends OnParticleCollision.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Sprite : Object
	{
		/// <summary>Hosting: a blank sprite standing for the named art.</summary>
		public Sprite(string name) { this.name = name; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		internal Material(string name) { this.name = name; }

		public void SetColor(string name, Color color) { colors[name] = color; }

		/// <summary>Hosting: the colour last set under that property name ((0, 0, 0, 0) if none).</summary>
		internal Color GetColor(string name) { Color c; return colors.TryGetValue(name, out c) ? c : new Color(0, 0, 0, 0); }
	}

	/// <summary>A Component with enabled (not a Behaviour, as in Unity).</summary>
	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		[NonSerialized] Material instance;

		/// <summary>This renderer's own material, made the first time it is asked for.</summary>
		public Material material
		{
			get { return instance ?? (instance = new Material("Default-Material (Instance)")); }
			set { instance = value; }
		}
	}

	public class SpriteRenderer : Renderer
	{
		public Color color = Color.white;
		public bool flipX;
		public Sprite sprite;
	}

	public class TrailRenderer : Renderer
	{
		public float startWidth = 1f;
		public float endWidth = 1f;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	/// <summary>Emits nothing: keeps its settings and whether it plays or is paused (a Component, as in Unity).</summary>
	public class ParticleSystem : Component
	{
		/// <summary>Hosting: the Collision module's "send collision messages"; while playing, its particles' reach
		/// (startSpeed * startLifetime along transform.right) sends OnParticleCollision for each collider it meets.</summary>
		public bool collisionMessages;
		public bool loop = true;
		public Color startColor = Color.white;
		public float startLifetime = 5f;
		public float startSize = 1f;
		public float startSpeed = 5f;
		[NonSerialized] bool playing, paused;

		public bool isPlaying { get { return playing; } }
		public bool isPaused { get { return paused; } }

		public void Play() { playing = true; paused = false; }
		public void Pause() { paused = playing || paused; playing = false; }
		public void Stop() { playing = false; paused = false; }
	}
}
