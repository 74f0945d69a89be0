/*
 * Reads an arena definition from an XML file under Content/Arenas/ and builds an Arena from it.
 * The first Arena element whose Title matches the level is used. Its tank and item spawns are
 * packed into Vector3 as x, y and radius. Physics shapes are added to the global TanxGame.populus
 * list, and voids are added to the arena itself as Abyss actors. If no title matches, a fixed
 * default arena is returned.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using FarseerGames.FarseerPhysics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tanx
{
	class ArenaFactory
	{
		protected static string arenaPath = "Content/Arenas/";

		public static Arena LoadArena(string file, string level, PhysicsSimulator sim, SpriteBatch sb)
		{
			XmlDocument doc = new XmlDocument();
			// With no resolver, the loader does not fetch external resources such as DTDs that the
			// file refers to.
			doc.XmlResolver = null;
			doc.Load(arenaPath + file + ".xml");
			Console.WriteLine(doc.InnerText);

			XmlNodeList arenas = doc.GetElementsByTagName("Arena");

			foreach (XmlNode arena in arenas)
			{
				string name = arena["Title"].InnerXml;
				// The match is an exact, case-sensitive string comparison.
				if (name == level)
				{
					// If a child element is missing, the indexer returns null and InnerXml throws.
					// A value that is not a number makes the parse throw.
					int width = int.Parse(arena["Width"].InnerXml);
					int height = int.Parse(arena["Height"].InnerXml);

					List<Vector3> tanks = new List<Vector3>();
					foreach (XmlNode tank in arena["TankSpawns"].ChildNodes)
					{
						float x = float.Parse(tank["X"].InnerXml);
						float y = float.Parse(tank["Y"].InnerXml);
						float rad = float.Parse(tank["Radius"].InnerXml);

						tanks.Add(new Vector3(x, y, rad));
					}

					List<Vector3> items = new List<Vector3>();
					foreach (XmlNode item in arena["ItemSpawns"].ChildNodes)
					{
						float x = float.Parse(item["X"].InnerXml);
						float y = float.Parse(item["Y"].InnerXml);
						float rad = float.Parse(item["Radius"].InnerXml);

						items.Add(new Vector3(x, y, rad));
					}

					Arena theArena = new Arena(sim, Vector2.Zero, width, height, tanks, items, sb);

					foreach (XmlNode physic in arena["Physics"].ChildNodes)
					{
						string shape = physic["Shape"].InnerXml;
						// Shape names are compared without regard to case. Shapes other than
						// Circle and Rectangle are skipped.
						if (String.Compare(shape, "Circle", true) == 0)
						{
							float x = float.Parse(physic["X"].InnerXml);
							float y = float.Parse(physic["Y"].InnerXml);
							float rad = float.Parse(physic["Radius"].InnerXml);

							// Circles get mass 10 and rectangles get mass 20. Both go into the
							// game-wide list rather than into the arena.
							Actor obj = new Actor(sim, new Vector2(x, y), rad, 10, "Physics");
							TanxGame.populus.Add(obj);
						}
						else if (String.Compare(shape, "Rectangle", true) == 0)
						{
							float x = float.Parse(physic["X"].InnerXml);
							float y = float.Parse(physic["Y"].InnerXml);
							float width2 = float.Parse(physic["Width"].InnerXml);
							float height2 = float.Parse(physic["Height"].InnerXml);

							Actor obj = new PhysBox(sim, new Vector2(x, y), width2, height2, 20, true);
							TanxGame.populus.Add(obj);
						}
					}

					// Voids become static Abyss actors, rectangular or circular, registered with
					// the arena through AddVoid.
					foreach (XmlNode vd in arena["Voids"].ChildNodes)
					{
						string shape = vd["Shape"].InnerXml;
						if (String.Compare(shape, "Rectangle", true) == 0)
						{
							float x = float.Parse(vd["X"].InnerXml);
							float y = float.Parse(vd["Y"].InnerXml);
							float width2 = float.Parse(vd["Width"].InnerXml);
							float height2 = float.Parse(vd["Height"].InnerXml);

							Abyss obj = new Abyss(sim, new Vector2(x, y), width2, height2, 20);
							theArena.AddVoid(obj);
						}
						else if (String.Compare(shape, "Circle", true) == 0)
						{
							float x = float.Parse(vd["X"].InnerXml);
							float y = float.Parse(vd["Y"].InnerXml);
							float rad = float.Parse(vd["Radius"].InnerXml);

							Abyss obj = new Abyss(sim, new Vector2(x, y), rad, 20);
							theArena.AddVoid(obj);
						}
					}

					return theArena;
				}
			}

			// Fallback: a 400 by 400 arena with four spawns at (±200, ±200) and radius 35. The
			// same list serves for both tank and item spawns.
			List<Vector3> defTanks = new List<Vector3>();
			defTanks.Add(new Vector3(-200, -200, 35));
			defTanks.Add(new Vector3(200, -200, 35));
			defTanks.Add(new Vector3(-200, 200, 35));
			defTanks.Add(new Vector3(200, 200, 35));
			return new Arena(sim, Vector2.Zero, 400, 400, defTanks, defTanks, sb);
		}
	}
}
