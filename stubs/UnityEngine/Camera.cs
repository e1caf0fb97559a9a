// Stand-in for the Unity engine (UnityEngine.Camera): not the engine; enough for the game's scripts to run.
using System.Collections.Generic;

namespace UnityEngine
{
    // Matrices and point conversions. Rendering draws nothing, but runs the callbacks that feed it:
    // onPreCull, then OnWillRenderObject of scripts beside an enabled Renderer on a culled-in layer.
    public class Camera : Behaviour
    {
        public delegate void CameraCallback(Camera cam);

        static readonly List<Camera> cameras = new List<Camera>();
        internal static readonly List<MonoBehaviour> willRender = new List<MonoBehaviour>();
        static Camera rendering;
        public static CameraCallback onPreCull;
        bool customProjection;
        Matrix4x4 customMatrix;

        // Unity's defaults: a 60 degree perspective from 0.3 to 1000.
        const float FieldOfView = 60f, Near = 0.3f, Far = 1000f;

        public int cullingMask { get; set; } = -1;
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                Camera first = null;
                foreach (var c in cameras)
                {
                    if (!c.isActiveAndEnabled) continue;
                    if (c.gameObject.tag == "MainCamera") return c;
                    if (first == null) first = c;
                }
                // With no active camera tagged MainCamera, this returns the first active camera,
                // whereas Unity's Camera.main gives null.
                return first;
            }
        }

        // The camera rendering now; null outside rendering.
        public static Camera current { get { return rendering; } }

        internal override void OnAttached() { cameras.Add(this); }
        internal override void OnRemoved() { cameras.Remove(this); }
        internal static void Reset() { cameras.Clear(); willRender.Clear(); onPreCull = null; rendering = null; }

        internal static void RenderAll()
        {
            var list = cameras.FindAll(c => c.isActiveAndEnabled);
            foreach (var c in list) c.Render();
        }

        public void Render()
        {
            var previous = rendering;
            rendering = this;
            if (onPreCull != null) onPreCull(this);
            foreach (var mb in willRender.ToArray())
            {
                // There is no frustum test, so any object on a layer in the mask counts as seen,
                // whatever its position.
                if (mb.destroyed || !mb.isActiveAndEnabled || (cullingMask & (1 << mb.gameObject.layer)) == 0) continue;
                var r = mb.GetComponent<Renderer>();
                if (r != null && r.enabled) mb.Call(mb.messages.Find("OnWillRenderObject"));
            }
            rendering = previous;
        }

        float pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
        float pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }

        public Matrix4x4 projectionMatrix
        {
            get
            {
                if (customProjection) return customMatrix;
                // The field of view and clip planes cannot be changed here, unlike Unity's
                // settable properties; only orthographic, orthographicSize and a set matrix change
                // the projection.
                float n = Near, f = Far, t = (float)System.Math.Tan(FieldOfView * System.Math.PI / 360.0);
                var r = new float[16];
                if (orthographic)
                {
                    r[0] = pixelHeight / (orthographicSize * pixelWidth); r[5] = 1f / orthographicSize;
                    r[10] = -2f / (f - n); r[11] = -(f + n) / (f - n); r[15] = 1f;
                    return XMath.FromRows(r);
                }
                r[0] = pixelHeight / (t * pixelWidth); r[5] = 1f / t;
                r[10] = -(f + n) / (f - n); r[11] = -2f * f * n / (f - n); r[14] = -1f;
                return XMath.FromRows(r);
            }
            set { customProjection = true; customMatrix = value; }
        }

        // An NGUI UI camera is orthographic.
        public bool orthographic;
        public float orthographicSize = 5f;

        public void ResetProjectionMatrix() { customProjection = false; }

        // View space looks down -z, as in Unity.
        public Matrix4x4 worldToCameraMatrix
        {
            get
            {
                var t = transform;
                var m = XMath.Rows(XMath.TRS(t.position, t.rotation, new Vector3(1, 1, 1)));
                var inv = Invert(m);
                for (int j = 0; j < 4; j++) inv[8 + j] = -inv[8 + j];
                return XMath.FromRows(inv);
            }
        }

        // Rigid transform inverse: transpose the rotation, rotate back the translation.
        static float[] Invert(float[] m)
        {
            var r = new float[16];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++) r[i * 4 + j] = m[j * 4 + i];
            for (int i = 0; i < 3; i++) r[i * 4 + 3] = -(r[i * 4] * m[3] + r[i * 4 + 1] * m[7] + r[i * 4 + 2] * m[11]);
            r[15] = 1f;
            return r;
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var t = transform;
            var tp = t.position;
            var c = XMath.Rotate(XMath.Inverse(t.rotation), new Vector3(p.x - tp.x, p.y - tp.y, p.z - tp.z));
            var m = XMath.Rows(projectionMatrix);
            float vx = c.x, vy = c.y, vz = -c.z;
            float cx = m[0] * vx + m[1] * vy + m[2] * vz + m[3];
            float cy = m[4] * vx + m[5] * vy + m[6] * vz + m[7];
            float w = m[12] * vx + m[13] * vy + m[14] * vz + m[15];
            if (w == 0f) w = 1e-6f;
            return new Vector3((cx / w + 1f) / 2f, (cy / w + 1f) / 2f, c.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            var m = XMath.Rows(projectionMatrix);
            float z = v.z, nx = v.x * 2f - 1f, ny = v.y * 2f - 1f;
            float w = m[14] * -z + m[15];
            float x = (nx * w - m[2] * -z - m[3]) / m[0];
            float y = (ny * w - m[6] * -z - m[7]) / m[5];
            var t = transform;
            var d = XMath.Rotate(t.rotation, new Vector3(x, y, z));
            var tp = t.position;
            return new Vector3(tp.x + d.x, tp.y + d.y, tp.z + d.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 p) { return ViewportToWorldPoint(ScreenToViewportPoint(p)); }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z); }
    }
}
