using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using VELRIVIA;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using System;

namespace Tanx
{
	/// <summary>
	/// A pickup to be collected by a tank.
	/// </summary>
	class Pickup
		: Actor
	{
		/// <summary>
		/// Object pickup collision detection.
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <param name="list"></param>
		/// <returns>false when collected by a tank, otherwise true</returns>
        public bool Collide(Geom a, Geom b, ContactList list)
        {
            // Any contact with a tank collects the pickup.
            if ((string)a.Tag == "tank" || (string)b.Tag == "tank")
            {
                dead = true;
				Console.WriteLine("boom");
                // False stops the simulator from resolving the contact, so the tank drives
                // straight through.
                return false;
            }
            return true;
        }

		/// <summary>
		/// Creates a new Pickup at the given grid position.
		/// </summary>
		/// <param name="simulator"></param>
		/// <param name="pos"></param>
		public Pickup(PhysicsSimulator simulator, Vector2 pos, string typeName)
			: base(simulator, pos, 20.0f, 1.0f, typeName)
		{
			// The geom tag comes from typeName; tanks look for the pick prefix on it.
			geo.Collision = new Geom.CollisionEventHandler(Collide);
		}

		public Pickup(PhysicsSimulator simulator, Vector2 pos, float radius, float mass, string typeName)
			: base(simulator, pos, radius, mass, typeName)
		{
			geo.Collision = new Geom.CollisionEventHandler(Collide);
		}
	}
}
