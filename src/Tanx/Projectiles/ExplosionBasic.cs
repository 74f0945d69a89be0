/*
 * Decides how a projectile reacts to what it hits, and spawns flare particles when it bursts.
 */
using System;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics;

namespace Tanx.Projectiles
{
	public class ExplosionBasic : IExplosion
	{
		public ExplosionBasic()
		{
		}

		public DetonationCode Test(Actor A, Actor B)
		{
			// Hitting a tank detonates, abyss and spawn objects are passed through, and any other
			// type collides.
			switch (B.Type)
			{
				case "tank":
					return DetonationCode.DETONATE;
				case "abyss":
				case "spawn":
					return DetonationCode.PASS;
				default:
					return DetonationCode.COLLIDE;
			}
		}

		public bool Blast(Body projectile)
		{
			// Three flares start at the projectile's position with a random rotation. Each
			// inherits 0.0002 of the projectile's velocity plus a random jitter of up to ±0.05 on
			// each axis.
			for (int i = 0; i < 3; i++)
			{
				TanxGame.particles.Add("flare", projectile.Position, new Vector2(.2f, .2f), VELRIVIA.VelriviaGame.Random(0, MathHelper.TwoPi),
					 projectile.LinearVelocity * .0002f + new Vector2(VELRIVIA.VelriviaGame.Random(-0.05f, 0.05f), VELRIVIA.VelriviaGame.Random(-0.05f, 0.05f)), 
					 new Vector2(VELRIVIA.VelriviaGame.Random(-0.00001f, 0.00001f), VELRIVIA.VelriviaGame.Random(-0.00001f, 0.00001f)), 
					 VELRIVIA.VelriviaGame.Random(-0.005f, 0.005f), 1000, 1000);
			}

			return true;
		}
	}
}
