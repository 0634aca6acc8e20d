// Stand-in for the Unity engine's math types: Vector2, Vector3, Color, Mathf, Random, Ray and Plane.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float _x, float _y)
		{
			x = _x;
			y = _y;
		}

		public static Vector2 operator +(Vector2 _a, Vector2 _b) => new Vector2(_a.x + _b.x, _a.y + _b.y);
		public static Vector2 operator -(Vector2 _a, Vector2 _b) => new Vector2(_a.x - _b.x, _a.y - _b.y);
		public static Vector2 operator *(Vector2 _a, float _d) => new Vector2(_a.x * _d, _a.y * _d);

		public static Vector2 LerpUnclamped(Vector2 _a, Vector2 _b, float _t) => _a + (_b - _a) * _t;
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float _x, float _y, float _z)
		{
			x = _x;
			y = _y;
			z = _z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 one => new Vector3(1, 1, 1);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);

		public float magnitude => (float)Math.Sqrt(x * x + y * y + z * z);

		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static Vector3 operator +(Vector3 _a, Vector3 _b) => new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z);
		public static Vector3 operator -(Vector3 _a, Vector3 _b) => new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z);
		public static Vector3 operator -(Vector3 _a) => new Vector3(-_a.x, -_a.y, -_a.z);
		public static Vector3 operator *(Vector3 _a, float _d) => new Vector3(_a.x * _d, _a.y * _d, _a.z * _d);
		public static Vector3 operator /(Vector3 _a, float _d) => new Vector3(_a.x / _d, _a.y / _d, _a.z / _d);

		public static float Dot(Vector3 _a, Vector3 _b) => _a.x * _b.x + _a.y * _b.y + _a.z * _b.z;

		public static float Distance(Vector3 _a, Vector3 _b) => (_a - _b).magnitude;

		public static Vector3 LerpUnclamped(Vector3 _a, Vector3 _b, float _t) => _a + (_b - _a) * _t;

		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float _r, float _g, float _b, float _a)
		{
			r = _r;
			g = _g;
			b = _b;
			a = _a;
		}

		public static Color white => new Color(1, 1, 1, 1);
		public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1);

		public static Color LerpUnclamped(Color _a, Color _b, float _t) => new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);

		public override string ToString() => string.Format("RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;

		public static int Abs(int _value) => Math.Abs(_value);
		public static int Max(int _a, int _b) => Math.Max(_a, _b);
		public static int Min(int _a, int _b) => Math.Min(_a, _b);
		public static int Clamp(int _value, int _min, int _max) => _value < _min ? _min : _value > _max ? _max : _value;
		public static float Clamp(float _value, float _min, float _max) => _value < _min ? _min : _value > _max ? _max : _value;
		public static float Clamp01(float _value) => Clamp(_value, 0f, 1f);
		public static float Floor(float _value) => (float)Math.Floor(_value);
		public static int FloorToInt(float _value) => (int)Math.Floor(_value);
		public static float Sin(float _value) => (float)Math.Sin(_value);
	}

	public static class Random
	{
		private static System.Random m_random = new System.Random();

		public static int Range(int _min, int _max) => _max <= _min ? _min : m_random.Next(_min, _max);
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 _origin, Vector3 _direction)
		{
			origin = _origin;
			direction = _direction.normalized;
		}

		public Vector3 GetPoint(float _distance) => origin + direction * _distance;
	}

	public struct Plane
	{
		public Vector3 normal;
		public float distance;

		public Plane(Vector3 _inNormal, Vector3 _inPoint)
		{
			normal = _inNormal.normalized;
			distance = -Vector3.Dot(normal, _inPoint);
		}

		public bool Raycast(Ray _ray, out float _enter)
		{
			float _along = Vector3.Dot(_ray.direction, normal);
			if (Math.Abs(_along) < 1e-6f)
			{
				_enter = 0;
				return false;
			}
			_enter = (-Vector3.Dot(_ray.origin, normal) - distance) / _along;
			return _enter > 0;
		}
	}
}
