// Stand-in for the Farseer-style 2D physics library that the game imports and no registry serves:
// a small working replacement written from the game's calls. Seen from above, so no gravity;
// forces and linear drag move the bodies, overlapping geoms call their Collision handlers, and
// contacts that no handler refuses are pushed apart and bounced.
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics
{
    public class PhysicsSimulator
    {
        internal List<Body> bodies = new List<Body>();
        internal List<Geom> geoms = new List<Geom>();

        /// <summary>
        /// Passes per step that push touching geoms apart, so a push handed on through a chain of
        /// contacts settles.
        /// </summary>
        public int Iterations { get; set; } = 5;

        public void Remove(Body body)
        {
            bodies.Remove(body);
        }

        public void Remove(Geom geom)
        {
            geoms.Remove(geom);
        }

        public void Update(float seconds)
        {
            foreach (Body body in bodies)
                body.Integrate(seconds);

            HashSet<Body> live = new HashSet<Body>(bodies);
            List<Geom[]> contacts = new List<Geom[]>();
            for (int i = 0; i < geoms.Count; i++)
            {
                for (int j = i + 1; j < geoms.Count; j++)
                {
                    Geom a = geoms[i], b = geoms[j];
                    Vector2 normal;
                    float depth;
                    if (!live.Contains(a.body) || !live.Contains(b.body) || (a.body.IsStatic && b.body.IsStatic) ||
                        !Geom.Touch(a, b, out normal, out depth))
                        continue;
                    // Both handlers are called, each with its own geom first; one false refuses the
                    // contact.
                    ContactList list = new ContactList();
                    bool resolve = a.Collision == null || a.Collision(a, b, list);
                    resolve &= b.Collision == null || b.Collision(b, a, list);
                    if (resolve)
                    {
                        Bounce(a, b, normal);
                        contacts.Add(new Geom[] { a, b });
                    }
                }
            }

            for (int pass = 0; pass < Iterations; pass++)
            {
                foreach (Geom[] pair in contacts)
                {
                    Vector2 normal;
                    float depth;
                    if (Geom.Touch(pair[0], pair[1], out normal, out depth))
                    {
                        Body a = pair[0].body, b = pair[1].body;
                        float share = a.InverseMass / (a.InverseMass + b.InverseMass);
                        a.Position -= normal * depth * share;
                        b.Position += normal * depth * (1 - share);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses the closing speed along the normal (from a to b), scaled by the mean
        /// restitution, shared by inverse mass.
        /// </summary>
        static void Bounce(Geom a, Geom b, Vector2 normal)
        {
            Body ba = a.body, bb = b.body;
            float closing = Vector2.Dot(bb.LinearVelocity - ba.LinearVelocity, normal);
            if (closing >= 0)
                return;
            float restitution = (a.RestitutionCoefficient + b.RestitutionCoefficient) * 0.5f;
            float impulse = -(1 + restitution) * closing / (ba.InverseMass + bb.InverseMass);
            ba.LinearVelocity -= normal * impulse * ba.InverseMass;
            bb.LinearVelocity += normal * impulse * bb.InverseMass;
        }
    }
}

// Namespaces of the library that the game imports and uses nothing from.
namespace FarseerGames.FarseerPhysics.Factories { }
namespace FarseerGames.FarseerPhysics.Mathematics { }
namespace FarseerGames.FarseerPhysics.Controllers { }
