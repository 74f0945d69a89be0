/*
 * Holds one weapon's settings: muzzle velocity, recoil, cooldown, ammo, color and the projectile
 * type it fires.
 */
using Microsoft.Xna.Framework.Graphics;
using Tanx.Projectiles;

namespace Tanx.Weapons
{
	class WeaponType
	{
		public string name;
		public float velocity;
		public float recoil;
		public float cooldown;
		/// <summary>
		/// Stored as long, though the constructor accepts only int values.
		/// </summary>
		public long ammo;
		public bool useAmmo;
		public Color color;
		public ProjectileType pType;

		public WeaponType(string name, float velocity, float recoil, float cooldown, int ammo, bool useAmmo, Color color, ProjectileType pType)
		{
			this.name = name;
			this.velocity = velocity;
			this.recoil = recoil;
			this.cooldown = cooldown;
			this.ammo = ammo;
			this.useAmmo = useAmmo;
			this.color = color;
			this.pType = pType;
		}
	}
}
