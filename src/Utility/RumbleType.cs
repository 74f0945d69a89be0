/*
 * Five rumble strengths, VERYLOW to VERYHIGH, two more than the Tanx enum.
 */
using Microsoft.Xna.Framework.Input;

namespace Utility
{
    public enum RumbleType { VERYLOW, LOW, MEDIUM, HIGH, VERYHIGH };
}
