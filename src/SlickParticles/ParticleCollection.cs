/*
 * Contract for a particle container driven by GameTime: update, draw with or without a transform
 * matrix, and add particles.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace SlickParticles
{
    public interface ParticleCollection
    {
        void Update(GameTime gameTime);
        void Draw(GameTime gameTime);
        void Draw(GameTime gameTime, Matrix transform);

        /// <summary>
        /// Position, scale and rotation each come with a matching velocity.
        /// </summary>
        Particle Add(Vector2 pos, Vector2 sca, float rot, Vector2 posVel, Vector2 scaVel, float rotVel,
                     float life, float fadeAt, Color color);
    }
}
