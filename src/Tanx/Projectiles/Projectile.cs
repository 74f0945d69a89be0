/*
 * A physics body launched by its constructor with the given velocity, light drag and a collision
 * handler, and registered in TanxGame.populus so nothing else must hold it. On contact it marks
 * itself dead and sprays ten flare particles that carry a little of its velocity.
 */
using System;
using VELRIVIA;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Tanx.Projectiles
{
    class Projectile : Actor
    {
        public bool collide(Geom A, Geom B, ContactList list)
        {
            // explode
            dead = true;
            for (int i = 0; i < 10; i++)
            {
                TanxGame.particles.Add("flare", bod.Position, new Vector2(0.2f, 0.2f), VelriviaGame.Random(0,MathHelper.TwoPi), bod.LinearVelocity * 0.0002f + new Vector2(VelriviaGame.Random(-0.05f, 0.05f), VelriviaGame.Random(-0.05f, 0.05f)), new Vector2(VelriviaGame.Random(-0.00001f, 0.00001f), VelriviaGame.Random(-0.00001f, 0.00001f)), VelriviaGame.Random(-0.005f,0.005f), 1000, 1000);
            }
            // Returning true lets the physics simulator go on to resolve the contact.
            return true;
        }

        public Projectile(PhysicsSimulator simulator, Vector2 pos, float radius, float mass, Vector2 vel) : base(simulator, pos, radius, mass)
        {
            bod.LinearVelocity = vel;
            bod.LinearDragCoefficient = 0.001f;
            geo.Collision = collide;
            TanxGame.populus.Add(this);
        }
    }
}
