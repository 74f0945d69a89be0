/*
 * Smooths a 2D direction by turning it into a rotation about the Z axis, interpolating that
 * rotation with Quaternion.Lerp, and reading the angle back out. Target stores raw input. Update
 * accepts it only when its length exceeds the threshold, so small input keeps the previous
 * direction. Each call moves the fixed fraction spring of the way, with no scaling by elapsed
 * time.
 */
using System;
using Microsoft.Xna.Framework;

namespace Utility
{
	class QuaternalSmoother
	{
		private Quaternion quat;
		private Vector2 actual;
		private Vector2 target;
		private Vector2 tester;
		private float length;
		private float angle;
		private float thresh;
		private float spring;

		public Vector2 Vector { get { return actual; } }

		public Vector2 Target { set { tester = value; } }

		public float Angle { get { return angle; } }

		public float Length { get { return length; } }

		public QuaternalSmoother(Vector2 vec, float spring, float threshold)
		{
			actual = vec;
			target = vec;
			tester = vec;
			this.spring = spring;
			thresh = threshold;
			length = vec.Length();
			actual.Normalize();

			// The starting angle is measured as Update measures it, so the same input does not swing.
			angle = (float)Math.Acos(Vector2.Dot(Vector2.UnitX, actual));
			// acos gives 0 to π, and the sign is flipped for positive Y. For example, (0, 1) gives
			// acos(0) = π/2, negated to -π/2.
			if (target.Y > 0)
			{
				angle = -angle;
			}

			Vector3 axis = Vector3.UnitZ;
			Quaternion.CreateFromAxisAngle(ref axis, angle, out quat);
		}

		public void Update(GameTime gameTime)
		{
			// Length reports the raw input length every frame, even when it is below the threshold
			// and ignored.
			length = tester.Length();
			if (length > thresh)
			{
				target = tester;
			}

			target.Normalize();

			float targetAngle = (float)Math.Acos(Vector2.Dot(Vector2.UnitX, target));
			if (target.Y > 0)
			{
				targetAngle = -targetAngle;
			}

			Quaternion targetQuat;
			Vector3 axis = Vector3.UnitZ;
			Quaternion.CreateFromAxisAngle(ref axis, targetAngle, out targetQuat);
			// With spring 0.1, the rotation moves a tenth of the way toward the target on each
			// call.
			quat = Quaternion.Lerp(quat, targetQuat, spring);

			Vector3 euler = QuaternionToEuler(quat);
			angle = euler.Z;

			actual.X = (float)Math.Cos(angle);
			actual.Y = (float)Math.Sin(angle);

			actual.Normalize();
		}

		/// <summary>
		/// For a pure Z rotation by θ, w = cos(θ/2) and z = sin(θ/2), so Z = atan2(sin θ, cos θ) =
		/// θ.
		/// </summary>
		private Vector3 QuaternionToEuler(Quaternion rotation)
		{
			float w = rotation.W;
			float y = rotation.Y;
			float x = rotation.X;
			float z = rotation.Z;

			return new Vector3()
			{
				X = (float)Math.Atan2((2 * (w * y + x * z)), 1 - 2 * (Math.Pow(y, 2) + Math.Pow(x, 2))),
				Y = (float)Math.Asin(2 * (w * x - z * y)),
				Z = (float)Math.Atan2((2 * (w * z + y * x)), 1 - 2 * (Math.Pow(x, 2) + Math.Pow(z, 2)))
			};
		}
	}
}
