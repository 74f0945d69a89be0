/*
 * Loads projectile types from an XML file under Content/Weapons/ into a static dictionary keyed by
 * name. The first type loaded is also stored under "default". The static methods only work after a
 * constructor has run, and each new instance replaces the dictionary and the simulator for all
 * callers.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Xml;
using FarseerGames.FarseerPhysics;

namespace Tanx.Projectiles
{
	public class ProjectileType
	{
		public string name;

		public float mass;

		public float radius;

		public IExplosion explosion;

		public bool isNull;

		public float push;

		public ProjectileType(string name, float mass, float radius, IExplosion explosion, bool isNull, float push)
		{
			this.name = name;
			this.mass = mass;
			this.radius = radius;
			this.explosion = explosion;
			this.isNull = isNull;
			this.push = push;
		}
	}

	public class ProjectileFactory
	{
		protected static Dictionary<string, ProjectileType> types;

		protected static PhysicsSimulator sim;

		protected static string weaponPath = "Content/Weapons/";

		public ProjectileFactory(PhysicsSimulator simulator, string projectileFile)
		{
			sim = simulator;

			Dictionary<string, IExplosion> booms = new Dictionary<string, IExplosion>();
			booms.Add("basic", new ExplosionBasic());

			types = new Dictionary<string, ProjectileType>();
			
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(weaponPath + projectileFile + ".xml");
			XmlNodeList projs = doc.GetElementsByTagName("Projectile");
			
			foreach (XmlNode node in projs)
			{
				string name = node["Name"].InnerXml;
				// A missing element makes the indexer return null and InnerXml throw. Unparsable
				// numbers or booleans make the parse throw.
				float mass = float.Parse(node["Mass"].InnerXml);
				float radius = float.Parse(node["Radius"].InnerXml);
				string expl = node["Type"].InnerXml;

				bool isNull = bool.Parse(node["Null"].InnerXml);

				float push = float.Parse(node["Push"].InnerXml);

				ProjectileType pType;
				IExplosion explosion;

				// Every Type value, including "Basic", gets an ExplosionBasic.
				switch (expl)
				{
					case "Basic":
					default:
						explosion = new ExplosionBasic();
						break;
				}

				pType = new ProjectileType(name, mass, radius, explosion, isNull, push);

				// If a later projectile is named "default", or two share a name, Dictionary.Add
				// throws ArgumentException.
				if (types.Count == 0)
				{
					types.Add("default", pType);
				}

				types.Add(name, pType);
			}
		}

		public static ProjectileType GetProjectileType(string name)
		{
			// An unknown name throws KeyNotFoundException.
			return types[name];
		}

		internal static Projectile AddProjectile(Vector2 pos, Vector2 kinetic, Vector2 direction, float baseVelocity, ProjectileType pType)
		{
			// Uses the radius, mass and explosion of the given type and the simulator stored by
			// the constructor.
			return new Projectile(sim, pos, pType.radius, pType.mass, kinetic, direction, baseVelocity, pType.explosion);
		}
	}
}
