/*
 * Starts the game in a child process, lets it run 20 frames, and checks its textures, arena
 * bounds, five spawns, player two's tank and single pickup. It then presses Back on pad one and
 * expects the game to end.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using VELRIVIA;
using Xunit;

namespace Tanx.Tests
{
    public class StartTests
    {
        [Fact]
        public void GameStartsItsArenaAndQuitsOnPadOneBack()
        {
            Play.Run(StartAndQuit);
        }

        static IEnumerable<int> StartAndQuit(Play play)
        {
            yield return 20;
            foreach (string name in new[] { "onepixel", "ball", "awesomeParticle", "dust", "dirt" })
                Assert.NotNull(VelriviaGame.GetTexture(name));
            Assert.Equal(new Vector2(-640, -400), TanxGame.Arena.Min);
            Assert.Equal(new Vector2(1920, 1200), TanxGame.Arena.Max);
            Assert.Equal(5, TanxGame.populus.OfType<Spawn>().Count());
            Assert.NotNull(Play.TankOf(PlayerIndex.Two));
            Assert.Single(Play.Pickups);

            play.Button(0, Play.Back, true);
            yield return 100;
            // Reached only if the game still runs 100 frames after Back; Play records this
            // exception as the failure, so the child exits with 1.
            Assert.Fail("pad one's Back did not quit the game");
        }
    }
}
