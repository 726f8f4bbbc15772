// Stand-in for the Rain Maker plugin (DigitalRuby.RainMaker.RainScript2D): the 2D rain's sound, only its paused state.
using System;
using UnityEngine;

namespace DigitalRuby.RainMaker
{
	public class RainScript2D : MonoBehaviour
	{
		[NonSerialized] bool soundPaused;

		/// <summary>Hosting: whether the rain sound is paused.</summary>
		internal bool RainSoundPaused { get { return soundPaused; } }

		public void PauseRainSound(bool pause) { soundPaused = pause; }
	}
}
