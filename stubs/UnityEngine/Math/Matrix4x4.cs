// Stand-in for Unity's Matrix4x4 math type (UnityEngine): not the engine; enough for the game's scripts to run.
using System;

namespace UnityEngine
{
    // Column vectors (M * v), as Unity: m<row><column>.
    [Serializable]
    public struct Matrix4x4
    {
        public float m00, m10, m20, m30;
        public float m01, m11, m21, m31;
        public float m02, m12, m22, m32;
        public float m03, m13, m23, m33;

        public static Matrix4x4 identity { get { return Scale(new Vector3(1f, 1f, 1f)); } }

        public static Matrix4x4 Scale(Vector3 s)
        {
            return new Matrix4x4 { m00 = s.x, m11 = s.y, m22 = s.z, m33 = 1f };
        }

        public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
        {
            float[] x = XMath.Rows(a), y = XMath.Rows(b), r = new float[16];
            for (int i = 0; i < 4; i++)
                for (int j = 0; j < 4; j++)
                    r[i * 4 + j] = x[i * 4] * y[j] + x[i * 4 + 1] * y[4 + j] + x[i * 4 + 2] * y[8 + j] + x[i * 4 + 3] * y[12 + j];
            return XMath.FromRows(r);
        }
    }
}
