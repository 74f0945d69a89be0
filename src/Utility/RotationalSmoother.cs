/*
 * Smooths a 2D direction by moving it a fixed fraction spring toward the accepted target on each
 * Update and then normalizing it. Input no longer than the threshold is ignored. The angle is
 * measured from the negative Y axis.
 */
using System;
using Microsoft.Xna.Framework;

namespace Utility
{
	class RotationalSmoother
	{
		private Vector2 actual;
		private Vector2 target;
		private Vector2 tester;
		private float length;
		private float angle;
		private float spring;
		private float thresh;

		public Vector2 Vector { get { return actual; } }

		public Vector2 Target { set { tester = value; } }

		public float Angle { get { return angle; } }

		public float Length { get { return length; } }

		public RotationalSmoother(Vector2 vec, float spring, float threshold)
		{
			actual = vec;
			target = vec;
			tester = vec;
			this.spring = spring;
			thresh = threshold;
			length = vec.Length();
		}

		public void Update(GameTime gameTime)
		{
			length = tester.Length();
			if (length > thresh)
			{
				target = tester;
			}

			// With spring 0.25, actual covers a quarter of its remaining distance to target on
			// each call, before normalization.
			actual += spring * (target - actual);
			actual.Normalize();

			// (0, -1) gives angle 0, (1, 0) gives π/2, and (-1, 0) gives -π/2 after the sign flip.
			angle = (float)Math.Acos(-actual.Y);
			if (actual.X < 0)
			{
				angle = -angle;
			}
		}
	}
}
