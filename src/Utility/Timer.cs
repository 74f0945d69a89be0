/*
 * Counts down from a seed by elapsed seconds and reports ready once the value goes below zero.
 * Reset restores the seed, but Ready stays true until the next Update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace Utility
{
	public class Timer
	{
		private float seed;

		private float val;

		private bool ready;

		public bool Ready { get { return ready; } }

		public float Seed
		{
			get { return seed; }
			set { seed = value; }
		}

		public float Value {
			get { return val; }
			set { val = value; }
		}

		public Timer(float seed)
		{
			this.seed = seed;
			this.val = seed;
		}

		public bool Update(GameTime gameTime)
		{
			// The floor at -1 keeps long idle periods from pushing the value far below zero. A
			// seed of 0.5 becomes -0.1 after 0.6 seconds, which makes the timer ready.
			val = Math.Max(-1, val - (float)gameTime.ElapsedGameTime.TotalSeconds);
			ready = val < 0;
			return ready;
		}

		public float Reset()
		{
			val = seed;
			return val;
		}
	}
}
