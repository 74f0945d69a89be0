/*
 * Named particle groups share one SpriteBatch, and Update and Draw pass through to every group in
 * the dictionary's enumeration order. Every Add overload fills in defaults and ends in the
 * ten-argument overload, which looks up the group by name and creates the particle there. The
 * defaults are unit scale, zero rotation, zero velocities, 1000 ms of life fading from 500 ms, and
 * white. Any lookup by an unknown name throws KeyNotFoundException from the dictionary indexer.
 */
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace SlickParticles
{
	public class ParticleManager
	{
		/// <summary>
		/// Keys are the names given to CreateParticleGroup, and the same names are used by Add,
		/// DrawGroup and GetTexture.
		/// </summary>
		protected Dictionary<string, ParticleGroup> groups;

		protected SpriteBatch sb;

		public ParticleManager(SpriteBatch sb)
		{
			this.sb = sb;

			groups = new Dictionary<string, ParticleGroup>();
		}

		public void Update(GameTime gameTime)
		{
			// update each group
			foreach (ParticleGroup grp in groups.Values)
				grp.Update(gameTime);
		}

		/// <summary>
		/// Each group's Draw calls Begin and End on the shared SpriteBatch itself, so neither this
		/// method nor DrawGroup may be called while that batch is already begun.
		/// </summary>
		public void Draw(GameTime gameTime)
		{
			// draw each group
			foreach (ParticleGroup grp in groups.Values)
				grp.Draw(gameTime);
		}

		/// <summary>
		/// The same transform is passed to every group's own Begin call.
		/// </summary>
		public void Draw(GameTime gameTime, Matrix transform)
		{
			// draw each group
			foreach (ParticleGroup grp in groups.Values)
				grp.Draw(gameTime, transform);
		}

		public void DrawGroup(string name, GameTime gameTime)
		{
			ParticleGroup grp = groups[name];

			grp.Draw(gameTime);
		}

		public void DrawGroup(string name, GameTime gameTime, Matrix transform)
		{
			ParticleGroup grp = groups[name];

			grp.Draw(gameTime, transform);
		}

		public ParticleGroup CreateParticleGroup(string name, Texture2D tex)
		{
			// This overload uses alpha blending.
			return CreateParticleGroup(name, tex, SpriteBlendMode.AlphaBlend);
		}

		public ParticleGroup CreateParticleGroup(string name, Texture2D tex, SpriteBlendMode mode)
		{
			ParticleGroup grp = new ParticleGroup(tex, mode, sb);

			// Dictionary.Add throws ArgumentException if the name is already taken, so each name
			// can create only one group.
			groups.Add(name, grp);

			return grp;
		}

		public Texture2D GetTexture(string group)
		{
			return groups[group].Texture;
		}

		public Particle Add(string grp, Vector2 pos)
		{
			return Add(grp,
				pos,
				Vector2.One,
				0,
				Vector2.Zero,
				Vector2.Zero,
				0,
				1000,
				500,
				Color.White);
		}

		/// <summary>
		/// Each short overload below keeps the parameter order of the full one and drops trailing
		/// arguments. Overloads that take the same count are told apart only by parameter types.
		/// </summary>
		public Particle Add(string grp, Vector2 pos, Vector2 sca)
		{
			return Add(grp,
				pos,
				sca,
				0,
				Vector2.Zero,
				Vector2.Zero,
				0,
				1000,
				500,
				Color.White);
		}

		public Particle Add(string grp, Vector2 pos, float rot)
		{
			return Add(grp,
				pos,
				Vector2.One,
				rot,
				Vector2.Zero,
				Vector2.Zero,
				0,
				1000,
				500,
				Color.White);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				Vector2.Zero,
				Vector2.Zero,
				0,
				1000,
				500,
				Color.White);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				Vector2.Zero,
				0,
				1000,
				500,
				Color.White);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				scaVel,
				0,
				1000,
				500,
				Color.White);
		}

		/// <summary>
		/// The rotation velocity is a float where the other six-argument overload takes a Vector2
		/// scale velocity. The compiler picks between them by argument type, and the scale velocity
		/// here stays zero.
		/// </summary>
		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, float rotVel)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				Vector2.Zero,
				rotVel,
				1000,
				500,
				Color.White);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float rotVel)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				scaVel,
				rotVel,
				1000,
				500,
				Color.White);
		}

		/// <summary>
		/// When only the life is given, fading starts halfway. For example, life 800 gives fadeAt
		/// 400, so the particle is fully opaque for 400 ms and then fades out over 400 ms.
		/// </summary>
		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float rotVel, float life)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				scaVel,
				rotVel,
				life,
				life * 0.5f,
				Color.White);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float rotVel, float life, float fadeAt)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				scaVel,
				rotVel,
				life,
				fadeAt,
				Color.White);
		}

		/// <summary>
		/// Overloads from here on take an explicit life, fade point and colour, while the motion
		/// arguments they omit stay at zero.
		/// </summary>
		public Particle Add(string grp, Vector2 pos, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				Vector2.One,
				0,
				Vector2.Zero,
				Vector2.Zero,
				0,
				life,
				fadeAt,
				color);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				sca,
				0,
				Vector2.Zero,
				Vector2.Zero,
				0,
				life,
				fadeAt,
				color);
		}

		public Particle Add(string grp, Vector2 pos, float rot, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				Vector2.One,
				rot,
				Vector2.Zero,
				Vector2.Zero,
				0,
				life,
				fadeAt,
				color);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				Vector2.Zero,
				Vector2.Zero,
				0,
				life,
				fadeAt,
				color);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				Vector2.Zero,
				0,
				life,
				fadeAt,
				color);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				scaVel,
				0,
				life,
				fadeAt,
				color);
		}

		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, float rotVel, float life, float fadeAt, Color color)
		{
			return Add(grp,
				pos,
				sca,
				rot,
				posVel,
				Vector2.Zero,
				rotVel,
				life,
				fadeAt,
				color);
		}

		/// <summary>
		/// Every other overload ends here. The particle is placed first in its group's list, so it
		/// is drawn after all existing particles.
		/// </summary>
		public Particle Add(string grp, Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float rotVel, float life, float fadeAt, Color color)
		{
			// get the group i.e. effect type
			ParticleGroup groupAdd = groups[grp];

			// add an instance of it with the given parameters
			return groupAdd.Add(
				pos,
				sca,
				rot,
				posVel,
				scaVel,
				rotVel,
				life,
				fadeAt,
				color);
		}
	}
}
