using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;

namespace Tanx
{
	/// <summary>
	/// Something to indicate where things get spawned.
	/// </summary>
	class Spawn
		: Actor
	{
		/// <summary>
		/// Set to false by any collision during a physics step; read and rearmed by Update, so it
		/// holds the previous step's result.
		/// </summary>
		protected bool struck;
		
		protected bool clear;
		public bool Clear { get { return clear; } }
		
		/// <summary>
		/// Creates a new SpawnPoint at the given position.
		/// </summary>
		public Spawn(PhysicsSimulator simulator, Vector2 pos, float radius)
			 : base(simulator, pos, radius, 1.0f, "spawn")
		{
			// Static so the marker never moves or is pushed when something overlaps it.
			bod.IsStatic = true;
			geo.Collision = new Geom.CollisionEventHandler(Collide);
		}

		/// <summary>
		/// Takes over the collision state of the last step and resets it.
		/// </summary>
		public override void Update(GameTime gameTime)
		{
			// Clear reflects whether nothing touched the point since the last Update; it lags the
			// physics by one update.
			clear = struck;

			// Assume clear until a collision in the coming step says otherwise.
			struck = true;
		}

		/// <summary>
		/// Updates the state of the SpawnPoint.
		/// </summary>
		/// <param name="a">The first colliding Geom</param>
		/// <param name="b">The second colliding Geom</param>
		/// <param name="list">The corresponding points of contact</param>
		public bool Collide(Geom a, Geom b, ContactList list)
		{
			// if there was a collision then we're no longer clear to spawn
			struck = false;

			// Returning false tells the simulator to ignore the contact, so a spawn point never
			// blocks anything.
			return false;
		}
	}
}
