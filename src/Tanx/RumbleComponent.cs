/*
 * A game component that adds up the active rumble entries for one gamepad and sets its vibration
 * every frame. Entries are added through AddRumble and dropped once their timer goes below zero.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace Tanx
{
	public class RumbleComponent : GameComponent
	{
		private PlayerIndex index;

		private LinkedList<Rumble> rumbleList;

		public RumbleComponent(Game game, PlayerIndex player) : base(game)
		{
			this.index = player;
			this.rumbleList = new LinkedList<Rumble>();
		}

		public override void Update(GameTime gameTime)
		{
			float left = 0;
			float right = 0;

			// remove expired rumbles
			var node = rumbleList.First;
			while (node != null)
			{
				var rum = node.Value;
				// An entry adds its strength before its timer is reduced, so it still vibrates in
				// the frame in which it expires.
				left += rum.left;
				right += rum.right;

				rum.timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
				// The next node is captured before any removal, so unlinking the current node does
				// not end the walk.
				var next = node.Next;

				if (rum.timer < 0)
				{
					rumbleList.Remove(node);
				}

				node = next;
			}

			// Overlapping entries add up and are capped at full strength: two MEDIUM entries (0.5
			// each) and one HIGH (0.75) give 1.75, capped to 1.
			left = Math.Min(1, left);
			right = Math.Min(1, right);

			GamePad.SetVibration(index, left, right);

			base.Update(gameTime);
		}

		public void AddRumble(float left, float right, float numSeconds)
		{
			rumbleList.AddFirst(new Rumble(left, right, numSeconds));
		}

		public void AddRumble(RumbleType type)
		{
			// LOW and MEDIUM last half a second and HIGH lasts one second. Other types add
			// nothing.
			switch (type)
			{
				case RumbleType.LOW:
					rumbleList.AddFirst(new Rumble(.25f, .25f, .5f));
					break;
				case RumbleType.MEDIUM:
					rumbleList.AddFirst(new Rumble(.50f, .50f, .5f));
					break;
				case RumbleType.HIGH:
					rumbleList.AddFirst(new Rumble(.75f, .75f, 1.0f));
					break;
			}
		}

		private class Rumble
		{
			public float left;

			public float right;

			public float timer;

			public Rumble(float left, float right, float timer)
			{
				this.left = left;
				this.right = right;
				this.timer = timer;
			}
		}
	}
}
