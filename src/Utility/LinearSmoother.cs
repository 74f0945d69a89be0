/*
 * Stores a 2D vector with a spring factor and a threshold. Target writes the pending input, and
 * Vector reads the current value. All three start equal to the constructor's vector.
 */
using Microsoft.Xna.Framework;

namespace Utility
{
	class LinearSmoother
	{
		private Vector2 actual;

		private Vector2 target;
		private Vector2 tester;
		private float spring;
		private float thresh;

		public Vector2 Vector { get { return actual; } }

		public Vector2 Target { set { tester = value; } }

		public LinearSmoother(Vector2 vec, float spring, float thresh)
		{
			actual = vec;
			target = vec;
			tester = vec;
			this.spring = spring;
			this.thresh = thresh;
		}

		private void Update(GameTime gameTime)
		{
			
		}
	}
}
