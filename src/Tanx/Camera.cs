/*
 * Follows a set of actors: each Update averages the positions of live interests, eases the view
 * position and zoom toward that target by the fraction spring, and rebuilds Mat. With no interests
 * the view drifts to the arena center and the zoom snaps to 1.
 */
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
    public class Camera
    {
        private Vector2 pos;
        private Vector2 tar;
        private float scale;
        private float scaTar;

        private List<Actor> interests;

        private Matrix mat;
        public Matrix Mat
        {
            get { return mat; }
        }

        private float spring;
        private float buffer;

        public Camera(float spring, float buffer)
        {
            this.interests = new List<Actor>();
            this.spring = spring;
            this.buffer = buffer;

            pos = Vector2.Zero;
        }

        public void Update(GameTime gameTime)
        {
            // Dead interests are dropped while summing, and i steps back after RemoveAt so the
            // next entry is not skipped.
            tar = Vector2.Zero;
            for (int i = 0; i < interests.Count; i++)
            {
                Actor a = interests[i];
                if (!a.Dead)
                    tar += a.Position;
                else
                {
                    interests.RemoveAt(i);
                    i--;
                }
            }

            if (interests.Count != 0)
                tar /= interests.Count;
            else
                tar = TanxGame.Arena.Center;

            // Moves a fixed fraction of the gap each update; with spring 0.1, pos 0 and target
            // 100, pos becomes 10, then 19.
            pos += spring * (tar - pos);

            if (interests.Count != 0)
            {
                // scale hueristic
                Vector2 far = Vector2.Zero;
                float maxDistance = 0.0f;
                foreach (Actor a in interests)
                {
                    float dist = Vector2.DistanceSquared(a.Position, pos);
                    if (dist >= maxDistance)
                    {
                        maxDistance = dist;
                        far = a.Position;
                    }
                }
                float farDist = Vector2.Distance(far, pos);
                // Zooms so the farthest interest plus buffer fits in half the screen height; with
                // height 800, farDist 150 and buffer 50 the target is 2, which is also the cap.
                scaTar = VelriviaGame.Height / ((farDist + buffer) * 2f);
                scale += spring * (scaTar - scale);
                scale = Math.Min(scale, 2f);
            }
            else
                scale = 1.0f;

            // Order matters: shift the view position to the origin, zoom about it, then move it to
            // the screen center.
            mat = Matrix.CreateTranslation(-pos.X, -pos.Y, 0);
            mat *= Matrix.CreateScale(scale, scale, 1.0f);
            mat *= Matrix.CreateTranslation(VelriviaGame.Width / 2, VelriviaGame.Height / 2 , 0f);
        }

        public void AddInterest(Actor A)
        {
            interests.Add(A);
        }
    }
}
