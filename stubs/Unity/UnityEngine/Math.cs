// Stand-in for the engine's vector and rotation types (UnityEngine).
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public static Vector2 zero { get { return new Vector2(); } }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }

		public void Normalize()
		{
			float fLength = (float)System.Math.Sqrt(sqrMagnitude);
			// Unity sets a vector shorter than a small epsilon to zero, while this stub divides
			// any length above zero.
			if (fLength > 0)
			{
				x /= fLength;
				y /= fLength;
				z /= fLength;
			}
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity { get { return new Quaternion(); } }
	}
}
