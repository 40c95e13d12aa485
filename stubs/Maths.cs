// Stand-in for Unity's engine (UnityEngine): vectors, rotations, colours, Mathf and Random.
// The maths is handed on to System.Numerics; angles are in degrees, as in Unity.
using N = System.Numerics;

namespace UnityEngine
{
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

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 zero => new Vector3(0, 0, 0);

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return From(a.ToNumerics() - b.ToNumerics());
        }

        /// <summary>Lands exactly on target once it is within maxDistanceDelta.</summary>
        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            N.Vector3 way = target.ToNumerics() - current.ToNumerics();
            float distance = way.Length();
            if (distance <= maxDistanceDelta)
            {
                return target;
            }
            return From(current.ToNumerics() + way / distance * maxDistanceDelta);
        }

        internal N.Vector3 ToNumerics()
        {
            return new N.Vector3(x, y, z);
        }

        internal static Vector3 From(N.Vector3 v)
        {
            return new Vector3(v.X, v.Y, v.Z);
        }
    }

    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Quaternion
    {
        internal N.Quaternion Value;

        internal Quaternion(N.Quaternion value)
        {
            Value = value;
        }

        /// <summary>The rotation that turns +z to forward, keeping +y up; no turn for a zero vector.</summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            if (forward.x == 0 && forward.y == 0 && forward.z == 0)
            {
                return new Quaternion(N.Quaternion.Identity);
            }
            float flat = (float)System.Math.Sqrt(forward.x * forward.x + forward.z * forward.z);
            return FromEuler(new Vector3(Degrees(System.Math.Atan2(-forward.y, flat)),
                                         Degrees(System.Math.Atan2(forward.x, forward.z)), 0));
        }

        /// <summary>t is held within 0..1.</summary>
        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            return new Quaternion(N.Quaternion.Slerp(a.Value, b.Value, System.Math.Clamp(t, 0, 1)));
        }

        internal static N.Quaternion AngleAxis(float angle, Vector3 axis)
        {
            return N.Quaternion.CreateFromAxisAngle(N.Vector3.Normalize(axis.ToNumerics()), Radians(angle));
        }

        /// <summary>Unity's order: the turn about z comes first, then x, then y.</summary>
        internal static Quaternion FromEuler(Vector3 degrees)
        {
            return new Quaternion(AngleAxis(degrees.y, new Vector3(0, 1, 0)) *
                                  AngleAxis(degrees.x, new Vector3(1, 0, 0)) *
                                  AngleAxis(degrees.z, new Vector3(0, 0, 1)));
        }

        internal static Vector3 ToEuler(Quaternion q)
        {
            N.Vector3 right = N.Vector3.Transform(N.Vector3.UnitX, q.Value);
            N.Vector3 up = N.Vector3.Transform(N.Vector3.UnitY, q.Value);
            N.Vector3 forward = N.Vector3.Transform(N.Vector3.UnitZ, q.Value);
            double x = System.Math.Asin(System.Math.Clamp(-forward.Y, -1, 1));
            if (System.Math.Abs(forward.Y) > 0.9999f)
            {
                // Looking straight up or down: the turn about z is taken as none.
                return new Vector3(Angle(x), Angle(System.Math.Atan2(-right.Z, right.X)), 0);
            }
            return new Vector3(Angle(x), Angle(System.Math.Atan2(forward.X, forward.Z)), Angle(System.Math.Atan2(right.Y, up.Y)));
        }

        static float Radians(float degrees)
        {
            return degrees * (float)System.Math.PI / 180;
        }

        static float Degrees(double radians)
        {
            return (float)(radians * 180 / System.Math.PI);
        }

        static float Angle(double radians)
        {
            float degrees = Degrees(radians) % 360;
            return degrees < 0 ? degrees + 360 : degrees;
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            a = 1;
        }
    }

    public static class Mathf
    {
        public static int FloorToInt(float f)
        {
            return (int)System.Math.Floor(f);
        }

        public static float Sqrt(float f)
        {
            return (float)System.Math.Sqrt(f);
        }
    }

    public static class Random
    {
        static System.Random generator = new System.Random();

        /// <summary>
        /// A seed gives System.Random's sequence here, not the sequence Unity's generator gives for
        /// the same seed.
        /// </summary>
        public static void InitState(int seed)
        {
            generator = new System.Random(seed);
        }

        /// <summary>From minInclusive up to, not including, maxExclusive.</summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            return generator.Next(minInclusive, maxExclusive);
        }
    }
}
