// Plain stand-in of the Unity engine: vectors, quaternions, colours, rects, bounds, rays, Mathf and Random.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2(float pX, float pY)
		{
			x = pX;
			y = pY;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3(float pX, float pY, float pZ)
		{
			x = pX;
			y = pY;
			z = pZ;
		}

		public Vector3(float pX, float pY)
		{
			x = pX;
			y = pY;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get
			{
				float mag = magnitude;
				return mag > 1E-05f ? this / mag : zero;
			}
		}

		public static float Dot(Vector3 pA, Vector3 pB)
		{
			return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z;
		}

		public static Vector3 Cross(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.y * pB.z - pA.z * pB.y, pA.z * pB.x - pA.x * pB.z, pA.x * pB.y - pA.y * pB.x);
		}

		public static Vector3 Scale(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.x * pB.x, pA.y * pB.y, pA.z * pB.z);
		}

		public static Vector3 Min(Vector3 pA, Vector3 pB)
		{
			return new Vector3(Math.Min(pA.x, pB.x), Math.Min(pA.y, pB.y), Math.Min(pA.z, pB.z));
		}

		public static Vector3 Max(Vector3 pA, Vector3 pB)
		{
			return new Vector3(Math.Max(pA.x, pB.x), Math.Max(pA.y, pB.y), Math.Max(pA.z, pB.z));
		}

		public static Vector3 Lerp(Vector3 pFrom, Vector3 pTo, float pT)
		{
			return pFrom + (pTo - pFrom) * Mathf.Clamp01(pT);
		}

		public static float Distance(Vector3 pA, Vector3 pB)
		{
			return (pA - pB).magnitude;
		}

		public static Vector3 operator +(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.x + pB.x, pA.y + pB.y, pA.z + pB.z);
		}

		public static Vector3 operator -(Vector3 pA, Vector3 pB)
		{
			return new Vector3(pA.x - pB.x, pA.y - pB.y, pA.z - pB.z);
		}

		public static Vector3 operator -(Vector3 pA)
		{
			return new Vector3(-pA.x, -pA.y, -pA.z);
		}

		public static Vector3 operator *(Vector3 pA, float pD)
		{
			return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
		}

		public static Vector3 operator *(float pD, Vector3 pA)
		{
			return new Vector3(pA.x * pD, pA.y * pD, pA.z * pD);
		}

		public static Vector3 operator /(Vector3 pA, float pD)
		{
			return new Vector3(pA.x / pD, pA.y / pD, pA.z / pD);
		}

		public static bool operator ==(Vector3 pA, Vector3 pB)
		{
			return (pA - pB).sqrMagnitude < 9.99999944E-11f;
		}

		public static bool operator !=(Vector3 pA, Vector3 pB)
		{
			return !(pA == pB);
		}

		public override bool Equals(object pOther)
		{
			return pOther is Vector3 && x == ((Vector3)pOther).x && y == ((Vector3)pOther).y && z == ((Vector3)pOther).z;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float pX, float pY, float pZ, float pW)
		{
			x = pX;
			y = pY;
			z = pZ;
			w = pW;
		}
	}

	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float pX, float pY, float pZ, float pW)
		{
			x = pX;
			y = pY;
			z = pZ;
			w = pW;
		}

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion AngleAxis(float pAngle, Vector3 pAxis)
		{
			Vector3 axis = pAxis.normalized;
			double half = pAngle * Mathf.Deg2Rad * 0.5;
			float s = (float)Math.Sin(half);
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}

		// Unity's order: about z first, then x, then y
		public static Quaternion Euler(float pX, float pY, float pZ)
		{
			return AngleAxis(pY, Vector3.up) * AngleAxis(pX, Vector3.right) * AngleAxis(pZ, Vector3.forward);
		}

		public static Quaternion Euler(Vector3 pEuler)
		{
			return Euler(pEuler.x, pEuler.y, pEuler.z);
		}

		public Vector3 eulerAngles
		{
			get
			{
				double xx = (double)x * x, yy = (double)y * y, zz = (double)z * z;
				double m00 = 1.0 - 2.0 * (yy + zz), m01 = 2.0 * ((double)x * y - (double)w * z);
				double m10 = 2.0 * ((double)x * y + (double)w * z), m11 = 1.0 - 2.0 * (xx + zz), m12 = 2.0 * ((double)y * z - (double)w * x);
				double m20 = 2.0 * ((double)x * z - (double)w * y), m21 = 2.0 * ((double)y * z + (double)w * x);
				double cx = Math.Sqrt(m10 * m10 + m11 * m11);
				double ex = Math.Atan2(-m12, cx);
				double ez = cx > 1E-06 ? Math.Atan2(m10, m11) : 0.0;
				// y from the matrix with z undone (well conditioned also near x = +-90)
				double ey = Math.Atan2(Math.Sin(ez) * m21 - Math.Cos(ez) * m20, Math.Cos(ez) * m00 - Math.Sin(ez) * m01);
				return new Vector3(Wrap((float)(ex * Mathf.Rad2Deg)), Wrap((float)(ey * Mathf.Rad2Deg)), Wrap((float)(ez * Mathf.Rad2Deg)));
			}
		}

		static float Wrap(float pAngle)
		{
			pAngle %= 360f;
			if (pAngle < 0f)
				pAngle += 360f;
			return pAngle >= 360f ? 0f : pAngle + 0f;
		}

		public static Quaternion Inverse(Quaternion pRotation)
		{
			return new Quaternion(-pRotation.x, -pRotation.y, -pRotation.z, pRotation.w);
		}

		public static float Dot(Quaternion pA, Quaternion pB)
		{
			return pA.x * pB.x + pA.y * pB.y + pA.z * pB.z + pA.w * pB.w;
		}

		public static Quaternion Lerp(Quaternion pFrom, Quaternion pTo, float pT)
		{
			float t = Mathf.Clamp01(pT);
			float s = Dot(pFrom, pTo) < 0f ? -1f : 1f;
			Quaternion q = new Quaternion(pFrom.x + (s * pTo.x - pFrom.x) * t, pFrom.y + (s * pTo.y - pFrom.y) * t, pFrom.z + (s * pTo.z - pFrom.z) * t, pFrom.w + (s * pTo.w - pFrom.w) * t);
			float n = (float)Math.Sqrt(Dot(q, q));
			return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}

		public static Quaternion LookRotation(Vector3 pForward)
		{
			if (pForward.sqrMagnitude < 1E-10f)
				return identity;
			Vector3 f = pForward.normalized;
			Vector3 r = Vector3.Cross(Vector3.up, f);
			r = r.sqrMagnitude < 1E-10f ? Vector3.right : r.normalized;
			Vector3 u = Vector3.Cross(f, r);
			// rotation matrix with columns r, u, f
			float trace = r.x + u.y + f.z;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				return new Quaternion((u.z - f.y) / s, (f.x - r.z) / s, (r.y - u.x) / s, 0.25f * s);
			}
			if (r.x > u.y && r.x > f.z)
			{
				float s = (float)Math.Sqrt(1f + r.x - u.y - f.z) * 2f;
				return new Quaternion(0.25f * s, (u.x + r.y) / s, (f.x + r.z) / s, (u.z - f.y) / s);
			}
			if (u.y > f.z)
			{
				float s = (float)Math.Sqrt(1f + u.y - r.x - f.z) * 2f;
				return new Quaternion((u.x + r.y) / s, 0.25f * s, (f.y + u.z) / s, (f.x - r.z) / s);
			}
			float s2 = (float)Math.Sqrt(1f + f.z - r.x - u.y) * 2f;
			return new Quaternion((f.x + r.z) / s2, (f.y + u.z) / s2, 0.25f * s2, (r.y - u.x) / s2);
		}

		public static Quaternion operator *(Quaternion pA, Quaternion pB)
		{
			return new Quaternion(
				pA.w * pB.x + pA.x * pB.w + pA.y * pB.z - pA.z * pB.y,
				pA.w * pB.y - pA.x * pB.z + pA.y * pB.w + pA.z * pB.x,
				pA.w * pB.z + pA.x * pB.y - pA.y * pB.x + pA.z * pB.w,
				pA.w * pB.w - pA.x * pB.x - pA.y * pB.y - pA.z * pB.z);
		}

		public static Vector3 operator *(Quaternion pRotation, Vector3 pPoint)
		{
			Vector3 q = new Vector3(pRotation.x, pRotation.y, pRotation.z);
			Vector3 t = 2f * Vector3.Cross(q, pPoint);
			return pPoint + pRotation.w * t + Vector3.Cross(q, t);
		}

		public static bool operator ==(Quaternion pA, Quaternion pB)
		{
			return Dot(pA, pB) > 0.999999f;
		}

		public static bool operator !=(Quaternion pA, Quaternion pB)
		{
			return !(pA == pB);
		}

		public override bool Equals(object pOther)
		{
			return pOther is Quaternion && x == ((Quaternion)pOther).x && y == ((Quaternion)pOther).y && z == ((Quaternion)pOther).z && w == ((Quaternion)pOther).w;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ y.GetHashCode() << 2 ^ z.GetHashCode() >> 2 ^ w.GetHashCode() >> 1;
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}

	public struct Mathf
	{
		public const float PI = 3.1415927f;
		public const float Rad2Deg = 57.29578f;
		public const float Deg2Rad = 0.017453292f;

		public static float Sin(float pF) { return (float)Math.Sin(pF); }
		public static float Cos(float pF) { return (float)Math.Cos(pF); }
		public static float Atan2(float pY, float pX) { return (float)Math.Atan2(pY, pX); }
		public static float Pow(float pF, float pP) { return (float)Math.Pow(pF, pP); }
		public static float Abs(float pF) { return Math.Abs(pF); }
		public static int Abs(int pValue) { return Math.Abs(pValue); }
		public static float Round(float pF) { return (float)Math.Round(pF); }
		public static float Min(float pA, float pB) { return pA < pB ? pA : pB; }
		public static int Min(int pA, int pB) { return pA < pB ? pA : pB; }
		public static float Max(float pA, float pB) { return pA > pB ? pA : pB; }
		public static int Max(int pA, int pB) { return pA > pB ? pA : pB; }

		public static float Clamp(float pValue, float pMin, float pMax)
		{
			return pValue < pMin ? pMin : (pValue > pMax ? pMax : pValue);
		}

		public static float Clamp01(float pValue)
		{
			return Clamp(pValue, 0f, 1f);
		}

		public static float Lerp(float pFrom, float pTo, float pT)
		{
			return pFrom + (pTo - pFrom) * Clamp01(pT);
		}
	}

	public static class Random
	{
		static System.Random ms_Random = new System.Random();

		public static void InitState(int pSeed)
		{
			// A seed yields System.Random's sequence, so the numbers differ from those Unity gives
			// for the same seed.
			ms_Random = new System.Random(pSeed);
		}

		public static int Range(int pMin, int pMax)
		{
			return pMin <= pMax ? ms_Random.Next(pMin, pMax) : ms_Random.Next(pMax + 1, pMin + 1);
		}

		public static float Range(float pMin, float pMax)
		{
			return pMin + (pMax - pMin) * value;
		}

		public static float value
		{
			get { return (float)(ms_Random.Next(0x1000001) / (double)0x1000000); }
		}

		public static Vector3 onUnitSphere
		{
			get
			{
				Vector3 v;
				do
				{
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				}
				while (v.sqrMagnitude > 1f || v.sqrMagnitude < 1E-4f);
				return v.normalized;
			}
		}
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float pR, float pG, float pB, float pA)
		{
			r = pR;
			g = pG;
			b = pB;
			a = pA;
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.92156863f, 0.015686275f, 1f); } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color operator *(Color pA, float pB)
		{
			return new Color(pA.r * pB, pA.g * pB, pA.b * pB, pA.a * pB);
		}

		public static Color operator +(Color pA, Color pB)
		{
			return new Color(pA.r + pB.r, pA.g + pB.g, pA.b + pB.b, pA.a + pB.a);
		}

		public static Color operator -(Color pA, Color pB)
		{
			return new Color(pA.r - pB.r, pA.g - pB.g, pA.b - pB.b, pA.a - pB.a);
		}

		public static Color Lerp(Color pFrom, Color pTo, float pT)
		{
			return pFrom + (pTo - pFrom) * Mathf.Clamp01(pT);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Color32
	{
		public byte r;
		public byte g;
		public byte b;
		public byte a;

		public Color32(byte pR, byte pG, byte pB, byte pA)
		{
			r = pR;
			g = pG;
			b = pB;
			a = pA;
		}

		public static implicit operator Color(Color32 pColor)
		{
			return new Color(pColor.r / 255f, pColor.g / 255f, pColor.b / 255f, pColor.a / 255f);
		}
	}

	public struct Rect
	{
		public float x { get; set; }
		public float y { get; set; }
		public float width { get; set; }
		public float height { get; set; }

		public Rect(float pLeft, float pTop, float pWidth, float pHeight)
		{
			x = pLeft;
			y = pTop;
			width = pWidth;
			height = pHeight;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public bool Contains(Vector2 pPoint)
		{
			return pPoint.x >= xMin && pPoint.x < xMax && pPoint.y >= yMin && pPoint.y < yMax;
		}

		public static bool operator ==(Rect pA, Rect pB)
		{
			return pA.x == pB.x && pA.y == pB.y && pA.width == pB.width && pA.height == pB.height;
		}

		public static bool operator !=(Rect pA, Rect pB)
		{
			return !(pA == pB);
		}

		public override bool Equals(object pOther)
		{
			return pOther is Rect && this == (Rect)pOther;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ width.GetHashCode() << 2 ^ y.GetHashCode() >> 2 ^ height.GetHashCode() >> 1;
		}
	}

	public struct Bounds
	{
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }

		public Bounds(Vector3 pCenter, Vector3 pSize)
		{
			center = pCenter;
			extents = pSize * 0.5f;
		}

		public Vector3 size { get { return extents * 2f; } }
		public Vector3 min { get { return center - extents; } }
		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 pPoint)
		{
			Vector3 lo = Vector3.Min(min, pPoint);
			Vector3 hi = Vector3.Max(max, pPoint);
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}
	}

	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 pOrigin, Vector3 pDirection)
		{
			origin = pOrigin;
			direction = pDirection.normalized;
		}

		public Vector3 GetPoint(float pDistance)
		{
			return origin + direction * pDistance;
		}
	}
}
