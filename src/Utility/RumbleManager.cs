/*
 * Sums timed vibration entries for one gamepad and applies them each time Update runs. It is not a
 * game component, so its owner must call Update every frame, as Player does. AddRumble puts
 * entries at the front of a linked list. Update walks that list, adding up each entry's left and
 * right strength, counts down its timer and unlinks it once the timer goes below zero. The totals
 * are capped at 1 before they reach the gamepad.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Utility
{
    public class RumbleManager
    {
        private PlayerIndex index;

        private LinkedList<Rumble> rumbleList;

        public RumbleManager(PlayerIndex index)
        {
            this.index = index;
            rumbleList = new LinkedList<Rumble>();
        }

        public void Update(GameTime gameTime)
        {
            float left = 0;
            float right = 0;

            // remove expired rumbles
            var node = rumbleList.First;
            while (node != null)
            {
                var rum = node.Value;
                // An entry contributes its strength before its timer is reduced, so it still
                // counts in the frame in which it expires.
                left += rum.left;
                right += rum.right;

                rum.timer -= (float)gameTime.ElapsedGameTime.TotalSeconds;
                // The next node is captured before removal, so unlinking the current node does not
                // break the walk.
                var next = node.Next;

                if (rum.timer < 0)
                {
                    rumbleList.Remove(node);
                }

                node = next;
            }

            // Overlapping entries add up. LOW plus HIGH gives 1.0, and MEDIUM plus HIGH gives
            // 1.25, capped to 1.
            left = Math.Min(1, left);
            right = Math.Min(1, right);

            GamePad.SetVibration(index, left, right);
        }

        public void AddRumble(float left, float right, float numSeconds)
        {
            rumbleList.AddFirst(new Rumble(left, right, numSeconds));
        }

        public void AddRumble(RumbleType type)
        {
            // Each preset uses the same value for both motors and for its duration in seconds,
            // from 0.1 for VERYLOW up to 1 for VERYHIGH.
            switch (type)
            {
                case RumbleType.VERYLOW:
                    rumbleList.AddFirst(new Rumble(.1f, .1f, .1f));
                    break;
                case RumbleType.LOW:
                    rumbleList.AddFirst(new Rumble(.25f, .25f, .25f));
                    break;
                case RumbleType.MEDIUM:
                    rumbleList.AddFirst(new Rumble(.50f, .50f, .50f));
                    break;
                case RumbleType.HIGH:
                    rumbleList.AddFirst(new Rumble(.75f, .75f, .75f));
                    break;
                case RumbleType.VERYHIGH:
                    rumbleList.AddFirst(new Rumble(1, 1, 1));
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
