using FarseerGames.FarseerPhysics.Dynamics;

namespace Tanx.Projectiles
{
    public enum DetonationCode
    {
        PASS,     /* OK to pass projectile through the intersection. */
        COLLIDE,  /* Hit and bounce off.*/
        DETONATE  /* Reached target.*/
    };

    public interface IExplosion
    {
        /// <summary>
        /// The result decides whether the projectile passes through, bounces off or detonates when
        /// A and B intersect.
        /// </summary>
        DetonationCode Test(Actor A, Actor B);
        bool Blast(Body projectile);
    }
}
