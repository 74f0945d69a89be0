using System;
using System.Collections.Generic;
using VELRIVIA;

using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;


using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;

namespace Tanx
{
    /// <summary>
    /// Encapsulates the walls of an arena
    /// </summary>
    public class Arena
    {
        /// <summary>
        /// PhysicsSimulator for collision checking and physics
        /// </summary>
        private PhysicsSimulator sim;
        /// <summary>
        /// Walls to build the arena
        /// </summary>
        private List<PhysBox> walls;
        
        /// <summary>
        /// List of spawn points
        /// </summary>
        private List<Spawn> spawns;

        private List<Pickup> pickups;

        /// <summary>
        /// Center of arena
        /// </summary>
        private Vector2 center;
        /// <summary>
        /// Minimum corner of arena
        /// </summary>
        private Vector2 min;
        /// <summary>
        /// Maximum corner of arena
        /// </summary>
        private Vector2 max;
        /// <summary>
        /// Width of arena (in pixels)
        /// </summary>
        private int width;
        /// <summary>
        /// Heigh of arena (in pixels)
        /// </summary>
        private int height;

        private Rectangle source;

        protected Texture2D texture;
        protected Vector2 origin;
        protected Vector2 scale;
        protected Vector2 drawOff;

        private SpriteBatch sb;

        private int border = 500;

        /// <summary>
        /// Minimum corner of arena
        /// </summary>
        public Vector2 Min
        {
            get { return this.min; }
        }
        /// <summary>
        /// Maximum corner of arena
        /// </summary>
        public Vector2 Max
        {
            get { return this.max; }
        }
        /// <summary>
        /// Center of arena
        /// </summary>
        public Vector2 Center
        {
            get { return this.center; }
        }

        /// <summary>
        /// Gives a spawn point for actors
        /// </summary>
        public Vector2? Spawn
        {
            get
            {
                // Starts at a random index and wraps, so each spawn is tried once. With 5 spawns
                // and x = 3 the order is 3, 4, 0, 1, 2. Returns null when none is clear or the
                // list is empty.
                int x = (int)VelriviaGame.Random(spawns.Count);
                for (int i = 0; i < spawns.Count; i++)
                {
                    int j = (x + i) % spawns.Count;
                    Spawn s = spawns[j];
                    if (s.Clear)
                        return s.Position;
                }
                return null;
            }
        }

        /// <summary>
        /// Generate an arena in a game at a location with dimensions
        /// </summary>
        /// <param name="simulator">The game's physics simulator</param>
        /// <param name="center">the center of the arena</param>
        /// <param name="width">the width (in pixels) of the arena</param>
        /// <param name="height">the height (in pixels) of the arena</param>
        public Arena(PhysicsSimulator simulator, Vector2 center, int width, int height, SpriteBatch sb)
        {
            this.sim = simulator;
            this.center = center;
            this.width = width;
            this.height = height;

            this.sb = sb;

            // E.g. center (640, 400), width 1280 and height 800 give min (0, 0) and max (1280,
            // 800).
            min = new Vector2(center.X - width / 2f, center.Y - height / 2f);
            max = new Vector2(center.X + width / 2f, center.Y + height / 2f);

            texture = VelriviaGame.GetTexture("dirt");
            origin = new Vector2(texture.Width * 0.5f, texture.Height * 0.5f);
            // The source covers 16 by 12 texture tiles, and scale shrinks or stretches that to the
            // arena size. E.g. a 64-pixel tile and width 1280 give scale.X = 1280 / 1024 = 1.25.
            source = new Rectangle(0, 0, texture.Width * 16, texture.Height * 12);
            scale = new Vector2(width / (texture.Width * 16f) , height / (texture.Height * 12f));
            // The origin is the texture's center, which after scaling lies half of width / 16 in
            // from the corner. Adding that offset puts the drawn top-left on min.
            drawOff = min + new Vector2(0.5f * width / 16, 0.5f * height / 12);

            pickups = new List<Pickup>();

            MakeWalls();
            MakeSpawns();
        }

        /// <summary>
        /// Five spawns of radius 35, each also added to TanxGame.populus. The first uses the arena
        /// center. The other four are placed from the viewport size, not from the arena's own
        /// center and size.
        /// </summary>
        private void MakeSpawns()
        {
            spawns = new List<Spawn>();
            Vector2 spawnPos = center;
            Spawn spawn = new Spawn(sim, spawnPos, 35);
            spawns.Add(spawn);
            TanxGame.populus.Add(spawn);

            spawnPos = new Vector2(VelriviaGame.Width * .25f, VelriviaGame.Height * .25f);
            spawn = new Spawn(sim, spawnPos, 35);
            spawns.Add(spawn);
            TanxGame.populus.Add(spawn);

            spawnPos = new Vector2(VelriviaGame.Width * .75f, VelriviaGame.Height * .25f);
            spawn = new Spawn(sim, spawnPos, 35);
            spawns.Add(spawn);
            TanxGame.populus.Add(spawn);

            spawnPos = new Vector2(VelriviaGame.Width * .25f, VelriviaGame.Height * .75f);
            spawn = new Spawn(sim, spawnPos, 35);
            spawns.Add(spawn);
            TanxGame.populus.Add(spawn);

            spawnPos = new Vector2(VelriviaGame.Width * .75f, VelriviaGame.Height * .75f);
            spawn = new Spawn(sim, spawnPos, 35);
            spawns.Add(spawn);
            TanxGame.populus.Add(spawn);
        }

        private void MakeWalls()
        {
            walls = new List<PhysBox>();

            // Each wall is 2 * border thick and centered border beyond the edge, so its inner face
            // sits on the arena edge. The extra 2 * border in length closes the corners. E.g.
            // center.Y 400, height 800 and border 500 put the center at 1300, spanning 800 to
            // 1800.
            Vector2 pos = new Vector2(center.X, center.Y + height * .5f + border);
            PhysBox top = new PhysBox(sim, pos, width + 2 * border, border * 2, 1, "void");
            top.Body.IsStatic = true;
            walls.Add(top);

            pos = new Vector2(center.X, center.Y - height * .5f - border);
            PhysBox bot = new PhysBox(sim, pos, width + 2 * border, border * 2, 1, "void");
            bot.Body.IsStatic = true;
            walls.Add(bot);

            pos = new Vector2(center.X - width * .5f - border, center.Y);
            PhysBox lef = new PhysBox(sim, pos, border * 2, height + 2 * border, 1, "void");
            lef.Body.IsStatic = true;
            walls.Add(lef);

            pos = new Vector2(center.X + width * .5f + border, center.Y);
            PhysBox rit = new PhysBox(sim, pos, border * 2, height + 2 * border, 1, "void");
            rit.Body.IsStatic = true;
            walls.Add(rit);
        }

        public void Update(GameTime gameTime)
        {
            // Keeps one pickup in play, and a new one appears on the update after the last is
            // removed. Its position is drawn inside the arena, from min across width by height.
            if (pickups.Count < 1)
            {
                pickups.Add(new Pickup(sim, min + new Vector2(VelriviaGame.Random(width), VelriviaGame.Random(height)), "pickmachinegun"));
            }

            for (int i = 0; i < pickups.Count; i++)
            {
                Pickup A = pickups[i];
                A.Update(gameTime);
                if (A.Dead)
                {
                    // The pickup is removed from the simulator before the list, and i-- keeps the
                    // next pickup from being skipped.
                    A.Remove();
                    pickups.Remove(A);
                    i--;
                }
            }
        }

        public void DrawInBatch(GameTime gameTime)
        {
            // The floor is drawn first so pickups drawn after it land on top.
            sb.Draw(texture, drawOff, source, Color.White, 0, origin, scale, SpriteEffects.None, 0.0f);
            foreach (Pickup A in pickups)
                A.DrawInBatch(gameTime);
        }
    }
}
