/*
 * Wraps one circular physics object: the constructor creates a Farseer circle body and geometry in
 * the given simulator, tags the geometry, and scales the shared "ball" texture to the circle's
 * diameter. Update does nothing here and is virtual for subclasses. DrawInBatch draws through the
 * game's shared SpriteBatch, so it must run between that batch's Begin and End. Remove takes both
 * the body and the geometry out of the simulator.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Controllers;
using FarseerGames.FarseerPhysics.Collisions;


namespace Tanx
{
   public class Actor
   {
      protected PhysicsSimulator sim;
      protected Geom geo;
      protected Body bod;
      protected float rad; // Bounding radius
      protected float mass;
      protected bool dead;

      protected Texture2D texture;
      protected Vector2 origin;
      protected Vector2 scale;

      public Vector2 Position { get { return bod.Position; } }
      public Body  Body { get { return bod; } }
      public float Radius { get { return rad; } }
      public virtual bool Dead { get { return dead; } }

      public Actor(PhysicsSimulator simulator, Vector2 pos, float radius, float mass)
          : this(simulator, pos, radius, mass, "actor") {}
      public Actor(PhysicsSimulator simulator, Vector2 pos, float radius, float mass, string tag)
      {
         sim = simulator;
         rad = radius;
         this.mass = mass;
         dead = false;

         bod = BodyFactory.Instance.CreateCircleBody(sim, rad, mass);
         bod.Position = pos;
         bod.LinearDragCoefficient = 1;
         bod.RotationalDragCoefficient = 100;
         // The 8 is the number of edges approximating the circle for collisions.
         geo = GeomFactory.Instance.CreateCircleGeom(sim, bod, rad, 8);
         geo.FrictionCoefficient = 0.5f;
         geo.RestitutionCoefficient = 0.8f;
         geo.Tag = tag;

         texture = VELRIVIA.VelriviaGame.GetTexture("ball");
         origin = new Vector2(texture.Width*0.5f, texture.Height*0.5f);
         // Example: radius 10 on a 64-pixel-wide texture gives 20/64 = 0.3125, so the sprite is
         // drawn 20 pixels across.
         scale = new Vector2(2*rad/texture.Width, 2*rad/texture.Height);
      }
      public virtual void Update(GameTime gameTime)
      {
      }
      public virtual void DrawInBatch(GameTime gameTime)
      {
         SpriteBatch batch = VELRIVIA.VelriviaGame.SpriteBatch;
         batch.Draw(texture, bod.Position, null, Color.White, bod.Rotation, origin, scale, SpriteEffects.None, 0.0f);
      }
      public void Remove()
      {
          sim.Remove(bod);
          sim.Remove(geo);
      }
   }
}
