// Stand-in for Unity's Quaternion (UnityEngine): rotations with Unity's Euler order (Z, then X, then Y).
using System;
using System.Globalization;

namespace UnityEngine
{
    public partial struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        public static Quaternion Euler(float x, float y, float z)
        {
            const double half = Math.PI / 360.0;
            var qx = new Quaternion((float)Math.Sin(x * half), 0f, 0f, (float)Math.Cos(x * half));
            var qy = new Quaternion(0f, (float)Math.Sin(y * half), 0f, (float)Math.Cos(y * half));
            var qz = new Quaternion(0f, 0f, (float)Math.Sin(z * half), (float)Math.Cos(z * half));
            return qy * qx * qz;
        }

        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);

        public Vector3 eulerAngles
        {
            get
            {
                double r12 = 2.0 * (y * z - w * x);
                double r02 = 2.0 * (x * z + w * y);
                double r22 = 1.0 - 2.0 * (x * x + y * y);
                double r10 = 2.0 * (x * y + w * z);
                double r11 = 1.0 - 2.0 * (x * x + z * z);
                double ex, ey, ez;
                if (Math.Abs(r12) < 0.999999)
                {
                    ex = Math.Asin(-r12);
                    ey = Math.Atan2(r02, r22);
                    ez = Math.Atan2(r10, r11);
                }
                else
                {
                    double r00 = 1.0 - 2.0 * (y * y + z * z);
                    double r20 = 2.0 * (x * z - w * y);
                    ex = r12 < 0 ? Math.PI / 2 : -Math.PI / 2;
                    ey = Math.Atan2(-r20, r00);
                    ez = 0;
                }
                return new Vector3(Deg(ex), Deg(ey), Deg(ez));
            }
            set => this = Euler(value);
        }

        private static float Deg(double rad)
        {
            double d = rad * 180.0 / Math.PI % 360.0;
            if (d < 0) d += 360.0;
            if (d >= 359.9999) d = 0;
            return (float)d;
        }

        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n < 1e-12f) return identity;
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
            a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
            float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
            float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
            float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }

        public static bool operator ==(Quaternion a, Quaternion b) =>
            a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w > 0.999999f;

        public static bool operator !=(Quaternion a, Quaternion b) => !(a == b);

        public bool Equals(Quaternion other) => x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        public override bool Equals(object obj) => obj is Quaternion q && Equals(q);
        public override int GetHashCode() => HashCode.Combine(x, y, z, w);

        public override string ToString() =>
            string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
    }
}
