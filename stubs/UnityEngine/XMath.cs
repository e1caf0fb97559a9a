// Stand-in for the Unity engine (internal quaternion/matrix helpers for transforms and cameras): not the engine; enough for the game's scripts to run.
namespace UnityEngine
{
    internal static class XMath
    {
        public static Quaternion Inverse(Quaternion q)
        {
            float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
            if (n <= 0f) return new Quaternion(0, 0, 0, 1);
            return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
        }

        public static Vector3 Rotate(Quaternion q, Vector3 v)
        {
            float x = q.x * 2f, y = q.y * 2f, z = q.z * 2f;
            float xx = q.x * x, yy = q.y * y, zz = q.z * z, xy = q.x * y, xz = q.x * z, yz = q.y * z;
            float wx = q.w * x, wy = q.w * y, wz = q.w * z;
            return new Vector3(
                (1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
                (xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
                (xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
        }

        public static Vector3 Div(Vector3 a, Vector3 b) { return new Vector3(Safe(a.x, b.x), Safe(a.y, b.y), Safe(a.z, b.z)); }
        static float Safe(float a, float b) { return b == 0f ? 0f : a / b; }

        public static Quaternion AxisAngle(Vector3 axis, float radians)
        {
            float len = (float)System.Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
            if (len < 1e-9f) return new Quaternion(0, 0, 0, 1);
            float s = (float)System.Math.Sin(radians / 2) / len;
            return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)System.Math.Cos(radians / 2));
        }

        // Translation * rotation * scale.
        public static Matrix4x4 TRS(Vector3 p, Quaternion q, Vector3 s)
        {
            var m = new Matrix4x4();
            Vector3 c0 = Rotate(q, new Vector3(s.x, 0, 0)), c1 = Rotate(q, new Vector3(0, s.y, 0)), c2 = Rotate(q, new Vector3(0, 0, s.z));
            m.m00 = c0.x; m.m10 = c0.y; m.m20 = c0.z;
            m.m01 = c1.x; m.m11 = c1.y; m.m21 = c1.z;
            m.m02 = c2.x; m.m12 = c2.y; m.m22 = c2.z;
            m.m03 = p.x; m.m13 = p.y; m.m23 = p.z; m.m33 = 1f;
            return m;
        }

        public static float[] Rows(Matrix4x4 m)
        {
            return new[] { m.m00, m.m01, m.m02, m.m03, m.m10, m.m11, m.m12, m.m13, m.m20, m.m21, m.m22, m.m23, m.m30, m.m31, m.m32, m.m33 };
        }

        public static Matrix4x4 FromRows(float[] r)
        {
            var m = new Matrix4x4();
            m.m00 = r[0]; m.m01 = r[1]; m.m02 = r[2]; m.m03 = r[3];
            m.m10 = r[4]; m.m11 = r[5]; m.m12 = r[6]; m.m13 = r[7];
            m.m20 = r[8]; m.m21 = r[9]; m.m22 = r[10]; m.m23 = r[11];
            m.m30 = r[12]; m.m31 = r[13]; m.m32 = r[14]; m.m33 = r[15];
            return m;
        }

        const float Deg = 57.29578f;

        public static Vector3 ToEuler(Quaternion q)
        {
            Vector3 c0 = Rotate(q, new Vector3(1, 0, 0)), c1 = Rotate(q, new Vector3(0, 1, 0)), c2 = Rotate(q, new Vector3(0, 0, 1));
            double sx = System.Math.Max(-1.0, System.Math.Min(1.0, -c2.y));
            double x = System.Math.Asin(sx), y, z;
            if (System.Math.Abs(sx) < 0.99999) { y = System.Math.Atan2(c2.x, c2.z); z = System.Math.Atan2(c0.y, c1.y); }
            else { y = System.Math.Atan2(-c0.z, c0.x); z = 0; }
            return new Vector3(Wrap(x), Wrap(y), Wrap(z));
        }

        static float Wrap(double radians)
        {
            double d = radians * Deg % 360.0;
            return (float)(d < 0 ? d + 360.0 : d);
        }

        public static Vector3 Normalize(Vector3 v)
        {
            float l = (float)System.Math.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
            // Vectors shorter than 1e-9 become zero, whereas Unity's Vector3.Normalize uses 1E-05,
            // so very short vectors still normalize here.
            return l < 1e-9f ? new Vector3(0, 0, 0) : new Vector3(v.x / l, v.y / l, v.z / l);
        }
    }
}
