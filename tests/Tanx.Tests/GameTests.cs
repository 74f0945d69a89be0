/*
 * Plays whole game scenarios one after another. Each test gives Play.Run an iterator that moves
 * pads and bodies, then yields a number of frames for the game to run, then checks the game. It
 * reads the game's static state (populus, particles, Arena) and private fields through Play.Field,
 * and writes them through Play.SetField. Player two's tank, on pad index 1, does the driving and
 * shooting. The single pickup is moved to Corner whenever it would get in the way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using SlickParticles;
using Tanx.Weapons;
using Xunit;

namespace Tanx.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Where tests that are not about the pickup put it, away from where the tank drives and
        /// shoots.
        /// </summary>
        static readonly Vector2 Corner = new Vector2(-600, 1100);

        /// <summary>
        /// Counts particles in the game's shared "flare" group that lie closer than distance to
        /// place. Shots and shell deaths are judged by the sparks they leave.
        /// </summary>
        static int FlaresNear(Vector2 place, float distance)
        {
            return Play.Particles(TanxGame.particles, "flare").Count(p => Vector2.Distance(p.Position, place) < distance);
        }

        [Fact]
        public void LeftStickDrivesTheTankWithADustTrail()
        {
            Play.Run(Drive);
        }

        static IEnumerable<int> Drive(Play play)
        {
            // Stick up is +Y on the pad, yet the tank must go toward negative Y, the top of the
            // screen. That is also why the push angle expected below is −π/2.
            Tank tank = Play.TankOf(PlayerIndex.Two);
            Vector2 start = tank.Position;
            Play.Pickups[0].Body.Position = Corner;
            play.LeftStick(1, Vector2.UnitY);
            // Twenty frames pass before the frame-by-frame check starts.
            yield return 20;
            // A held stick pushes steadily: the tank speeds up every frame, through a whole second
            // of the clock.
            for (int i = 0; i < 100; i++)
            {
                float before = tank.Body.LinearVelocity.Length();
                yield return 1;
                Assert.True(tank.Body.LinearVelocity.Length() > before, "the push faltered after " + i + " frames at " + before);
            }
            // The tank drifts while it turns to the stick, so its heading is checked by its velocity.
            Vector2 moved = tank.Position - start, velocity = tank.Body.LinearVelocity;
            // |vx| < −vy/4 keeps the velocity within about 14 degrees of straight up, since
            // atan(1/4) ≈ 14°. moved.Y < −50 proves the tank actually travelled.
            Assert.True(moved.Y < -50 && Math.Abs(velocity.X) < -velocity.Y / 4, "stick up moved the tank by " + moved + " at " + velocity);
            QuaternalSmoother push = Play.Field<QuaternalSmoother>(tank, "push");
            Assert.Equal(-MathHelper.PiOver2, push.Angle, 0.05);
            // Dust must lie within 15 units of a point 30 times the push vector behind the tank.
            Vector2 behind = tank.Position - push.Vector * 30;
            Assert.Contains(Play.Particles(TanxGame.particles, "dust"), p => Vector2.Distance(p.Position, behind) < 15);

            play.LeftStick(1, Vector2.Zero);
            // Two frames let the last push wear off before the speed is sampled. With no force,
            // Body.Integrate only takes off drag, which must cut the speed by over 30% in 50
            // frames.
            yield return 2;
            float speed = tank.Body.LinearVelocity.Length();
            yield return 50;
            Assert.True(tank.Body.LinearVelocity.Length() < speed * 0.7f, "drag did not slow the released tank");
        }

        [Fact]
        public void TriggerFiresShellsFromTheBarrelThatDieOnContact()
        {
            Play.Run(AimAndFire);
        }

        static IEnumerable<int> AimAndFire(Play play)
        {
            Tank tank = Play.TankOf(PlayerIndex.Two);
            // The barrel is turned right while the trigger is held at 0.2 for 100 frames. The tank
            // must aim but not fire, so firing needs more than 0.2.
            tank.Body.Position = new Vector2(1800, 400);
            Play.Pickups[0].Body.Position = Corner;
            play.RightStick(1, Vector2.UnitX);
            play.RightTrigger(1, 0.2f);
            yield return 100;
            Assert.Equal(1, tank.Aim.X, 0.01);
            Assert.Empty(TanxGame.populus.OfType<Projectile>());

            play.RightTrigger(1, 1);
            List<int> shots = new List<int>();
            Dictionary<Projectile, Vector2> flying = new Dictionary<Projectile, Vector2>();
            // The trigger is held for 160 of the 200 frames and then released, so every shell has
            // time to die before the Assert.Empty after the loop.
            for (int frame = 0; frame < 200; frame++)
            {
                if (frame == 160)
                    play.RightTrigger(1, 0);
                // Shells gone from populus since the last frame are checked first, at the position
                // recorded for them, for at least ten sparks within 10 units.
                foreach (Projectile shell in flying.Keys.Where(s => !TanxGame.populus.Contains(s)).ToList())
                {
                    Assert.True(FlaresNear(flying[shell], 10) >= 10, "a shell died without sparks");
                    flying.Remove(shell);
                }
                foreach (Projectile shell in TanxGame.populus.OfType<Projectile>())
                {
                    if (!flying.ContainsKey(shell))
                    {
                        shots.Add(frame);
                        // A new shell must start 36 units out along the aim, at the barrel's end,
                        // with 20 or more flares around it.
                        Assert.True(Vector2.Distance(tank.Position + tank.Aim * 36, shell.Position) < 0.01f, "a shell left from " + shell.Position);
                        Assert.True(FlaresNear(shell.Position, 3) >= 20, "a shot without a flare burst");
                    }
                    flying[shell] = shell.Position;
                }
                yield return 1;
            }
            Assert.Empty(flying);
            // About 50 frames between shots lets 160 held frames fire near frames 0, 50, 100 and
            // 150. The range of 50 to 52 leaves two frames of slack in the reload.
            Assert.True(shots.Count >= 3, shots.Count + " shots in 1.6 s");
            for (int i = 1; i < shots.Count; i++)
                Assert.InRange(shots[i] - shots[i - 1], 50, 52);
        }

        [Fact]
        public void PickupGivesTheMachinegunUntilItsRoundsRunOut()
        {
            Play.Run(MachinegunPickup);
        }

        static IEnumerable<int> MachinegunPickup(Play play)
        {
            Tank tank = Play.TankOf(PlayerIndex.Two);
            // The pickup sits 150 units to the tank's right. Driving right, the loop ends once it
            // is collected, or after 200 frames.
            tank.Body.Position = new Vector2(1000, 400);
            Pickup pickup = Play.Pickups[0];
            pickup.Body.Position = new Vector2(1150, 400);
            play.LeftStick(1, Vector2.UnitX);
            for (int i = 0; i < 200 && Play.Pickups.Contains(pickup); i++)
                yield return 1;
            Weapon arm = Play.Field<Weapon>(tank, "arm");
            Assert.IsType<MachineGun>(arm);
            // The machine gun arrives with 100 rounds, kept as a long.
            Assert.Equal(100, Play.Field<long>(arm, "ammo"));
            yield return 30;
            play.LeftStick(1, Vector2.Zero);
            // The tank must carry on past where the pickup was, and a new pickup must have
            // replaced the collected one.
            Assert.True(tank.Position.X > pickup.Position.X + 20, "the tank did not pass through the pickup");
            Assert.NotSame(pickup, Assert.Single(Play.Pickups));
            Play.Pickups[0].Body.Position = Corner;

            play.RightStick(1, Vector2.UnitX);
            yield return 60;
            // With 3 rounds left, three machine-gun shots come first, then a fourth from the plain
            // weapon.
            Play.SetField(Play.Field<Weapon>(tank, "arm"), "ammo", 3L);
            play.RightTrigger(1, 1);
            List<int> shots = new List<int>();
            for (int frame = 0; frame < 100 && shots.Count < 4; frame++)
            {
                // Only shells faster than 300 are counted. Zeroing each counted shell's velocity
                // keeps it from being counted again next frame.
                foreach (Projectile shell in TanxGame.populus.OfType<Projectile>().Where(s => s.Body.LinearVelocity.Length() > 300))
                {
                    shots.Add(frame);
                    // Taking off half the tank's velocity leaves 600 for machine-gun rounds and
                    // 400 for the plain shell, so shells start with half the tank's velocity
                    // added. Rounds weigh 0.1 and the shell weighs 3.
                    float speed = (shell.Body.LinearVelocity - tank.Body.LinearVelocity * 0.5f).Length();
                    Assert.Equal(shots.Count < 4 ? 600 : 400, speed, 1);
                    Assert.Equal(shots.Count < 4 ? 0.1f : 3, shell.Body.mass);
                    shell.Body.LinearVelocity = Vector2.Zero;
                }
                yield return 1;
            }
            Assert.Equal(4, shots.Count);
            Assert.InRange(shots[1] - shots[0], 10, 11);
            Assert.InRange(shots[2] - shots[1], 10, 11);
            // The exact type Weapon shows the arm fell back to the base weapon once the rounds ran
            // out. Its shot then waits 50 to 52 frames, not 10 or 11.
            Assert.Equal(typeof(Weapon), Play.Field<Weapon>(tank, "arm").GetType());
            Assert.InRange(shots[3] - shots[2], 50, 52);
        }

        [Fact]
        public void PickupsAppearInsideTheArena()
        {
            Play.Run(PickupsInside);
        }

        static IEnumerable<int> PickupsInside(Play play)
        {
            // A hundred times, the single pickup is checked inside the arena, marked dead, and
            // given two frames to be replaced, so many spawn positions are sampled.
            for (int i = 0; i < 100; i++)
            {
                Pickup pickup = Assert.Single(Play.Pickups);
                Assert.InRange(pickup.Position.X, TanxGame.Arena.Min.X, TanxGame.Arena.Max.X);
                Assert.InRange(pickup.Position.Y, TanxGame.Arena.Min.Y, TanxGame.Arena.Max.Y);
                Play.SetField(pickup, "dead", true);
                yield return 2;
            }
        }

        [Fact]
        public void TankOutOfTheArenaRespawnsAtAClearSpawnForThreeLives()
        {
            Play.Run(Lives);
        }

        static IEnumerable<int> Lives(Play play)
        {
            Tank tank = Play.TankOf(PlayerIndex.Two);
            Tank other = Play.TankOf(PlayerIndex.One);
            List<Spawn> spawns = TanxGame.populus.OfType<Spawn>().ToList();
            // The pickup is put on the first spawn. Skip(2) below accepts only spawns past the
            // first two.
            Play.Pickups[0].Body.Position = spawns[0].Position;
            for (int life = 0; life < 3; life++)
            {
                // Fifty units past the arena's max corner is outside it. Twenty frames later the
                // tank must be dying, and its wither value must shrink over the next twenty.
                tank.Body.Position = TanxGame.Arena.Max + new Vector2(50, 0);
                yield return 20;
                Assert.Equal(TankState.DYING, Play.Field<TankState>(tank, "state"));
                float wither = Play.Field<float>(tank, "wither");
                yield return 20;
                Assert.True(Play.Field<float>(tank, "wither") < wither, "the tank does not shrink away");
                // Waits up to 200 frames for the dying to end, then two more for the respawn to
                // take effect.
                for (int i = 0; i < 200 && Play.Field<TankState>(tank, "state") == TankState.DYING; i++)
                    yield return 1;
                yield return 2;
                if (life < 2)
                {
                    Assert.Equal(TankState.ALIVE, Play.Field<TankState>(tank, "state"));
                    Assert.Contains(spawns.Skip(2), s => s.Position == tank.Position);
                    // lives counts the respawns left: 1 after the first death, 0 after the second.
                    // The third death therefore removes the tank from populus and from the
                    // camera's interests.
                    Assert.Equal(1 - life, Play.Field<int>(tank, "lives"));
                }
            }
            Assert.DoesNotContain(tank, TanxGame.populus);
            Assert.DoesNotContain(tank, Play.Field<List<Actor>>(((TanxGame)play.Game).eye, "interests"));
            Assert.Contains(other, TanxGame.populus);
        }

        [Fact]
        public void CameraCentresAndZoomsOnTheLiveTanks()
        {
            Play.Run(CameraFollows);
        }

        /// <summary>
        /// With no lives left and the tank outside the arena, its coming death is its last.
        /// </summary>
        static void Defeat(Tank tank)
        {
            Play.SetField(tank, "lives", 0);
            tank.Body.Position = TanxGame.Arena.Max + new Vector2(50, 0);
        }

        static IEnumerable<int> CameraFollows(Play play)
        {
            Camera eye = ((TanxGame)play.Game).eye;
            // The screen is 1280 by 800, so its middle is (640, 400).
            Vector2 middle = new Vector2(640, 400);
            Tank one = Play.TankOf(PlayerIndex.One), two = Play.TankOf(PlayerIndex.Two);
            yield return 300;
            Vector2 mean = (one.Position + two.Position) / 2;
            Assert.True(Vector2.Distance(Vector2.Transform(mean, eye.Mat), middle) < 1, "the mean is not centred");
            // Zoom is the 800-pixel height over the span of both tanks plus 50 units on each side.
            // Tanks 300 apart give 800 / ((150 + 50) × 2) = 2.
            Assert.Equal(800 / ((Vector2.Distance(one.Position, mean) + 50) * 2), eye.Mat.M11, 0.01);
            foreach (Tank tank in new[] { one, two })
            {
                Vector2 seen = Vector2.Transform(tank.Position, eye.Mat);
                Assert.True(seen.X > 0 && seen.X < 1280 && seen.Y > 0 && seen.Y < 800, "a tank is off screen");
            }

            Defeat(one);
            yield return 400;
            Assert.True(Vector2.Distance(Vector2.Transform(two.Position, eye.Mat), middle) < 1, "the last tank is not centred");
            // With one tank the same formula would give 800 / 100 = 8, so a scale of 2 shows the
            // zoom is held at 2 at most.
            Assert.Equal(2, eye.Mat.M11);
            // A new camera with only this tank already reaches 2 on its first Update, called here
            // with null.
            Camera snap = new Camera(1, 50);
            snap.AddInterest(two);
            snap.Update(null);
            Assert.Equal(2, snap.Mat.M11);

            Defeat(two);
            yield return 400;
            // With no tank left, the camera goes back to the arena's centre at scale 1.
            Assert.True(Vector2.Distance(Vector2.Transform(TanxGame.Arena.Center, eye.Mat), middle) < 1, "the camera did not go back");
            Assert.Equal(1, eye.Mat.M11);
        }
    }
}
