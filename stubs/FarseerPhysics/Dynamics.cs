// Part of the stand-in physics library (see PhysicsSimulator.cs): bodies and their factory.
using Microsoft.Xna.Framework;

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body
    {
        internal float mass;
        Vector2 force;

        public Vector2 Position { get; set; }
        public float Rotation { get; set; }
        public Vector2 LinearVelocity { get; set; }
        public float LinearDragCoefficient { get; set; }
        public float RotationalDragCoefficient { get; set; }
        public bool IsStatic { get; set; }

        internal float InverseMass
        {
            get { return IsStatic ? 0 : 1 / mass; }
        }

        /// <summary>
        /// Adds to the force that the next step turns into velocity.
        /// </summary>
        public void ApplyForce(Vector2 amount)
        {
            force += amount;
        }

        internal void Integrate(float seconds)
        {
            if (!IsStatic)
            {
                LinearVelocity += (force - LinearDragCoefficient * LinearVelocity) * InverseMass * seconds;
                Position += LinearVelocity * seconds;
            }
            force = Vector2.Zero;
        }
    }

    public class BodyFactory
    {
        public static BodyFactory Instance { get; } = new BodyFactory();

        public Body CreateCircleBody(PhysicsSimulator simulator, float radius, float mass)
        {
            Body body = new Body { mass = mass };
            simulator.bodies.Add(body);
            return body;
        }

        public Body CreateRectangleBody(PhysicsSimulator simulator, float width, float height, float mass)
        {
            // A body has no shape of its own: its geoms give it one.
            return CreateCircleBody(simulator, 0, mass);
        }
    }
}
