/*
 * Checks the helper libraries the game is built on. These are the particle manager, particle and
 * particle queue, VelriviaGame's texture, random and input helpers, the rumble manager, rumble
 * component and player, the countdown timer and the compact texture. Tests that need a running
 * game give Play.Run an iterator that yields frame counts. The others call Update directly with a
 * span of milliseconds from Play.Elapsed. Rumble results are read from Play.Rumble by pad and
 * motor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using SlickParticles;
using Utility;
using VELRIVIA;
using Xunit;

namespace Tanx.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Turns a strength from 0 to 1 into the 16-bit motor value that Play.Rumble holds,
        /// truncating, so 0.5 gives 32767.
        /// </summary>
        static ushort Motor(float strength)
        {
            return (ushort)(65535f * strength);
        }

        [Fact]
        public void ParticleManagerAddsUpdatesAndDrawsItsGroups()
        {
            Play.Run(Particles);
        }

        static IEnumerable<int> Particles(Play play)
        {
            // One frame runs before VelriviaGame's sprite batch and textures are used.
            yield return 1;
            ParticleManager manager = new ParticleManager(VelriviaGame.SpriteBatch);
            manager.CreateParticleGroup("spark", VelriviaGame.GetTexture("ball"));
            // full moves 0.5 units per millisecond, lives 1000 ms and fades over its last 400.
            // brief lives 500 ms with a 100 ms fade.
            Particle full = manager.Add("spark", Vector2.Zero, Vector2.One, 0, new Vector2(0.5f, 0), Vector2.Zero, 0, 1000, 400, Color.Red);
            Particle plain = manager.Add("spark", new Vector2(3, 4));
            Particle halfFade = manager.Add("spark", Vector2.Zero, Vector2.One, 0, Vector2.Zero, Vector2.Zero, 0, 800);
            Particle brief = manager.Add("spark", Vector2.Zero, 500, 100, Color.White);
            Assert.Equal(Vector2.One, plain.Scale);
            Assert.Equal(0, plain.Rotation);
            Assert.Equal(Vector2.Zero, plain.PositionVelocity);
            Assert.Equal(Color.White, plain.Color);
            // Adding to a group that was never created throws.
            Assert.Throws<KeyNotFoundException>(() => manager.Add("smoke", Vector2.Zero));

            manager.Update(Play.Elapsed(750));
            // After 750 ms, full sits at 0.5 × 750 = 375 and has 250 ms left of its 400 ms fade:
            // 255 × 250/400 = 159.4, cut to 159. halfFade's 31 fits 50 ms left of 400: 255 × 0.125
            // = 31.9.
            Assert.Equal(new Vector2(375, 0), full.Position);
            Assert.Equal(159, full.Color.A);
            Assert.Equal(127, plain.Color.A);
            Assert.Equal(31, halfFade.Color.A);
            // brief has outlived its 500 ms and is gone; the rest come back newest first.
            Assert.Equal(new[] { halfFade, plain, full }, Play.Particles(manager, "spark"));
            manager.Draw(Play.Elapsed(10));
            // Both Draw overloads run inside a frame without throwing.
            manager.Draw(Play.Elapsed(10), Matrix.Identity);
        }

        [Fact]
        public void ParticleMovesScalesAndTurnsPerMillisecondThenFadesAndDies()
        {
            // Velocity, scale velocity and turn rate are per millisecond. After 100 ms the
            // position is (1, 2) + 100 × (0.125, −0.25) = (13.5, −23), the scale on X is 1 + 6.25
            // = 7.25, and the rotation is 0.5 + 0.1.
            Particle particle = new Particle(new Vector2(1, 2), Vector2.One, 0.5f, new Vector2(0.125f, -0.25f), new Vector2(0.0625f, 0), 0.001f, 1000, 400, Color.White);
            particle.Update(Play.Elapsed(100));
            Assert.Equal(new Vector2(13.5f, -23), particle.Position);
            Assert.Equal(new Vector2(7.25f, 1), particle.Scale);
            Assert.Equal(0.6f, particle.Rotation, 0.0001);
            Assert.Equal(255, particle.Color.A);
            // At 800 ms, 200 ms remain of the 400 ms fade: 255 × 0.5 = 127.5, cut to 127.
            particle.Update(Play.Elapsed(700));
            Assert.Equal(127, particle.Color.A);
            particle.Update(Play.Elapsed(200));
            // At exactly its 1000 ms life the particle lives on; one more millisecond kills it.
            Assert.False(particle.Dead);
            particle.Update(Play.Elapsed(1));
            Assert.True(particle.Dead);
        }

        [Fact]
        public void ParticleQueueKeepsTheNewestAndDrawsOncePerUpdate()
        {
            Play.Run(Queue);
        }

        static IEnumerable<int> Queue(Play play)
        {
            yield return 1;
            SpriteBatch batch = VelriviaGame.SpriteBatch;
            ParticleQueue queue = new ParticleQueue(VelriviaGame.GetTexture("dust"), SpriteBlendMode.AlphaBlend, batch, 3);
            // A queue of three, given five particles, keeps the last three once it updates.
            List<Particle> added = Enumerable.Range(0, 5).Select(i => queue.Add(new Vector2(i, 0), Vector2.One, 0, Vector2.Zero, Vector2.Zero, 0, 1, 1, Color.White)).ToList();
            queue.Update(Play.Elapsed(10));
            Assert.Equal(added.Skip(2), Play.Field<Queue<Particle>>(queue, "particles"));

            // The first draw after an update begins and ends the batch by itself, so it works
            // outside any Begin.
            queue.Draw(Play.Elapsed(10));
            // A second draw would Begin the batch that is already begun, and throw.
            batch.Begin();
            // The queue has already drawn for this update, so these draws leave the batch alone
            // and do not throw.
            queue.Draw(Play.Elapsed(10));
            queue.Draw(Play.Elapsed(10), Matrix.Identity);
            batch.End();
            queue.Update(Play.Elapsed(10));
            batch.Begin();
            // A new Update allows one more draw, which now meets the batch begun above and throws.
            Assert.Throws<InvalidOperationException>(() => queue.Draw(Play.Elapsed(10), Matrix.Identity));
            batch.End();
        }

        [Fact]
        public void VelriviaGameHelpersFollowTexturesInputAndRandom()
        {
            Play.Run(Helpers);
        }

        static IEnumerable<int> Helpers(Play play)
        {
            yield return 1;
            // Textures are looked up by short name; a full content path or an unknown name gives
            // null.
            Assert.Equal(64, VelriviaGame.GetTexture("dirt").Width);
            Assert.Null(VelriviaGame.GetTexture("Content/Textures/dirt"));
            Assert.Null(VelriviaGame.GetTexture("grass"));

            float[] high = Enumerable.Range(0, 1000).Select(i => VelriviaGame.Random(5)).ToArray();
            float[] span = Enumerable.Range(0, 1000).Select(i => VelriviaGame.Random(-2, 3)).ToArray();
            // A thousand samples must stay in [0, 5) and [−2, 3) and come within 0.5 of each end.
            Assert.True(high.Min() >= 0 && high.Min() < 0.5f && high.Max() < 5 && high.Max() > 4.5f);
            Assert.True(span.Min() >= -2 && span.Min() < -1.5f && span.Max() < 3 && span.Max() > 2.5f);

            play.Key(44, 32, true);
            // The press shows within ten frames. On its first frame it counts as just pressed, and
            // one frame later only as pressed.
            for (int i = 0; i < 10 && !VelriviaGame.KeyPressed(Keys.Space); i++)
                yield return 1;
            Assert.True(VelriviaGame.KeyJustPressed(Keys.Space));
            yield return 1;
            Assert.True(VelriviaGame.KeyPressed(Keys.Space));
            Assert.False(VelriviaGame.KeyJustPressed(Keys.Space));
            play.Key(44, 32, false);
            for (int i = 0; i < 10 && VelriviaGame.KeyPressed(Keys.Space); i++)
                yield return 1;
            // Release works the same way: just released for one frame only.
            Assert.True(VelriviaGame.KeyJustReleased(Keys.Space));
            yield return 1;
            Assert.False(VelriviaGame.KeyJustReleased(Keys.Space));

            // Button A on pad two. The previous state lags the current one by a frame.
            play.Button(1, Play.A, true);
            for (int i = 0; i < 10 && VelriviaGame.GetGamePadState(PlayerIndex.Two).Buttons.A == ButtonState.Released; i++)
                yield return 1;
            Assert.Equal(ButtonState.Pressed, VelriviaGame.GetGamePadState(PlayerIndex.Two).Buttons.A);
            Assert.Equal(ButtonState.Released, VelriviaGame.GetPreviousGamePadState(PlayerIndex.Two).Buttons.A);
            yield return 1;
            Assert.Equal(ButtonState.Pressed, VelriviaGame.GetPreviousGamePadState(PlayerIndex.Two).Buttons.A);
        }

        [Fact]
        public void RumbleManagerSumsCapsAndDropsRumbles()
        {
            Play.Run(Rumbles);
        }

        static IEnumerable<int> Rumbles(Play play)
        {
            yield return 1;
            // Two rumbles on pad two add up, with the first motor capped at full. At 100 ms the
            // second motor reads 0.875, which is 0.125 above the 0.75 both motors show at 700 ms.
            // By 900 ms all rumbles are dropped.
            RumbleManager rumble = new RumbleManager(PlayerIndex.Two);
            rumble.AddRumble(0.5f, 0.125f, 0.05f);
            rumble.AddRumble(Utility.RumbleType.HIGH);
            rumble.Update(Play.Elapsed(100));
            Assert.Equal(Motor(1), Play.Rumble[1, 0]);
            Assert.Equal(Motor(0.875f), Play.Rumble[1, 1]);
            rumble.Update(Play.Elapsed(600));
            Assert.Equal(Motor(0.75f), Play.Rumble[1, 0]);
            Assert.Equal(Motor(0.75f), Play.Rumble[1, 1]);
            rumble.Update(Play.Elapsed(100));
            rumble.Update(Play.Elapsed(100));
            Assert.Equal(0, Play.Rumble[1, 0]);
        }

        [Fact]
        public void RumbleComponentRumblesItsPadWhileTheGameRuns()
        {
            Play.Run(ComponentRumbles);
        }

        static IEnumerable<int> ComponentRumbles(Play play)
        {
            RumbleComponent rumble = new RumbleComponent(play.Game, PlayerIndex.One);
            // Once added to the game's components, the rumble is updated by the game each frame.
            // MEDIUM here is Tanx's RumbleType, not the Utility one used above.
            play.Game.Components.Add(rumble);
            rumble.AddRumble(Tanx.RumbleType.MEDIUM);
            rumble.AddRumble(0.75f, 0.25f, 0.2f);
            yield return 2;
            Assert.Equal(Motor(1), Play.Rumble[0, 0]);
            Assert.Equal(Motor(0.75f), Play.Rumble[0, 1]);
            // At 32 and 62 frames in, the first motor falls to half and then to rest.
            yield return 30;
            Assert.Equal(Motor(0.5f), Play.Rumble[0, 0]);
            yield return 30;
            Assert.Equal(0, Play.Rumble[0, 0]);
        }

        [Fact]
        public void PlayerReadsItsPadAndRumblesOnDamage()
        {
            Play.Run(PlayerInput);
        }

        static IEnumerable<int> PlayerInput(Play play)
        {
            Player player = new Player(PlayerIndex.Two);
            play.LeftStick(1, new Vector2(0.5f, 0));
            play.RightStick(1, new Vector2(0, -1));
            play.RightTrigger(1, 0.1f);
            play.Button(1, Play.A, true);
            // Five frames let the pad state catch up before the player reads it.
            yield return 5;
            GamePadState pad = VelriviaGame.GetGamePadState(PlayerIndex.Two);
            player.Update(Play.Elapsed(10));
            Assert.True(pad.ThumbSticks.Left.X > 0.2f);
            // Movement is the left stick exactly as the pad reports it. A 0.1 trigger does not
            // fire, and A counts as acknowledge.
            Assert.Equal(pad.ThumbSticks.Left, player.Movement);
            Assert.Equal(new Vector2(0, -1), player.Aim);
            Assert.False(player.Fire);
            Assert.True(player.Acknowledge);

            play.RightTrigger(1, 0.6f);
            yield return 5;
            player.Damage(DamageType.MEDIUM);
            player.Update(Play.Elapsed(10));
            // 0.6 fires, so firing needs a pull between 0.1 and 0.6. MEDIUM damage sets pad two's
            // first motor to half.
            Assert.True(player.Fire);
            Assert.Equal(Motor(0.5f), Play.Rumble[1, 0]);
        }

        [Fact]
        public void TimerIsReadyOnlyBelowZeroHeldAtMinusOneAndResets()
        {
            // Counts down in seconds. Four 125 ms steps reach exactly zero, which is not ready;
            // the fifth takes it to −0.125.
            Timer timer = new Timer(0.5f);
            for (int i = 0; i < 4; i++)
                Assert.False(timer.Update(Play.Elapsed(125)));
            Assert.True(timer.Update(Play.Elapsed(125)));
            Assert.True(timer.Ready);
            // A long step holds the value at −1 rather than letting it run further below. Reset
            // returns the starting 0.5 and counts down again.
            timer.Update(Play.Elapsed(5000));
            Assert.Equal(-1, timer.Value);
            Assert.Equal(0.5f, timer.Reset());
            Assert.False(timer.Update(Play.Elapsed(125)));
        }

        [Fact]
        public void CompactTextureKeepsScaleAndOriginInStep()
        {
            Play.Run(Compact);
        }

        static IEnumerable<int> Compact(Play play)
        {
            yield return 1;
            // The ball texture is 32 wide, so a size of 64 gives scale 64 / 32 = 2 and origin 16,
            // its centre.
            CompactTexture compact = new CompactTexture(VelriviaGame.GetTexture("ball"), 64);
            Assert.Equal(new Vector2(2), compact.Scale);
            Assert.Equal(new Vector2(16), compact.Origin);
            // Scale is Factor over texture size on each axis.
            compact.Factor = new Vector2(32, 16);
            Assert.Equal(new Vector2(1, 0.5f), compact.Scale);
            compact.Offset = new Vector2(0.25f, 0);
            // Origin fits half the texture plus Offset × Factor: 16 + 0.25 × 32 = 24.
            Assert.Equal(new Vector2(24, 16), compact.Origin);
            compact.Texture = VelriviaGame.GetTexture("dirt");
            // Swapping in the 64-square dirt texture redoes both: 32/64 and 16/64 for scale, and
            // 32 + 0.25 × 32 = 40 for origin.
            Assert.Equal(new Vector2(0.5f, 0.25f), compact.Scale);
            Assert.Equal(new Vector2(40, 32), compact.Origin);
        }
    }
}
