/*
 * Defines the input snapshot that tanks read: movement, aim, fire and acknowledge, plus a Damage
 * hook. Player fills that snapshot from a gamepad and turns damage into controller rumble. Update
 * must be called every frame, both to refresh the input and to let the rumble expire.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using Utility;

namespace Tanx
{
	public abstract class PlayerAbstraction
	{
		protected Vector2 movement;
		protected Vector2 aim;
		protected bool fire;
		protected bool acknowledge;
		public abstract void Update(GameTime gameTime);
		public Vector2 Movement { get { return movement; } }
		public Vector2 Aim { get { return aim; } }
		public bool Fire { get { return fire; } }
		public bool Acknowledge { get { return acknowledge; } }

		public abstract void Damage(DamageType amount);
	}

	class Player : PlayerAbstraction
	{
		private PlayerIndex player;

		private RumbleManager rumble;

		public Player(PlayerIndex player)
		{
			this.player = player;
			rumble = new RumbleManager(player);
		}

		public override void Update(GameTime gameTime)
		{
			// The rumble is advanced before input is read, so vibration set by earlier Damage
			// calls decays each frame.
			this.rumble.Update(gameTime);

			GamePadState state = VELRIVIA.VelriviaGame.GetGamePadState(player);
			movement = new Vector2(state.ThumbSticks.Left.X,state.ThumbSticks.Left.Y);
			aim = new Vector2(state.ThumbSticks.Right.X, state.ThumbSticks.Right.Y);
			// Fire is true only when the right trigger is pressed past a quarter of its travel.
			fire = state.Triggers.Right > 0.25f;
			acknowledge = state.Buttons.A == ButtonState.Pressed;
		}

		public override void Damage(DamageType type)
		{
			// Each damage level maps to the rumble preset of the same name. Other values add no
			// rumble.
			switch (type)
			{
				case DamageType.VERYLOW:
					rumble.AddRumble(Utility.RumbleType.VERYLOW);
					break;
				case DamageType.LOW:
					rumble.AddRumble(Utility.RumbleType.LOW);
					break;
				case DamageType.MEDIUM:
					rumble.AddRumble(Utility.RumbleType.MEDIUM);
					break;
				case DamageType.HIGH:
					rumble.AddRumble(Utility.RumbleType.HIGH);
					break;
			}
		}
	}
}
