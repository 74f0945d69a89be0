using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using SlickParticles;
using Xunit;

// One MonoGame game per process: each game test runs in a child process of its own.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tanx.Tests
{
    /// <summary>
    /// A scenario steps through the game: each yield return n resumes it n frames later.
    /// </summary>
    delegate IEnumerable<int> Scenario(Play play);

    /// <summary>
    /// Runs a scenario in a child process that starts the game as Program does, with two of SDL's
    /// virtual gamepads (PlayerIndex.One and Two) attached, and steps it as a component of the game.
    /// SDL's events and pads are pumped once a Tick, and a Tick that falls behind runs several Updates
    /// before its one Draw: after an input is set, the scenario is held until the next Draw.
    /// </summary>
    class Play : DrawableGameComponent
    {
        public static void Run(Scenario scenario)
        {
            ProcessStartInfo start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            start.ArgumentList.Add(typeof(Play).Assembly.Location);
            start.ArgumentList.Add(scenario.Method.DeclaringType.FullName);
            start.ArgumentList.Add(scenario.Method.Name);
            using (Process child = Process.Start(start))
            {
                Task<string> output = child.StandardOutput.ReadToEndAsync();
                Task<string> errors = child.StandardError.ReadToEndAsync();
                bool exited = child.WaitForExit(120000);
                if (!exited)
                    child.Kill(true);
                child.WaitForExit();
                Assert.True(exited && child.ExitCode == 0, "game test failed: " + errors.Result + output.Result);
            }
        }

        public static int Main(string[] args)
        {
            MethodInfo method = Type.GetType(args[0]).GetMethod(args[1], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            using (TanxGame game = new TanxGame())
            {
                Play play = new Play(game);
                play.steps = ((IEnumerable<int>)method.Invoke(null, new object[] { play })).GetEnumerator();
                game.Components.Add(play);
                game.Run();
                if (play.failure != null)
                    Console.Error.WriteLine(play.failure);
                return play.failure == null ? 0 : 1;
            }
        }

        public const int Back = 4;
        public const int A = 0;

        static RumbleCallback rumbleCallback = OnRumble;
        /// <summary>
        /// The last low and high frequency rumble that each pad received.
        /// </summary>
        public static ushort[,] Rumble = new ushort[2, 2];

        IntPtr[] pads = new IntPtr[2];
        bool wholeAxisTrigger, started, held;
        IEnumerator<int> steps;
        int frame, wait;
        string failure;

        Play(Game game) : base(game)
        {
            for (int i = 0; i < pads.Length; i++)
            {
                VirtualJoystickDesc desc = new VirtualJoystickDesc
                {
                    version = 1, type = 1, naxes = 6, nbuttons = 15,
                    userdata = (IntPtr)i, rumble = Marshal.GetFunctionPointerForDelegate(rumbleCallback)
                };
                pads[i] = SDL_JoystickOpen(SDL_JoystickAttachVirtualEx(ref desc));
                // Half way up the trigger's axis, to tell how SDL maps it (see Update).
                SDL_JoystickSetVirtualAxis(pads[i], 5, 16384);
            }
        }

        public override void Update(GameTime gameTime)
        {
            // By its version, SDL maps a virtual trigger from the whole axis or from its upper half:
            // the value set at attach reads 0.75 or 0.5 once it shows. The lowest is released in both.
            if (!started)
            {
                float trigger = GamePad.GetState(PlayerIndex.One).Triggers.Right;
                if (trigger == 0 && ++frame < 50)
                    return;
                wholeAxisTrigger = trigger > 0.625f;
                foreach (IntPtr pad in pads)
                    SDL_JoystickSetVirtualAxis(pad, 5, short.MinValue);
                started = held = true;
            }
            if (held)
                return;
            if (wait > 0)
            {
                wait--;
                return;
            }
            try
            {
                if (steps.MoveNext())
                    wait = steps.Current - 1;
                else
                    Game.Exit();
            }
            catch (Exception e)
            {
                failure = e.ToString();
                Game.Exit();
            }
        }

        public override void Draw(GameTime gameTime)
        {
            held = false;
        }

        /// <summary>
        /// Sets a stick in the game's terms: +Y is up.
        /// </summary>
        public void LeftStick(int pad, Vector2 value)
        {
            SDL_JoystickSetVirtualAxis(pads[pad], 0, (short)(value.X * 32767));
            SDL_JoystickSetVirtualAxis(pads[pad], 1, (short)(-value.Y * 32767));
            held = true;
        }

        public void RightStick(int pad, Vector2 value)
        {
            SDL_JoystickSetVirtualAxis(pads[pad], 2, (short)(value.X * 32767));
            SDL_JoystickSetVirtualAxis(pads[pad], 3, (short)(-value.Y * 32767));
            held = true;
        }

        public void RightTrigger(int pad, float value)
        {
            SDL_JoystickSetVirtualAxis(pads[pad], 5, (short)(wholeAxisTrigger ? value * 65535 - 32768 : value * 32767));
            held = true;
        }

        public void Button(int pad, int button, bool down)
        {
            SDL_JoystickSetVirtualButton(pads[pad], button, (byte)(down ? 1 : 0));
            held = true;
        }

        /// <summary>
        /// Queues an SDL key event for the game's window, as a keyboard would.
        /// </summary>
        public void Key(int scancode, int keycode, bool down)
        {
            byte[] ev = new byte[56];
            BitConverter.GetBytes(down ? 0x300 : 0x301).CopyTo(ev, 0);
            ev[12] = (byte)(down ? 1 : 0);
            BitConverter.GetBytes(scancode).CopyTo(ev, 16);
            BitConverter.GetBytes(keycode).CopyTo(ev, 20);
            SDL_PushEvent(ev);
            held = true;
        }

        public static GameTime Elapsed(double milliseconds)
        {
            return new GameTime(TimeSpan.Zero, TimeSpan.FromMilliseconds(milliseconds));
        }

        public static Tank TankOf(PlayerIndex player)
        {
            return TanxGame.populus.OfType<Tank>().FirstOrDefault(t => Field<PlayerIndex>(t, "player") == player);
        }

        public static List<Pickup> Pickups
        {
            get { return Field<List<Pickup>>(TanxGame.Arena, "pickups"); }
        }

        public static LinkedList<Particle> Particles(ParticleManager manager, string group)
        {
            return Field<LinkedList<Particle>>(Field<Dictionary<string, ParticleGroup>>(manager, "groups")[group], "particles");
        }

        /// <summary>
        /// Reads a field the game keeps to itself.
        /// </summary>
        public static T Field<T>(object target, string name)
        {
            return (T)FieldOf(target, name).GetValue(target);
        }

        public static void SetField(object target, string name, object value)
        {
            FieldOf(target, name).SetValue(target, value);
        }

        static FieldInfo FieldOf(object target, string name)
        {
            for (Type type = target.GetType(); ; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field != null)
                    return field;
            }
        }

        static int OnRumble(IntPtr userdata, ushort low, ushort high)
        {
            Rumble[(int)userdata, 0] = low;
            Rumble[(int)userdata, 1] = high;
            return 0;
        }

        delegate int RumbleCallback(IntPtr userdata, ushort low, ushort high);

        [StructLayout(LayoutKind.Sequential)]
        struct VirtualJoystickDesc
        {
            public ushort version, type, naxes, nbuttons, nhats, vendor, product, padding;
            public uint buttonMask, axisMask;
            public IntPtr name, userdata, update, setPlayerIndex, rumble, rumbleTriggers, setLed, sendEffect;
        }

        const string Sdl = "libSDL2-2.0.so.0";
        [DllImport(Sdl)] static extern int SDL_JoystickAttachVirtualEx(ref VirtualJoystickDesc desc);
        [DllImport(Sdl)] static extern IntPtr SDL_JoystickOpen(int index);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualAxis(IntPtr joystick, int axis, short value);
        [DllImport(Sdl)] static extern int SDL_JoystickSetVirtualButton(IntPtr joystick, int button, byte value);
        [DllImport(Sdl)] static extern int SDL_PushEvent(byte[] ev);
    }
}
