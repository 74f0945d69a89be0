// Stand-in for the XNA 3.1 members that the game uses and MonoGame (XNA 4) no longer has.
// Each hands on to MonoGame: the XNA 3.1 blend modes become MonoGame blend states.
using Microsoft.Xna.Framework;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SpriteBlendMode { None, AlphaBlend, Additive }

    /// <summary>
    /// MonoGame's SpriteBatch sets its own states at End from what Begin was given, so both
    /// modes draw alike.
    /// </summary>
    public enum SaveStateMode { None, SaveState }

    public static class SpriteBatchXna31
    {
        public static void Begin(this SpriteBatch batch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode)
        {
            batch.Begin(sortMode, BlendStateOf(blendMode));
        }

        public static void Begin(this SpriteBatch batch, SpriteBlendMode blendMode, SpriteSortMode sortMode, SaveStateMode stateMode, Matrix transformMatrix)
        {
            batch.Begin(sortMode, BlendStateOf(blendMode), transformMatrix: transformMatrix);
        }

        static BlendState BlendStateOf(SpriteBlendMode blendMode)
        {
            switch (blendMode)
            {
                case SpriteBlendMode.Additive: return BlendState.Additive;
                case SpriteBlendMode.None: return BlendState.Opaque;
                default: return BlendState.NonPremultiplied;
            }
        }
    }
}

// Namespaces of XNA 3.1 that the game imports and uses nothing from.
namespace Microsoft.Xna.Framework.Storage { }
namespace Microsoft.Xna.Framework.GamerServices { }
