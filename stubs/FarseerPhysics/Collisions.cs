// Part of the stand-in physics library (see PhysicsSimulator.cs): circle and rectangle geoms,
// how they touch, and their factory.
using System;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Dynamics;

namespace FarseerGames.FarseerPhysics.Collisions
{
    /// <summary>
    /// Handed to Collision handlers; the game's handlers read nothing from it.
    /// </summary>
    public class ContactList { }

    public class Geom
    {
        public delegate bool CollisionEventHandler(Geom geometry1, Geom geometry2, ContactList contactList);

        public CollisionEventHandler Collision;
        public float FrictionCoefficient { get; set; }
        public float RestitutionCoefficient { get; set; }
        public object Tag { get; set; }

        internal Body body;
        internal float radius;
        /// <summary>
        /// Width and height of a rectangle, centred on its body and turned by its Rotation; zero
        /// for a circle.
        /// </summary>
        internal Vector2 size;

        /// <summary>
        /// Whether a and b overlap, with the unit normal from a to b and the overlap's depth.
        /// Two rectangles never touch.
        /// </summary>
        internal static bool Touch(Geom a, Geom b, out Vector2 normal, out float depth)
        {
            normal = Vector2.Zero;
            depth = 0;
            if (a.size == Vector2.Zero && b.size == Vector2.Zero)
            {
                Vector2 apart = b.body.Position - a.body.Position;
                float distance = apart.Length();
                depth = a.radius + b.radius - distance;
                normal = distance > 0 ? apart / distance : Vector2.UnitX;
                return depth > 0;
            }
            if (a.size == Vector2.Zero)
                return TouchRectangle(b, a, out normal, out depth);
            if (b.size == Vector2.Zero)
            {
                bool touch = TouchRectangle(a, b, out normal, out depth);
                normal = -normal;
                return touch;
            }
            return false;
        }

        /// <summary>
        /// Circle against rectangle, worked out in the rectangle's frame; the normal runs from the
        /// circle to the rectangle.
        /// </summary>
        static bool TouchRectangle(Geom rectangle, Geom circle, out Vector2 normal, out float depth)
        {
            Matrix turn = Matrix.CreateRotationZ(rectangle.body.Rotation);
            Vector2 local = Vector2.Transform(circle.body.Position - rectangle.body.Position, Matrix.Transpose(turn));
            Vector2 half = rectangle.size * 0.5f;
            Vector2 closest = Vector2.Clamp(local, -half, half);
            Vector2 outward;
            if (closest == local)
            {
                // The centre is inside: it leaves by the nearest side.
                float x = half.X - Math.Abs(local.X), y = half.Y - Math.Abs(local.Y);
                outward = x < y ? new Vector2(Math.Sign(local.X) >= 0 ? 1 : -1, 0) : new Vector2(0, Math.Sign(local.Y) >= 0 ? 1 : -1);
                depth = Math.Min(x, y) + circle.radius;
            }
            else
            {
                float distance = (local - closest).Length();
                outward = (local - closest) / distance;
                depth = circle.radius - distance;
            }
            normal = -Vector2.TransformNormal(outward, turn);
            return depth > 0;
        }
    }

    public class GeomFactory
    {
        public static GeomFactory Instance { get; } = new GeomFactory();

        public Geom CreateCircleGeom(PhysicsSimulator simulator, Body body, float radius, int edges)
        {
            Geom geom = new Geom { body = body, radius = radius };
            simulator.geoms.Add(geom);
            return geom;
        }

        public Geom CreateRectangleGeom(PhysicsSimulator simulator, Body body, float width, float height)
        {
            Geom geom = new Geom { body = body, size = new Vector2(width, height) };
            simulator.geoms.Add(geom);
            return geom;
        }
    }
}
