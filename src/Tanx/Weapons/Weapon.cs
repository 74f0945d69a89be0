/*
 * Tank weapons: WeaponFactory maps a type name to a Weapon or MachineGun. Weapon.Fire gates shots
 * on a cooldown timer and ammo, spends ammo only when useAmmo is set, and passes a muzzle point,
 * inherited velocity and aim direction to FireMethod, which subclasses override to spawn their own
 * projectile and particles. The cooldown advances only through Update. MachineGun reuses the base
 * drawing setup and timer but changes ammo, speed and firing rate.
 */
using System;
using VELRIVIA;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Mathematics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Dynamics;
using Tanx.Projectiles;

namespace Tanx.Weapons
{
    class WeaponFactory
    {
        public WeaponFactory() { }

        public static Weapon CreateWeapon(Tank tank)
        {
            return CreateWeapon("default", tank);
        }

        public static Weapon CreateWeapon(string type, Tank tank)
        {
            switch (type)
            {
                case "default":
                    return new Weapon(tank);
                case "machinegun":
                    return new MachineGun(tank);
                // Any other name, including null, gives the default weapon.
                default:
                    return new Weapon(tank);
            }
        }
    }
    /// <summary>
    /// A generic weapon, the default weapon for tanks
    /// </summary>
    class Weapon
    {
        protected Tank owner;
        protected Texture2D tex;
        protected Vector2 ori;
        protected Vector2 sca;

        protected float velocity;

        protected Timer cooldown;

        protected long ammo;   // 9 quintillion
        protected bool useAmmo;

        protected Color color;

        /// <summary>
        /// Ready to fire yet?
        /// </summary>
        public bool Ready
        {
            get { return cooldown.Ready; }
        }

        /// <summary>
        /// Texture of the weapon, as drawn by the tank class
        /// </summary>
        public Texture2D Texture
        {
            get { return tex; }
        }

        /// <summary>
        /// Scale of the weapon about it's origin
        /// </summary>
        public Vector2 Scale
        {
            get { return sca; }
        }

        /// <summary>
        /// Origin of the weapon for rotation in Spritebatch.draw
        /// </summary>
        public Vector2 Origin
        {
            get { return ori; }
        }

        /// <summary>
        /// Color of the weapon, as drawn by the tank
        /// </summary>
        public Color Color
        {
            get { return color; }
        }

        /// <summary>
        /// Is the weapon empty?
        /// </summary>
        public bool Dry
        {
            get { return ammo <= 0; }
        }

        /// <summary>
        /// Generates a generic weapon
        /// </summary>
        /// <param name="owner">The tank which owns this weapon</param>
        public Weapon(Tank owner)
        {
            this.owner = owner;

            // With useAmmo false this single round is never spent, so the default weapon never
            // runs dry.
            ammo = 1;
            useAmmo = false;

            velocity = 400;
            cooldown = new Timer(.5f); // when ready

            color = Color.LightSteelBlue;
            tex = VelriviaGame.GetTexture("onepixel");
            // The origin on the left edge's middle makes the stretched one-pixel bar pivot at one
            // end; sca stretches it to the tank radius in length and 10 in thickness.
            ori = new Vector2(0, tex.Height * 0.5f);
            sca = new Vector2(owner.Radius, 10);
        }

        /// <summary>
        /// Weapon's update function
        /// </summary>
        /// <param name="gameTime">contains total time played in game</param>
        public void Update(GameTime gameTime)
        {
            cooldown.Update(gameTime);
        }

        /// <summary>
        /// fire the weapon!
        /// </summary>
        public bool Fire()
        {
            if (cooldown.Ready && ammo > 0)
            {
                // The ammo > 0 check means a spent machine gun fires nothing; Reset starts a new
                // cooldown for every accepted shot.
                cooldown.Reset();
                if(useAmmo) ammo -= 1;

                // With Aim (1,0) and radius 20 the muzzle is 26 units ahead, so a radius-5 shell
                // clears the tank's edge by 1.
                Vector2 location = owner.Aim * (owner.Radius + 6) + owner.Position;
                Vector2 kinetic = owner.Body.LinearVelocity * 0.5f;
                FireMethod(location, kinetic, owner.Aim);

                return true;
            }
            return false;
        }

        protected virtual void FireMethod(Vector2 location, Vector2 kinetic, Vector2 direction)
        {
            // The shell has mass 3 and leaves at the inherited velocity plus 400 along the aim.
            new Projectile(owner.Simulator, location, 5f, 3f, kinetic + direction * velocity);
            for (int i = 0; i < 20; i++)
            {
                TanxGame.particles.Add("flare", location, new Vector2(0.1f, 0.1f), VelriviaGame.Random(0, MathHelper.TwoPi), kinetic * 0.002f + direction * 0.05f + new Vector2(VelriviaGame.Random(-0.05f, 0.05f), VelriviaGame.Random(-0.05f, 0.05f)), new Vector2(VelriviaGame.Random(-0.00001f, 0.00001f), VelriviaGame.Random(-0.00001f, 0.00001f)), VelriviaGame.Random(-0.005f, 0.005f), 1000, 1000, Color.White);
            }
        }
    }

    class MachineGun : Weapon
    {
        public MachineGun(Tank owner)
            : base(owner)
        {
            ammo = 100;
            useAmmo = true;

            velocity = 600;
            // Shortens the timer built by the base constructor rather than replacing it; with 100
            // rounds spent one per shot, Dry turns true after 100 shots.
            cooldown.Seed = 0.1f;

            color = Color.LightSteelBlue;
            tex = VelriviaGame.GetTexture("onepixel");
            ori = new Vector2(0, tex.Height * 0.5f);
            sca = new Vector2(owner.Radius, 10);
        }

        protected override void FireMethod(Vector2 location, Vector2 kinetic, Vector2 direction)
        {
            // A lighter 0.1-mass shell at 600 with ten dark dust particles instead of twenty
            // flares.
            new Projectile(owner.Simulator, location, 5f, 0.1f, kinetic + direction * velocity);
            for (int i = 0; i < 10; i++)
            {
                TanxGame.particles.Add("dust", location, new Vector2(0.1f, 0.1f), VelriviaGame.Random(0, MathHelper.TwoPi), kinetic * 0.002f + direction * 0.05f + new Vector2(VelriviaGame.Random(-0.05f, 0.05f), VelriviaGame.Random(-0.05f, 0.05f)), new Vector2(VelriviaGame.Random(-0.00001f, 0.00001f), VelriviaGame.Random(-0.00001f, 0.00001f)), VelriviaGame.Random(-0.005f, 0.005f), 1000, 1000, Color.DarkSlateGray);
            }
        }
    }
}
