// Stand-in for the Unity engine (meshes, materials, shaders, renderers, Graphics, Gizmos): data holders, nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }

    public class Mesh : Object
    {
        public HideFlags hideFlags { get; set; }
        public Vector3[] vertices { get; set; } = new Vector3[0];
        public Vector3[] normals { get; set; } = new Vector3[0];
        public Vector2[] uv { get; set; } = new Vector2[0];
        public Color32[] colors32 { get; set; } = new Color32[0];
        public int[] triangles { get; set; } = new int[0];
        /// <summary>
        /// Bounds keep whatever was last assigned and never follow the vertex data, whereas Unity
        /// recalculates the bounding volume when triangles are assigned.
        /// </summary>
        public Bounds bounds { get; set; }

        public void Clear()
        {
            vertices = new Vector3[0]; normals = new Vector3[0]; uv = new Vector2[0]; colors32 = new Color32[0]; triangles = new int[0];
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> ids = new Dictionary<string, int>();
        internal static readonly Dictionary<int, Vector4> globals = new Dictionary<int, Vector4>();

        /// <summary>
        /// Any name gives a new Shader carrying that name, whereas Unity's Shader.Find returns null
        /// for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) { return new Shader { name = name }; }

        public static int PropertyToID(string name)
        {
            int id;
            if (!ids.TryGetValue(name, out id)) ids[name] = id = ids.Count + 1;
            return id;
        }

        public static void SetGlobalVector(string name, Vector4 value) { globals[PropertyToID(name)] = value; }
    }

    // Property values by id (Shader.PropertyToID).
    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<int, object> values = new Dictionary<int, object>();

        public void Clear() { values.Clear(); }
        public void SetColor(int nameID, Color value) { values[nameID] = value; }
        public void SetMatrix(int nameID, Matrix4x4 value) { values[nameID] = value; }
    }

    public class Material : Object
    {
        public Material(Shader shader) { name = shader != null ? shader.name : ""; }

        public Texture mainTexture { get; set; }
    }

    public class Renderer : Component
    {
        Material[] mats = new Material[0];
        [System.NonSerialized] internal MaterialPropertyBlock block;

        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get { return mats.Length > 0 ? mats[0] : null; } set { mats = new[] { value }; } }
        public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = (Material[])value.Clone(); } }

        // Keeps a copy of the values, as Unity does.
        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block = new MaterialPropertyBlock();
            if (properties != null) foreach (var kv in properties.values) block.values[kv.Key] = kv.Value;
        }
    }

    public class MeshRenderer : Renderer { }
    public class SpriteRenderer : Renderer { }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public static class Graphics
    {
        /// <summary>
        /// The empty body draws and queues nothing, whereas Unity draws the mesh in the current
        /// frame.
        /// </summary>
        public static void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int layer, Camera camera) { }
    }

    // Editor drawing: nothing to draw here.
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawMesh(Mesh mesh) { }
    }
}
