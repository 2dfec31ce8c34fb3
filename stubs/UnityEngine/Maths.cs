// Stand-in for the Unity 4 engine: the maths types, Mathf and Random, with Unity's names and
// behaviour for what the game's scripts call, and nothing more.
using System;
using Numerics = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 right => new Vector3(1, 0, 0);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		// Equal when closer than 1e-5, as in Unity.
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);

		public override bool Equals(object other) => other is Vector3 v && this == v;

		public override int GetHashCode() => (x, y, z).GetHashCode();

		public override string ToString() => $"({x:F1}, {y:F1}, {z:F1})";

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 toTarget = target - current;
			float distance = toTarget.magnitude;
			return distance <= maxDistanceDelta || distance == 0 ? target : current + toTarget / distance * maxDistanceDelta;
		}
	}

	/// <summary>
	/// As a record struct, == compares exactly, where Unity's Vector2 counts near-equal vectors as
	/// equal.
	/// </summary>
	public record struct Vector2(float x, float y)
	{
		public static Vector2 right => new Vector2(1, 0);

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
	}

	public struct Quaternion
	{
		const float Degrees = 180 / MathF.PI;
		Numerics.Quaternion q;

		Quaternion(Numerics.Quaternion q) => this.q = q;

		public static Quaternion identity => new Quaternion(Numerics.Quaternion.Identity);

		// Unity's order: Z, then X, then Y.
		public static Quaternion Euler(Vector3 euler) => new Quaternion(Numerics.Quaternion.CreateFromYawPitchRoll(euler.y / Degrees, euler.x / Degrees, euler.z / Degrees));

		public Vector3 eulerAngles
		{
			get
			{
				float x = q.X, y = q.Y, z = q.Z, w = q.W;
				Vector3 radians = new Vector3(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1)), MathF.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y)), MathF.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z)));
				return new Vector3((radians.x * Degrees + 360) % 360, (radians.y * Degrees + 360) % 360, (radians.z * Degrees + 360) % 360);
			}
		}

		public static float Angle(Quaternion a, Quaternion b) => MathF.Acos(MathF.Min(MathF.Abs(Numerics.Quaternion.Dot(a.q, b.q)), 1)) * 2 * Degrees;

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			return angle == 0 ? to : new Quaternion(Numerics.Quaternion.Slerp(from.q, to.q, MathF.Min(1, maxDegreesDelta / angle)));
		}

		public static Quaternion Inverse(Quaternion rotation) => new Quaternion(Numerics.Quaternion.Inverse(rotation.q));

		// a * b turns by b first, then by a.
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			Numerics.Vector3 turned = Numerics.Vector3.Transform(new Numerics.Vector3(point.x, point.y, point.z), rotation.q);
			return new Vector3(turned.X, turned.Y, turned.Z);
		}
	}

	public record struct Rect(float x, float y, float width, float height);

	/// <summary>
	/// Equality is exact here too, while Unity's Color == is approximate. ToString prints the
	/// record form, not Unity's RGBA form.
	/// </summary>
	public record struct Color(float r, float g, float b, float a)
	{
		public static Color red => new Color(1, 0, 0, 1);
	}

	public static class Mathf
	{
		public static float Abs(float f) => Math.Abs(f);

		public static float MoveTowards(float current, float target, float maxDelta) => Math.Abs(target - current) <= maxDelta ? target : current + Math.Sign(target - current) * maxDelta;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		/// <summary>
		/// The seed is write-only here, unlike Unity, where it can be read. A seed gives
		/// System.Random's sequence, not Unity's.
		/// </summary>
		public static int seed { set => generator = new System.Random(value); }

		// Both ends can come out.
		public static float Range(float min, float max) => min + generator.Next(16777217) / 16777216f * (max - min);

		// The upper end is left out; an empty range gives min.
		public static int Range(int min, int max) => generator.Next(min, Math.Max(min, max));
	}
}
