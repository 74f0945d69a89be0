/*
 * A gamepad-driven tank runs a state machine: ALIVE, then DYING once it leaves the arena bounds,
 * then DEAD, and then either back to ALIVE at a spawn point or DEFEATED when no lives remain.
 * While alive, each update advances the weapon, pushes the body with a smoothed left-stick force,
 * emits dust particles behind the tank, smooths the right-stick aim and fires on the right
 * trigger. The wither factor shrinks all drawn parts while dying. Colliding with a geometry whose
 * tag starts with "pick" can swap the weapon.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Factories;

using VELRIVIA;
using Tanx.Weapons;

namespace Tanx
{
	/// <summary>
	/// A Tank which may be controlled by a gamepad connected to the Xbox 360.
	/// </summary>
	class Tank
		: Actor
	{
        //FSM
        PlayerIndex player;
        /// <summary>
        /// Only Progress changes this field, apart from Init.
        /// </summary>
        TankState state;
        float wither;
        /// <summary>
        /// Each respawn from DEAD uses up one life, so starting at 2 gives the first life plus two
        /// respawns before DEFEATED.
        /// </summary>
        int lives;

        //weapon
        private Weapon arm;

		//trackers
		private QuaternalSmoother push;
		private QuaternalSmoother aim;

		//rendering content
		protected Texture2D engineTex;
		protected Vector2 engineOri;
		protected Vector2 engineSca;
		private Color color;

        public override bool Dead
        {
            get { return state == TankState.DEFEATED; }
        }

		public PhysicsSimulator Simulator
		{
			get { return sim; }
		}

		public Vector2 Aim
		{
			get { return aim.Vector; }
		}

		/// <summary>
		/// Creates a new Tank.
		/// </summary>
		/// <param name="simulator">The physics simulator to use.</param>
		public Tank(
			PhysicsSimulator simulator,
			Vector2 pos,
			float radius, 
			float mass,
			PlayerIndex player,
			Color color
			) : base(
				simulator, 
				pos,
				radius, 
				mass,
				"tank")
		{
			this.color = color;
			 
			this.player = player;
			geo.Collision = new Geom.CollisionEventHandler(Collide);
            lives = 2;

			// The aim starts out pointing from the spawn position toward the bottom-right corner
			// of the screen, and the push starts out pointing the opposite way.
			aim = new QuaternalSmoother(new Vector2(VelriviaGame.Width, VelriviaGame.Height) - pos, 0.1f, 0.5f);
				push = new QuaternalSmoother(-aim.Vector, 0.1f, 0.1f);

			// particle system for tracks and stuff
			engineTex = VelriviaGame.GetTexture("onepixel");
			// The pivot sits 3 texture pixels in from one edge, so the engine sprite rotates about
			// a point near that end.
			engineOri = new Vector2(3, engineTex.Height * 0.5f);
			engineSca = new Vector2(10, 30);

            Init(pos);
            arm = WeaponFactory.CreateWeapon(this);
		}

        public void Init(Vector2 pos)
        {
            state = TankState.ALIVE;
            // Wither is the drawing scale. DYING lowers it by 0.01 per update rather than per unit
            // of time, so it falls below zero after about 100 updates.
            wither = 1;
            bod.Position = pos;
            Body.LinearVelocity = Vector2.Zero;
        }

        public override void Update(GameTime gameTime)
        {
            // Actor's own update runs before the state machine.
            base.Update(gameTime);
            switch (state)
            {
                case TankState.ALIVE:
                    Alive(gameTime);
                    // Alive runs before Progress, so a tank that is pushed out of the arena starts
                    // dying in the same update.
                    Progress(gameTime);
                    break;
                case TankState.DYING:
                    wither -= 0.01f;
                    Progress(gameTime);
                    break;
                case TankState.DEAD:
                    Progress(gameTime);
                    break;
                default:
                    break;
            }
        }

        private void Progress(GameTime gameTime)
        {
            switch (state)
            {
                case TankState.ALIVE:
                    // Leaving the arena rectangle on any side starts the dying phase, and this is
                    // the only way out of ALIVE shown here.
                    if (bod.Position.X < TanxGame.Arena.Min.X ||
                        bod.Position.Y < TanxGame.Arena.Min.Y ||
                        bod.Position.X > TanxGame.Arena.Max.X ||
                        bod.Position.Y > TanxGame.Arena.Max.Y)
                    {
                        state = TankState.DYING;
                    }
                    break;
                case TankState.DYING:
                    if (wither < 0)
                    {
                        state = TankState.DEAD;
                    }
                    break;
                case TankState.DEAD:
                    if (lives > 0)
                    {
                        Vector2? spawn = TanxGame.Arena.Spawn;
                        // Returning here leaves the tank DEAD with its lives unchanged, so the
                        // respawn is tried again on the next update.
                        if (!spawn.HasValue) return;     //if no spawn point is available, dont spawn tank
                        Vector2 pos = spawn ?? TanxGame.Arena.Center;
                        lives--;
                        Init(pos);
                        state = TankState.ALIVE;
                    }
                    else
                    {
                        state = TankState.DEFEATED;
                    }
                    break;
                default:
                    break;
            }
        }

        private void Alive(GameTime gameTime)
        {
            // advance weapon
            arm.Update(gameTime);

            // change weapon if dry
            if (arm.Dry)
            {
                // A replacement weapon is updated once at once, so this frame still advances a
                // weapon.
                arm = WeaponFactory.CreateWeapon(this);
                arm.Update(gameTime);
            }

			// read the gamepad
			GamePadState pad = VelriviaGame.GetGamePadState(player);

            // drive
			push.Target = new Vector2(pad.ThumbSticks.Left.X, pad.ThumbSticks.Left.Y);

			push.Update(gameTime);

			// A steady force, which the physics step scales by the frame time: a full push of 500
			// against the drag of 1 gives a top speed of 500.
			bod.ApplyForce(push.Vector * push.Length * 500);

			// engine particles
			Vector2 perpPush = new Vector2(-push.Vector.Y, push.Vector.X);
			// A random factor between -1 and 1 scatters the dust to either side of the direction
			// of travel.
			perpPush *= VelriviaGame.Random(-1, 1);
			// The dust starts 30 units behind the push direction. Life 500 is below fadeAt 2000,
			// so by the Particle alpha rule the dust starts at 500 / 2000 × 255 ≈ 63 alpha and
			// fades to zero over its 500 ms.
			TanxGame.particles.Add("dust", perpPush * 10 + bod.Position - push.Vector * 30, new Vector2(0.1f, 0.1f), VelriviaGame.Random(0, MathHelper.TwoPi), perpPush * 0.01f + push.Vector * -0.05f + new Vector2(VelriviaGame.Random(-0.05f, 0.05f), VelriviaGame.Random(-0.05f, 0.05f)), new Vector2(VelriviaGame.Random(-0.00001f, 0.00001f), VelriviaGame.Random(-0.00001f, 0.00001f)), VelriviaGame.Random(-0.005f, 0.005f), 500, 2000);

            // aim
			aim.Target = new Vector2(pad.ThumbSticks.Right.X, pad.ThumbSticks.Right.Y);
			aim.Update(gameTime);

			// The trigger must pass a quarter of its travel. Fire is then called on every update
			// for as long as the trigger is held.
			if (pad.Triggers.Right > 0.25f)
			{
				arm.Fire();
			}
        }

        /// <summary>
        /// All three sprites are multiplied by wither, so the body, engine and weapon shrink
        /// together while the tank is dying.
        /// </summary>
        public override void DrawInBatch(GameTime gameTime)
        {
			//Render tank body
				VelriviaGame.SpriteBatch.Draw(
				texture, 
				bod.Position, 
				null, 
				Color.White, 
				bod.Rotation, 
				origin, 
				scale * wither, 
				SpriteEffects.None, 
				0);

			// render tank engine
				VelriviaGame.SpriteBatch.Draw(
				engineTex,
				bod.Position,
				null,
				color,
				push.Angle,
				engineOri,
				engineSca * wither,
				SpriteEffects.None,
				0);

            // render tank weapon
            VelriviaGame.SpriteBatch.Draw(
                arm.Texture,
                bod.Position,
				null,
                arm.Color, 
                aim.Angle, 
                arm.Origin, 
                arm.Scale * wither, 
                SpriteEffects.None, 
                0);
        }

        /// <summary>
        /// Handle Tank body collisions
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <param name="list"></param>
        /// <returns></returns>
        public bool Collide(Geom a, Geom b, ContactList list)
        {
			// Tags are cast to string, so every geometry that can touch a tank must carry a string
			// tag, or StartsWith below fails. Both tags are checked, so a pickup is recognised in
			// either argument.
			string compTag = (string)b.Tag;
			string tankTag = (string)a.Tag;

			if (tankTag == "void" || compTag == "void")
			{
				// Returning false tells the simulator to skip this contact, so "void" geometries
				// never push a tank.
				return false;
			}

			if (tankTag.StartsWith("pick"))
			{
				CollidePickups(tankTag);
			}
			else if (compTag.StartsWith("pick"))
			{
				CollidePickups(compTag);
			}

            return true;
        }

        /// <summary>
        /// Collect pickups, type string eg 'pickmachinegun'
        /// </summary>
        /// <param name="type"></param>
        public void CollidePickups(string type)
        {
			// The four-character "pick" prefix is dropped; for example, "pickmachinegun" gives
			// "machinegun". Any other suffix leaves the current weapon unchanged.
			string suffix = type.Substring(4, type.Length - 4);

			switch (suffix)
			{
				case "machinegun":
					arm = WeaponFactory.CreateWeapon("machinegun", this);
					break;
				default: 
					break;
			}
        }
    }
}
