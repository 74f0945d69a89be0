/*
 * Four damage levels, ordered from VERYLOW (0) up to HIGH (3).
 */
namespace Tanx
{
    public enum DamageType
    {
	    VERYLOW,
	    LOW,
	    MEDIUM,
	    HIGH
    }
}
