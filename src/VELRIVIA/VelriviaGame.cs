/*---------------BEGIN-VELRIVIA_BASE.CS---------------*/
using System;		// must use .NET CLR core
using System.Collections.Generic;	// dictionaries
using Microsoft.Xna.Framework;		// main game folder
using Microsoft.Xna.Framework.Audio;	// for sound effects in game
using Microsoft.Xna.Framework.Content;	// for auto assets management 
using Microsoft.Xna.Framework.GamerServices;	// optional on XNA for online service
using Microsoft.Xna.Framework.Graphics;	// basic graphics stuff
using Microsoft.Xna.Framework.Input;	// for Mouse / Keyboard / GamePad data
using Microsoft.Xna.Framework.Media;	// for background music

namespace VELRIVIA
{
    /// <summary>
    /// Base game class. Every static member reads from the one instance stored by the constructor,
    /// so a second VelriviaGame would replace the first for all static callers.
    /// </summary>
    public class VelriviaGame : Game
    {
        protected Random random = new Random();

        /// <summary>
        /// Null until a VelriviaGame is constructed, so the static helpers below throw
        /// NullReferenceException if they are called earlier.
        /// </summary>
        static VelriviaGame instance;
        public static int someInt;	// provide direct access from anywhere

        public static SoundBank SoundBank
        { get { return instance.soundBank; } }

        public static int Width
        { get { return instance.width; } }

        public static int Height
        { get { return instance.height; } }

        public static SpriteBatch SpriteBatch
        { get { return instance.spriteBatch; } }

        public static VelriviaGame Instance
        { get { return instance; } }

        protected int width;		// width in pixels of graphics device's viewport
        protected int height;		// height in pixels of graphics device's viewport
        protected GraphicsDevice device;	// gets the graphics device from the GraphicsDeviceManager
        protected SpriteBatch spriteBatch;	// for the auto creation of the SpriteBatch draw operations in Draw()

        protected String texturePath = "Content/Textures/";	// set texture folder path here 
        protected Dictionary<String, Texture2D> textureDictionary;	// dictionary data structure of textures
        // names of textures to be loaded from files
        protected String[] texturesToLoad;

        protected String effectPath = "Content/Effects/";	// folder path for effects folder 
        protected Dictionary<String, Effect> effectDictionary;	// dictionary of effects
        // names of effect to be loaded from files
        protected String[] effectsToLoad;

        protected AudioEngine audioEngine;	// for handling sound effects, music etc.
        protected SoundBank soundBank;	// sound bank of cues
        protected WaveBank waveBank;

        // states for keyboard, mouse, and controller 
        MouseState prevMouseState;	// state of mouse in previous frame
        MouseState mouseState;	// state of mouse in this frame

        KeyboardState prevKeyboardState;	// state of keyboard in previous frame
        KeyboardState keyboardState;	// state of keyboard in this frame

        GamePadState prevGamePadState1;	// state of game pad index 1 in previous frame,
        GamePadState gamePadState1;		// state of game pad index 1 in this frame

        GamePadState prevGamePadState2;	// state of game pad index 2 in previous frame,
        GamePadState gamePadState2;		// state of game pad index 2 in this frame

        GamePadState prevGamePadState3;	// state of game pad index 3 in previous frame,
        GamePadState gamePadState3;		// state of game pad index 3 in this frame

        GamePadState prevGamePadState4;	// state of game pad index 4 in previous frame,
        GamePadState gamePadState4;		// state of game pad index 4 in this frame

        protected GraphicsDeviceManager graphics;

        public VelriviaGame()
        {
            graphics = new GraphicsDeviceManager(this);	// required for new VelriviaGame to derive from Game
            instance = this;

            // These are only requested sizes. Width and Height are read from the viewport in
            // Initialize, so code should use those rather than these numbers.
            graphics.PreferredBackBufferWidth = 1280;
            graphics.PreferredBackBufferHeight = 800;
        }

        protected override void Initialize()
        {
            // The device must be captured before base.Initialize, because base.Initialize calls
            // LoadContent, which builds the SpriteBatch from it.
            device = graphics.GraphicsDevice;

            // figure out viewport dimensions

            width = device.Viewport.Width;
            height = device.Viewport.Height;

            // base is base class Game
            base.Initialize();
        }

        protected override void LoadContent()
        {
            spriteBatch = new SpriteBatch(device);	// to use the auto created SpriteBatch instance

            // textureDictionary works as similar as a hash table storing contents by <Key, Value> pairs

            // texturesToLoad is a string array 
            if (texturesToLoad != null)
            {
                // A descendant must fill texturesToLoad before LoadContent runs. If it stays null
                // the dictionary is never created and GetTexture returns null for every name. A
                // repeated name makes Add throw.
                textureDictionary = new Dictionary<string, Texture2D>();
                for (int i = 0; i < texturesToLoad.Length; i++)
                {
                    String name = texturesToLoad[i];
                    // The dictionary is keyed by the bare name, and the file is loaded from
                    // texturePath plus that name, e.g. "dirt" loads "Content/Textures/dirt".
                    Texture2D asset = Content.Load<Texture2D>(texturePath + name);
                    textureDictionary.Add(name, asset);
                }
            }

            if (effectsToLoad != null)
            {
                // The same rules apply as for textures: a null effectsToLoad leaves GetEffect
                // returning null, and duplicate names throw.
                effectDictionary = new Dictionary<string, Effect>();
                for (int i = 0; i < effectsToLoad.Length; i++)
                {
                    String name = effectsToLoad[i];
                    Effect asset = Content.Load<Effect>(effectPath + name);
                    effectDictionary.Add(name, asset);
                }
            }
        }

        protected override void UnloadContent()
        {
        }

        protected override void Update(GameTime gameTime)
        {
            // Input is polled after base.Update, so components updated inside base.Update still
            // see the previous frame's states.
            base.Update(gameTime);

            // update mouse, keyboard and controller states
            prevMouseState = mouseState;
            // Each previous state must be copied before the current one is overwritten. Reversing
            // the pair makes both states equal, and the just-pressed and just-released checks
            // would never fire.
            mouseState = Mouse.GetState();

            prevKeyboardState = keyboardState;
            keyboardState = Keyboard.GetState();

            prevGamePadState1 = gamePadState1;	// prev is 1st
            gamePadState1 = GamePad.GetState(PlayerIndex.One);				// state is 2nd

            prevGamePadState2 = gamePadState2;
            gamePadState2 = GamePad.GetState(PlayerIndex.Two);

            prevGamePadState3 = gamePadState3;
            gamePadState3 = GamePad.GetState(PlayerIndex.Three);

            prevGamePadState4 = gamePadState4;
            gamePadState4 = GamePad.GetState(PlayerIndex.Four);
        }

        // returns a random Float value between 0.0 and high
        public static float Random(float high)
        {
            // NextDouble is in [0, 1), so the result is in [0, high). Casting it to int gives 0 to
            // high - 1 for a whole-number high.
            return (float)instance.random.NextDouble() * high;
        }

        public static float Random(float low, float high)
        {
            // The result is uniform in [low, high), e.g. Random(-0.05f, 0.05f) jitters
            // symmetrically about zero.
            return (float)instance.random.NextDouble() * (high - low) + low;
        }

        // used with a PlayCue event to set a sound effect's stereo panning and volume attenutation
        // based on a 2D screen location 
        public static void SetStereoPan(Microsoft.Xna.Framework.Audio.Cue cue, float screenX, float depthZ)
        {
            // The listener stays at the origin, so only the emitter's position decides pan and
            // attenuation.
            AudioListener listener = new AudioListener();
            AudioEmitter emitter = new AudioEmitter();

            // convert x from screen coordinates (0, screen-width) to the 
            // audio engine coordinates (-1, 1)
            float audioX = (screenX - Width / 2) / (Width / 2);

            // Width / 2 is integer division. With Width 1280, screenX 960 gives (960 - 640) / 640
            // = 0.5. Points off screen give values beyond -1..1.
            emitter.Position =
                new Vector3(audioX, 0.0f, depthZ);

            cue.Apply3D(listener, emitter);
        }

        // set the sound effects' depth volume and z location as a default -1 
        public static void SetStereoPan(Microsoft.Xna.Framework.Audio.Cue cue, float screenX)
        {
            SetStereoPan(cue, screenX, -1f);
        }

        public static GamePadState GetPreviousGamePadState(PlayerIndex index)
        {
            // Any index outside One to Four falls back to pad one.
            switch (index)
            {
                case PlayerIndex.One: return instance.prevGamePadState1;
                case PlayerIndex.Two: return instance.prevGamePadState2;
                case PlayerIndex.Three: return instance.prevGamePadState3;
                case PlayerIndex.Four: return instance.prevGamePadState4;
                default: return instance.prevGamePadState1;
            }
        }

        public static GamePadState GetGamePadState(PlayerIndex index)
        {
            switch (index)
            {
                case PlayerIndex.One: return instance.gamePadState1;
                case PlayerIndex.Two: return instance.gamePadState2;
                case PlayerIndex.Three: return instance.gamePadState3;
                case PlayerIndex.Four: return instance.gamePadState4;
                default: return instance.gamePadState1;
            }
        }

        // used with the texturesToLoad array and textureDictionary
        // defined in LoadContent();  in a descendant of this VelriviaGame class
        public static Texture2D GetTexture(String textureName)
        {
            // Returns null for unlisted names. Callers that use the result directly, such as Arena
            // and Weapon, need the name listed in texturesToLoad.
            if (instance.textureDictionary != null &&
                instance.textureDictionary.ContainsKey(textureName))
                return instance.textureDictionary[textureName];
            else
                return null;
        }

        public static Effect GetEffect(String effectName)
        {
            if (instance.effectDictionary != null &&
                instance.effectDictionary.ContainsKey(effectName))
                return instance.effectDictionary[effectName];
            else
                return null;
        }

        /// <summary>
        /// True on every frame the key is held, unlike KeyJustPressed.
        /// </summary>
        public static bool KeyPressed(Keys key)
        {
            // check if current state shows key as down
            return instance.keyboardState.IsKeyDown(key);
        }

        // return true if the key has just been pressed
        public static bool KeyJustPressed(Keys key)
        {
            // True only on the single frame the key goes down, which depends on Update running
            // once per frame.
            return
                 instance.prevKeyboardState.IsKeyUp(key) &&
                 instance.keyboardState.IsKeyDown(key);
        }

        // return true if the key has just been released 
        public static bool KeyJustReleased(Keys key)
        {
            return
                 instance.prevKeyboardState.IsKeyDown(key) &&
                 instance.keyboardState.IsKeyUp(key);
        }
    }
}
/*---------------END-VELRIVIA_BASE.CS---------------*/
