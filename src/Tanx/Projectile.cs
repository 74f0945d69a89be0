/*
 * Projectile actor launched at a given velocity under light drag; it joins the game's actor list
 * and, on contact, marks itself dead and bursts into flare particles.
 */
using System;
using Microsoft.Xna.Framework;
using VELRIVIA;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;

namespace Tanx {
	class Projectile : Actor {
		public bool collide(Geom A, Geom B, ContactList list) {
			dead = true;
			for(int a=0; a<10; a++) {
				// Flares inherit a small fraction of the projectile's velocity plus random jitter,
				// so bursts drift along the travel direction.
				TanxGame.particles.Add("flare", bod.Position, new Vector2(0.2f, 0.2f), VelriviaGame.Random(0, MathHelper.TwoPi), bod.LinearVelocity*0.0002f + new Vector2(VelriviaGame.Random(-0.05f, 0.05f), VelriviaGame.Random(-0.05f, 0.05f)), new Vector2(VelriviaGame.Random(-0.00001f, 0.00001f), VelriviaGame.Random(-0.00001f, 0.00001f)), VelriviaGame.Random(-0.005f, 0.005f), 1000, 1000);
			}
			return true;
		}

		public Projectile(PhysicsSimulator simulator, Vector2 pos, float radius, float mass, Vector2 vel) : base(simulator, pos, radius, mass) {
			bod.LinearVelocity = vel;
			bod.LinearDragCoefficient = 0.001f;
			geo.Collision = collide;
			TanxGame.populus.Add(this);
		}
	}
}
