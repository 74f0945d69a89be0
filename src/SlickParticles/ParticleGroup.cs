using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SlickParticles
{
	/// <summary>
	/// Particles sharing one texture and blend mode, drawn in a single SpriteBatch pass.
	/// </summary>
	public class ParticleGroup
	{
		protected Texture2D tex;
		protected Vector2 texOrigin;

		// blend mode
		protected SpriteBlendMode mode;

		// particles
		protected LinkedList<Particle> particles;

		// drawing pipeline
		protected SpriteBatch sb;

		public Texture2D Texture
		{
			get { return tex; }
			set { tex = value; }
		}

		public ParticleGroup(Texture2D tex, SpriteBlendMode mode, SpriteBatch sb)
		{
			this.sb = sb;

			this.tex = tex;
			this.mode = mode;

			// Centre origin so rotation and scale pivot on the middle of the texture.
			texOrigin = new Vector2(tex.Width * 0.5f, tex.Height * 0.5f);

			particles = new LinkedList<Particle>();
		}

		public void Update(GameTime gameTime)
		{
			// just be careful not to mess up when particles are added or killed
			LinkedListNode<Particle> node = particles.First;

			while (node != null)
			{
				Particle part = node.Value;

				part.Update(gameTime);

				// remember this before we kill anything
				LinkedListNode<Particle> next = node.Next;

				// kill dead particles
				if (part.Dead)
				{
					particles.Remove(node);
				}

				node = next;
			}
		}

		public void Draw(GameTime gameTime)
		{
			// start SpriteBatch for drawing
			sb.Begin(mode, SpriteSortMode.Deferred, SaveStateMode.SaveState);

			// draw
			foreach (Particle part in particles)
			{
				sb.Draw(
					tex, 
					part.Position, 
					null, 
					part.Color, 
					part.Rotation, 
					texOrigin, 
					part.Scale, 
					SpriteEffects.None, 
					0);
			}

			// finish SpriteBatch business
			sb.End();
		}

		public void Draw(GameTime gameTime, Matrix transform)
		{
			// start SpriteBatch for drawing
			sb.Begin(mode, SpriteSortMode.Deferred, SaveStateMode.SaveState, transform);

			// draw
			foreach (Particle part in particles)
			{
				sb.Draw(
					tex,
					part.Position,
					null,
					part.Color,
					part.Rotation,
					texOrigin,
					part.Scale,
					SpriteEffects.None,
					0);
			}

			// finish SpriteBatch business
			sb.End();
		}

		public Particle Add(
			Vector2 pos,
			Vector2 sca,
			float rot,

			Vector2 posVel,
			Vector2 scaVel,
			float rotVel,

			float life,
			float fadeAt,
			Color color)
		{
			Particle part = new Particle(pos, sca, rot, posVel, scaVel, rotVel, life, fadeAt, color);

			// add first so we draw last, i.e. bring forward
			particles.AddFirst(part);

			return part;
		}
	}
}
