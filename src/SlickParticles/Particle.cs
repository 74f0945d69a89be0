/*
 * Each particle moves its position, scale and rotation by a fixed velocity per millisecond of game
 * time and counts its life down in milliseconds. Its alpha falls linearly to zero over the last
 * fadeAt milliseconds of life, and the particle reports itself dead once life drops below zero.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace SlickParticles
{
	public class Particle
	{
		protected Vector2 pos;
		protected Vector2 sca;
		protected float rot;

		protected Vector2 posVel;
		protected Vector2 scaVel;
		protected float rotVel;

		protected Color color;

		protected float fadeAt;
		protected float life;

		public Color Color
		{
			get 
			{
				// work out transparency
				byte a = (byte)MathHelper.Clamp(life / fadeAt * color.A, 0, 255);
	
				return new Color(color.R, color.G, color.B, a);
			}
		}

		public bool Dead
		{
			get 
			{
				// Exactly zero life still counts as alive, so the particle is drawn for one more
				// frame.
				return life < 0;
			}
		}

		// animatable properties
		public Vector2 Position
		{
			get { return pos; }
			set { pos = value; }
		}

		public Vector2 PositionVelocity
		{
			get { return posVel; }
			set { posVel = value; }
		}

		public Vector2 Scale
		{
			get { return sca; }
			set { sca = value; }
		}

		public Vector2 ScaleVelocity
		{
			get { return scaVel; }
			set { scaVel = value; }
		}

		public float Rotation
		{
			get { return rot; }
			set { rot = value; }
		}

		public float RotationVelocity
		{
			get { return rotVel; }
			set { rotVel = value; }
		}


		public Particle(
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
			this.pos = pos;
			this.sca = sca;
			this.rot = rot;

			this.posVel = posVel;
			this.scaVel = scaVel;
			this.rotVel = rotVel;

			this.life = life;
			// This keeps the division in Color away from zero: a fadeAt of 0 or below becomes
			// 0.001.
			this.fadeAt = Math.Max(0.001f, fadeAt);
			this.color = color;
		}

		public void Update(GameTime gameTime)
		{
			TimeSpan diff = gameTime.ElapsedGameTime;

			// All velocities are therefore per millisecond, not per second.
			float time = (float)diff.TotalMilliseconds;

			// those lovely aux variables...
			pos += posVel * time;
			sca += scaVel * time;
			rot += rotVel * time;

			// decrease lifetime
			life -= time;
		}
	}
}
