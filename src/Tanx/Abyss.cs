/*
 * Builds an actor of type "abyss", drawn black, as either a rectangle or a circle in the physics
 * simulator. The rectangle constructors use this class's overrides of InitVars, InitBody, InitGeom
 * and InitText. The circle constructors call the Actor versions and keep only InitText from this
 * class. Both run the same order: variables, body, body variables, geometry, geometry variables,
 * then texture. The body's IsStatic is set last, when the body exists. The shorter constructors
 * default isStatic to true.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics;
using Utility;

namespace Tanx
{
	public class Abyss : Actor
	{
		private float width;
		private float height;

		private string shape;

		public Abyss(PhysicsSimulator simulator, Vector2 pos, float width, float height, float mass) 
			: this(simulator, pos, width, height, mass, true)
		{
			
		}

		public Abyss(PhysicsSimulator simulator, Vector2 pos, float width, float height, float mass, bool isStatic)
		{
			string tag = "abyss";
			color = Color.Black;
			shape = "Rectangle";

			this.InitVars(simulator, width, height, mass, tag);
			this.InitBody();
			this.InitBodyVars(pos);
			this.InitGeom();
			this.InitGeomVars();
			this.InitText(color);
			bod.IsStatic = isStatic;
		}

		public Abyss(PhysicsSimulator simulator, Vector2 pos, float radius, float mass)
			: this(simulator, pos, radius, mass, true)
		{
		}

		public Abyss(PhysicsSimulator simulator, Vector2 pos, float radius, float mass, bool isStatic)
		{
			string tag = "abyss";
			color = Color.Black;
			shape = "Circle";

			// The circle stores its radius as both width and height, which InitText uses to size
			// the sprite.
			width = radius;
			height = radius;
			base.InitVars(simulator, radius, mass, tag);

			base.InitBody();
			base.InitBodyVars(pos);
			base.InitGeom();
			base.InitGeomVars();
			this.InitText(color);
			// texture.Width and texture.Height are read from the texture that InitText has just
			// assigned, because the arguments are evaluated before the new CompactTexture replaces
			// it.
			this.texture = new CompactTexture(VELRIVIA.VelriviaGame.GetTexture("ball"), new Vector2((60 + radius * 2) / texture.Width, (60 + radius * 2) / texture.Height), Vector2.Zero);
			bod.IsStatic = isStatic;
		}

		protected void InitVars(PhysicsSimulator simulator, float width, float height, float mass, string tag)
		{
			this.sim = simulator;
			// The bounding radius is the diagonal: a 30 by 40 rectangle gets rad 50.
			this.rad = (float)Math.Sqrt(width * width + height * height);
			this.width = width;
			this.height = height;
			this.mass = mass;
			this.type = tag;
			this.dead = false;
		}


		protected override Body InitBody()
		{
			// Uses the width, height and mass that InitVars stored, so it must run after InitVars.
			bod = BodyFactory.Instance.CreateRectangleBody(sim, width, height, mass);
			return bod;
		}

		protected override FarseerGames.FarseerPhysics.Collisions.Geom InitGeom()
		{
			// The geometry is attached to bod, so InitBody must already have run.
			geo = FarseerGames.FarseerPhysics.Collisions.GeomFactory.Instance.CreateRectangleGeom(sim, bod, width, height);
			return geo;
		}

		protected override void InitText(Color color)
		{
			this.color = color;
			// A one-pixel texture stretched to the actor's size plus 60 in each axis.
			this.texture = new CompactTexture(VELRIVIA.VelriviaGame.GetTexture("onepixel"), new Vector2(60 + width, 60 + height), Vector2.Zero);
		}
	}
}
