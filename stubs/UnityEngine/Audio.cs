// Stand-in for the Unity engine (UnityEngine.AudioModule): AudioClip, AudioListener, AudioSource. No sound is made:
// a source keeps its settings and whether it plays; a clip that doesn't loop ends once its length has been played.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>Hosting: a blank clip that lasts length seconds (the sound files can't be had).</summary>
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}
	}

	public class AudioListener : Behaviour
	{
		/// <summary>Pauses every source: no time passes for them while it is set.</summary>
		public static bool pause;

		static AudioListener() { Engine.Resetting += () => pause = false; }
	}

	public class AudioSource : Behaviour
	{
		static readonly List<AudioSource> running = new List<AudioSource>();

		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] float position, oneShotLeft;
		[NonSerialized] int playFrame, oneShotFrame;
		[NonSerialized] AudioClip lastOneShot;

		// static state exists only once the type is touched, so subscribing then is soon enough
		static AudioSource()
		{
			Engine.Resetting += running.Clear;
			Engine.FrameEnded += Tick;
		}

		public bool isPlaying { get { return playing || oneShotLeft > 0; } }

		/// <summary>Hosting: the clip last given to PlayOneShot.</summary>
		public AudioClip LastOneShot { get { return lastOneShot; } }

		/// <summary>Starts the clip from its beginning; a disabled or inactive source doesn't play, as in Unity.</summary>
		public void Play()
		{
			if (clip == null || !Audible()) return;
			playing = true;
			position = 0;
			playFrame = Engine.Frame;
			Track();
		}

		public void Pause() { playing = false; }
		public void Stop() { playing = false; position = 0; oneShotLeft = 0; }

		public void PlayOneShot(AudioClip clip)
		{
			if (clip == null || !Audible()) return;
			lastOneShot = clip;
			oneShotFrame = Engine.Frame;
			oneShotLeft = Math.Max(oneShotLeft, Speed() == 0 ? float.MaxValue : clip.length / Speed());
			Track();
		}

		bool Audible() { return enabled && !destroyed && gameObject.activeInHierarchy; }
		float Speed() { return Math.Abs(pitch); }
		void Track() { if (!running.Contains(this)) running.Add(this); }

		/// <summary>End of frame: sounds go on in real time (Time.timeScale doesn't slow them, as in Unity), unless the
		/// listener is paused; a source that is disabled or on an inactive GameObject stops.</summary>
		static void Tick()
		{
			foreach (AudioSource s in running.ToList())
			{
				if (!s.Audible()) s.Stop();
				if (!s.isPlaying) { running.Remove(s); continue; }
				if (AudioListener.pause) continue;
				// time counts from the frame after the one that started the sound, as Invoke's delays do
				float dt = Engine.FrameTime;
				if (s.oneShotFrame < Engine.Frame) s.oneShotLeft = s.oneShotLeft - dt > 1e-5f ? s.oneShotLeft - dt : 0;
				if (!s.playing || s.playFrame == Engine.Frame) continue;
				s.position += dt * s.Speed();
				if (s.clip == null) s.playing = false;
				else if (s.position >= s.clip.length - 1e-5f)
				{
					if (!s.loop) s.playing = false;
					else s.position = s.clip.length > 0 ? s.position % s.clip.length : 0;
				}
			}
		}
	}
}
