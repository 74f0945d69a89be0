/*
 * Runs a tank game on a Farseer physics simulator and draws it through a camera transform, with a
 * few helper classes for countdowns and direction smoothing. Initialize sets the frame rate and
 * simulator, then Start builds the arena, camera, particle groups and player tanks. Each Update
 * steps physics first, then the arena, every actor, the camera and the particles, and drops actors
 * flagged dead. Draw renders the arena and actors in one camera-transformed sprite batch and the
 * particles in a separate pass on top. The actor list, particle manager and arena are static, so
 * they are shared rather than held per game instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Storage;

using VELRIVIA;
using FarseerGames.FarseerPhysics;
using FarseerGames.FarseerPhysics.Factories;
using FarseerGames.FarseerPhysics.Mathematics;

using SlickParticles;

namespace Tanx {
    public class TanxGame : VelriviaGame {
        PhysicsSimulator simulator;
        /// <summary>
        /// Every live actor, tanks included; Update removes an actor from it as soon as the actor
        /// reports Dead.
        /// </summary>
        public static List<Actor> populus;
        public Camera eye;

        public static ParticleManager particles;

        static Arena arena;
        public static Arena Arena {
            get {
                return arena;
            }
        }
        
        public TanxGame() {        
        }
        
        protected override void Initialize() { 
            texturesToLoad = new string[5] {"onepixel", "ball", "awesomeParticle", "dust", "dirt"};
            base.Initialize();
            // A 10 ms target step asks for 100 updates per second.
            TargetElapsedTime = new TimeSpan(0, 0, 0, 0, 10);
            simulator = new PhysicsSimulator();
            simulator.Iterations = 10;

            Start();
        }

        protected void Start() {

            populus = new List<Actor>();
            
            // create the arena
            arena = new Arena (simulator, new Vector2(Width*0.5f,Height*0.5f), Width*2, Height*2, spriteBatch);

            eye = new Camera (0.05f, 50);

            // Both groups are created against the same sprite batch, but drawn in their own pass
            // after the main batch ends.
            particles = new ParticleManager(spriteBatch);
            particles.CreateParticleGroup("flare",GetTexture("awesomeParticle"), SpriteBlendMode.Additive);
            particles.CreateParticleGroup("dust",GetTexture("dust"), SpriteBlendMode.AlphaBlend);
            
            PlayerInit();
        }

        /// <summary>
        /// Players One, Three and Four get a tank only when their gamepad reports connected; the
        /// Player Two block runs regardless, since haz is set to false just before its check. Each
        /// tank is also registered with the camera, so the view tracks it.
        /// </summary>
        protected void PlayerInit() {
            
            GamePadCapabilities caps;
            bool haz;
            Tank tank;
            
           
            caps = GamePad.GetCapabilities(PlayerIndex.One);
            haz = caps.IsConnected;
            
            if (haz) {
                tank = new Tank(simulator, new Vector2 (Width*0.25f, Height*0.25f), 30, 1, PlayerIndex.One, Color.OrangeRed);
                populus.Add(tank);
                eye.AddInterest(tank);
            }

            haz = false;
            if (!haz) {
                tank = new Tank(simulator, new Vector2 (Width*0.75f, Height*0.25f), 30, 1, PlayerIndex.Two, Color.Blue);
                populus.Add(tank);
                eye.AddInterest(tank);
            }

            caps = GamePad.GetCapabilities(PlayerIndex.Three);
            haz = caps.IsConnected;
            
            if (haz) {
                tank = new Tank(simulator, new Vector2 (Width*0.25f, Height*0.75f), 30, 1, PlayerIndex.Three, Color.Green);
                populus.Add(tank);
                eye.AddInterest(tank);
            }
            
            caps = GamePad.GetCapabilities(PlayerIndex.Four);
            haz = caps.IsConnected;

            if (haz) {
                tank = new Tank(simulator, new Vector2 (Width*0.75f, Height*0.75f), 30, 1, PlayerIndex.Four, new Color(255, 240, 0));
                populus.Add(tank);
                eye.AddInterest(tank);
            }
        }

        /// <summary>
        /// Places a box at a random point inside one screen area with a random width between 50 and
        /// 100; the body is built with radius width / 2, so height does not reach the body.
        /// </summary>
        private Actor MakeNewBox() {
            Vector2 loc = new Vector2 (Random(Width), Random(Height));
            float width = Random(50f,100f);
            float height = Random(50f,100f);
            float mass = 0.5f;
            Actor box = new Actor(simulator, loc, width /2, mass);
            populus.Add(box);
            box.Body.Rotation = Random(MathHelper.TwoPi);
            return box;
        }

        protected override void Update(GameTime gameTime) {
            if (GetGamePadState(PlayerIndex.One).Buttons.Back == ButtonState.Pressed || KeyPressed(Keys.Escape))
                this.Exit();

            // Physics is stepped before the actors update, so each actor reads positions from this
            // frame's simulation.
            simulator.Update((float)gameTime.ElapsedGameTime.TotalSeconds);
    
            arena.Update(gameTime);
            for (int i=0; i<populus.Count; i++){
                Actor act = populus[i];
                act.Update(gameTime);
                // A dead actor is taken out of the simulation and the list, and i is stepped back
                // so the element that slides into slot i is not skipped.
                if (act.Dead) {
                    act.Remove();
                    populus.Remove(act);
                    i--;
                }
            }
                       
            eye.Update(gameTime);
            particles.Update(gameTime);
            
            base.Update(gameTime);
        }
        
        
        /// <summary>
        /// The arena is drawn before the actors in a deferred batch, so actors appear over the
        /// floor.
        /// </summary>
        protected override void Draw(GameTime gameTime) {
     
            graphics.GraphicsDevice.Clear(Color.Black);

            // Wrap addressing, given to Begin, tiles the floor's source rectangle; it holds for this
            // batch only, so it does not carry over into the particle pass.
            spriteBatch.Begin(SpriteSortMode.Deferred, BlendState.NonPremultiplied, SamplerState.LinearWrap, null, null, null, eye.Mat);
            arena.DrawInBatch(gameTime);
            foreach (Actor a in populus) {
                a.DrawInBatch(gameTime);
            }
        
            spriteBatch.End();
            // Particles are drawn after spriteBatch.End with the same camera matrix, so they line
            // up with the world and sit on top of it.
            particles.Draw (gameTime, eye.Mat);
            base.Draw(gameTime);
        }
    }

    /// <summary>
    /// A countdown in seconds: Value starts at Seed, falls by elapsed time on each Update, and is
    /// Ready once it drops below zero.
    /// </summary>
    class Timer {
        private float seed;
        public float Seed {
            set {
                seed = value;
            }
            get {
                return seed;
            }
        }
        private float val;
        public float Value {
            set {
                val = value;
            }
            get {
                return val;
            }
        }
        private bool ready;
        public bool Ready {
            get {
                return ready;
            }
        }
        
        
        public Timer (float seed) {
            this.seed = seed;
            val = seed;
        }
        public bool Update (GameTime gameTime) {
            // The clamp at -1 stops the value running away while nobody resets it. With seed 0.5,
            // after updates totalling 0.6 s the value is -0.1 and Ready is true.
            val = Math.Max(-1, val - (float)gameTime.ElapsedGameTime.TotalSeconds);
            ready = val < 0;
            return ready;
        }
        /// <summary>
        /// Restarts the countdown from the seed and returns the new value, which is the seed.
        /// </summary>
        public float Reset() {
            val = seed;
            return val;
        }

    }

    class LinearSmoother {

        private Vector2 actual, target, tester;
        public Vector2 Vector {
            get  {
                return actual;
            }
        }
        /// <summary>
        /// Setting Target only stores a candidate; the smoother decides later whether to adopt it.
        /// </summary>
        public Vector2 Target {
            set {
                tester = value;
            }
        }

        private float spring, thresh;

        
        public LinearSmoother (Vector2 vec, float spring, float thresh) {

            actual = vec;
            target = vec;
            tester = vec;
            this.spring = spring;
            this.thresh = thresh;
            
        }

        private void Update (GameTime gameTime) {
            
        }
        
    }

    /// <summary>
    /// Turns a unit direction toward a target by spherical interpolation of rotations about the Z
    /// axis, exposing the result as Vector, Angle and Length.
    /// </summary>
    class QuaternalSmoother {
        
        private Quaternion quat;

        private Vector2 actual, target, tester;
        public Vector2 Vector {
            get  {
                return actual;
            }
        }
        public Vector2 Target {
            set {
                tester = value;
            }
        }

        private float length, angle, thresh, spring;
        public float Angle {
            get {
                return angle;
            }
        }
        public float Length {
            get {
                return length;
            }
        }
        public QuaternalSmoother(Vector2 vec, float spring, float threshold) {

           
            actual = vec;
            target = vec;
            tester = vec;
            this.spring = spring;
            thresh = threshold;
            length = vec.Length();
           
          
                actual.Normalize();
                // Acos of the dot with the X axis gives the unsigned angle in 0..π; the sign is
                // then taken from the Y component.
                angle =  (float)Math.Acos(Vector2.Dot(Vector2.UnitX,actual));
                if(target.Y > 0)
                    angle = -angle;
                Vector3 axis = Vector3.UnitZ;

            Quaternion.CreateFromAxisAngle(ref axis, angle, out quat);
           
            
        }
        
        
        public void Update(GameTime gameTime) {
            
            length = tester.Length();
            // Inputs no longer than thresh keep the previous target, so a small input does not
            // reset the direction.
            if (length > thresh) {
                target = tester;
            }
           
                target.Normalize();
                
                float ang =  (float)Math.Acos(Vector2.Dot(Vector2.UnitX,target));
                
                if(target.Y > 0)                  
                    ang = -ang;

                Vector3 axis = Vector3.UnitZ;

                Quaternion rot;
                Quaternion.CreateFromAxisAngle(ref axis, ang, out rot);
                // Each update moves the current rotation a fraction spring of the way to the
                // target rotation; with spring 1 it snaps at once.
                quat = Quaternion.Slerp(quat, rot, spring);
               
                Vector3 euler = QuaternionToEuler(quat);
                angle = euler.Z;
             // Vector is rebuilt as a unit vector from the Z angle, so its length is always 1,
             // while Length reports the raw input length.
             actual.X = (float)Math.Cos(angle);
             actual.Y = (float)Math.Sin(angle);
        
            
            
            
        }
        /// <summary>
        /// For a pure Z rotation, x and y are zero, so Z reduces to atan2(2wz, 1 - 2z²); with w =
        /// cos(θ/2) and z = sin(θ/2) that is atan2(sin θ, cos θ), which returns θ.
        /// </summary>
        private Vector3 QuaternionToEuler(Quaternion rotation) {
            
            float w = rotation.W;
            float y = rotation.Y;
            float x = rotation.X;
            float z = rotation.Z;
            
            return new Vector3 { X = (float)(Math.Atan2(2 * (w * y + x * z), 1 - 2 * (Math.Pow(y, 2) + Math.Pow(x, 2)))), Y = (float)(Math.Asin(2 * (w * x - z * y))), Z = (float)(Math.Atan2(2 * (w * z + y * x), 1 - 2 * (Math.Pow(x, 2) + Math.Pow(z, 2)))) };
        }
    }

    /// <summary>
    /// Smooths a direction by linear interpolation followed by normalising, instead of
    /// interpolating an angle.
    /// </summary>
    class RotationalSmoother {
        
        private Vector2 actual, target, tester;
        public Vector2 Vector {
            get  {
                return actual;
            }
        }
        public Vector2 Target {
            set {
                tester = value;
            }
        }

        private float length, angle, spring, thresh;
        public float Angle {
            get {
                return angle;
            }
        }
        public float Length {
            get {
                return length;
            }
        }
        public RotationalSmoother(Vector2 vec, float spring, float threshold) {
            
            actual = vec;
            target = vec;
            tester = vec;
            this.spring = spring;
            thresh = threshold;
            length = vec.Length();
        }
        public void Update(GameTime gameTime) {
            length = tester.Length();
            // The same threshold rule as the quaternion smoother: short inputs leave the last
            // target in place.
            if (length > thresh) {
                target = tester;
            }
            // With spring 0.5, actual (1,0) and target (0,1), this gives (0.5,0.5), normalised to
            // about (0.707,0.707).
            actual = actual + spring * (target - actual);
            actual.Normalize();
            // Angle is measured from the downward direction (0,-1) and is negative when X is
            // negative; for (0.707,0.707) it is acos(-0.707), about 2.356.
            angle = (float)Math.Acos(-actual.Y);
            if (actual.X < 0)
                angle = -angle;
        }

    }

    /// <summary>
    /// Four states in declaration order; ALIVE is value zero and is therefore the default for an
    /// uninitialised field of this type.
    /// </summary>
    enum TankState {
       ALIVE, DYING, DEAD, DEFEATED
    }
}
