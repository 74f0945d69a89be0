/*
 * Three rumble strengths for Tanx, LOW to HIGH, valued 0 to 2.
 */
using Microsoft.Xna.Framework.Input;

namespace Tanx
{
    public enum RumbleType { LOW, MEDIUM, HIGH };
}
