/*
 * Keeps particles in first-in, first-out order and renders them all with one texture and blend
 * mode through a shared SpriteBatch. Update advances each particle and then drops the oldest ones
 * until no more than max remain. Either Draw overload then issues one Begin/End batch for every
 * particle. The drawn flag makes the drawing happen only once between two Update calls.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.Generic;

namespace SlickParticles
{
	public class ParticleQueue : ParticleCollection
	{
		#region Fields

		protected Texture2D tex;
		/// <summary>
		/// Half the texture's width and height, so each particle rotates and scales about the
		/// centre of its sprite.
		/// </summary>
		protected Vector2 texOrigin;
		protected SpriteBlendMode mode;
		protected Queue<Particle> particles;
		private int max;
		protected SpriteBatch sb;
		/// <summary>
		/// Cleared by Update and set by Draw, so a second Draw call in the same frame returns
		/// without drawing.
		/// </summary>
		private bool drawn;

		#endregion

		#region Properties

		public Texture2D Texture
		{
			get { return tex; }
			set { tex = value; }
		}

		#endregion

		#region Initialization

		public ParticleQueue(Texture2D tex, SpriteBlendMode mode, SpriteBatch sb, int max)
		{
			this.sb = sb;
			this.tex = tex;
			this.mode = mode;
			this.max = max;
			this.texOrigin = new Vector2(tex.Width / 2.0f, tex.Height / 2.0f);
			this.particles = new Queue<Particle>();
		}

		#endregion

		#region Update/Draw

		public void Update(GameTime gameTime)
		{
			drawn = false;
			foreach (Particle part in particles)
			{
				part.Update(gameTime);
			}

			// Trimming runs after the particles move. With max 100 and 103 queued, the three
			// oldest are dequeued.
			while (particles.Count > max)
			{
				particles.Dequeue();
			}
		}

		public void Draw(GameTime gameTime)
		{
			if (drawn)
				return;

			// SaveStateMode.SaveState makes End restore the device state that this batch changes.
			sb.Begin(mode, SpriteSortMode.Deferred, SaveStateMode.SaveState);
			foreach (Particle part in particles)
			{
				sb.Draw(tex, part.Position, null, part.Color, part.Rotation, texOrigin, part.Scale, SpriteEffects.None, 0);
			}
			sb.End();

			drawn = true;
		}

		public void Draw(GameTime gameTime, Matrix transform)
		{
			if (drawn)
				return;

			// Same as the other overload, except that the transform matrix is applied to every
			// sprite in the batch.
			sb.Begin(mode, SpriteSortMode.Deferred, SaveStateMode.SaveState, transform);
			foreach (Particle part in particles)
			{
				sb.Draw(tex, part.Position, null, part.Color, part.Rotation, texOrigin, part.Scale, SpriteEffects.None, 0);
			}
			sb.End();

			drawn = true;
		}

		#endregion

		#region Add Particles

		public Particle Add(Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float rotVel, float life, float fadeAt, Color color)
		{
			// The new particle is queued and also returned, so the caller can keep a reference to
			// it.
			Particle particle = new Particle(pos, sca, rot, posVel, scaVel, rotVel, int.MaxValue, int.MaxValue, color);
			particles.Enqueue(particle);
			return particle;
		}

		#endregion
	}
}
