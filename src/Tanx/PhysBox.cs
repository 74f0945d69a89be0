/*
 * Wraps a rectangular Farseer body and matching geometry. The geometry gets friction 0.5,
 * restitution 0.8 and a tag, which is "wall" unless one is given. The box is drawn inside an
 * already begun SpriteBatch as a white rectangle with a smaller black one on top, both stretched
 * from a single texture and following the body's position and rotation. Remove takes both body and
 * geometry out of the simulator.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;

using VELRIVIA;

namespace Tanx
{
	public class PhysBox
	{
		private PhysicsSimulator simulator;

		private Geom boxGeom;
		private Body boxBody;

		private float width;
		private float height;
		private float mass;
		private Texture2D texture;
		private Vector2 origin, scale;

		public Body Body 
		{
			get { return boxBody;  }
		}

		public PhysBox(PhysicsSimulator simulator, Vector2 pos, float width, float height, float mass)
			: this(simulator, pos, width, height, mass, "wall")
		{
		}

		public PhysBox(PhysicsSimulator simulator, Vector2 pos, float width, float height, float mass, string tag)
		{
			this.simulator = simulator;

			this.width = width;
			this.height = height;
			this.mass = mass;

			boxBody = BodyFactory.Instance.CreateRectangleBody(simulator, width, height, mass);
			boxBody.Position = pos;

			boxGeom = GeomFactory.Instance.CreateRectangleGeom(simulator, boxBody, width, height);
			boxGeom.FrictionCoefficient = 0.5f;
			boxGeom.RestitutionCoefficient = 0.8f;

			boxGeom.Tag = tag;

			texture = VelriviaGame.GetTexture("onepixel");
			origin = new Vector2(texture.Width * 0.5f, texture.Height * 0.5f);
			// The scale stretches the texture to width by height; for example, a 2-pixel-wide
			// texture and width 100 give an x scale of 50.
			scale = new Vector2(width / texture.Width, height / texture.Height);
		}

		public void DrawInBatch()
		{
			VelriviaGame.SpriteBatch.Draw(
			   texture,
			   boxBody.Position,
			   null,
			   Color.White,
			   boxBody.Rotation,
			   origin,
			   scale,
			   SpriteEffects.None,
			   0);

			// Drawing in black at three scale units smaller per axis leaves a white outline. The
			// outline's thickness is 1.5 texture widths (or heights) on each side.
			VelriviaGame.SpriteBatch.Draw(
			   texture,
			   boxBody.Position,
			   null,
			   Color.Black,
			   boxBody.Rotation,
			   origin,
			   scale - Vector2.One * 3,
			   SpriteEffects.None,
			   0);
		}

		public void Remove()
		{
			// Body and geometry are added separately, so both must be removed, or the other would
			// stay in the simulation.
			simulator.Remove(boxBody);
			simulator.Remove(boxGeom);
		}
	}
}
