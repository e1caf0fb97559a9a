using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws every enabled SelsarioFlare as a camera-facing quad; all quads go into one mesh, rebuilt
/// before the main camera culls. Flares register whether or not a batch exists.
/// </summary>
public class SelsarioFlareBatch : SingletonMonoBehaviour<SelsarioFlareBatch>
{
    [SerializeField]
    private Material _material;

    private static List<SelsarioFlare> _flares = new List<SelsarioFlare>();
    private Mesh _mesh;

    public static void AddFlare(SelsarioFlare flare)
    {
        if (!_flares.Contains(flare))
        {
            _flares.Add(flare);
        }
    }

    public static void RemoveFlare(SelsarioFlare flare)
    {
        _flares.Remove(flare);
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _mesh = new Mesh();
        _mesh.name = "SelsarioFlareBatch";
        _mesh.hideFlags = HideFlags.DontSave;
        Camera.onPreCull += OnCameraPreCull;
    }

    protected override void OnDisable()
    {
        Camera.onPreCull -= OnCameraPreCull;
        DestroyImmediate(_mesh);
        base.OnDisable();
    }

    private void OnCameraPreCull(Camera camera)
    {
        if (camera != Camera.main || _material == null)
        {
            return;
        }
        // Flares destroyed without being disabled are dropped.
        _flares.RemoveAll(f => f == null);

        int count = _flares.Count;
        var vertices = new Vector3[count * 4];
        var uv = new Vector2[count * 4];
        var colors = new Color32[count * 4];
        var triangles = new int[count * 6];
        Transform view = camera.transform;

        for (int i = 0; i < count; ++i)
        {
            SelsarioFlare flare = _flares[i];
            Vector3 position = flare.transform.position;
            Vector3 toCamera = view.position - position;
            float distance = toCamera.magnitude;
            toCamera = toCamera.normalized;

            // Fall-offs fade the whole colour, alpha included.
            Color color = flare.color;
            if (flare.angleFallOff)
            {
                color *= flare.GetAngleFallOff(Vector3.Dot(flare.transform.forward, toCamera));
            }
            if (flare.distanceFallOff)
            {
                color *= flare.GetDistanceFallOff(distance);
            }

            // zoffset pulls the quad toward the camera so it is not hidden by the car body.
            position += toCamera * flare.zoffset;
            Vector3 right = view.right * (flare.sizeX * flare.scale * 0.5f);
            Vector3 up = view.up * (flare.sizeY * flare.scale * 0.5f);

            vertices[i * 4 + 0] = position - right - up;
            vertices[i * 4 + 1] = position - right + up;
            vertices[i * 4 + 2] = position + right + up;
            vertices[i * 4 + 3] = position + right - up;

            uv[i * 4 + 0] = new Vector2(0.0f, 0.0f);
            uv[i * 4 + 1] = new Vector2(0.0f, 1.0f);
            uv[i * 4 + 2] = new Vector2(1.0f, 1.0f);
            uv[i * 4 + 3] = new Vector2(1.0f, 0.0f);

            for (int c = 0; c < 4; ++c)
            {
                colors[i * 4 + c] = color;
            }

            triangles[i * 6 + 0] = i * 4;
            triangles[i * 6 + 1] = i * 4 + 1;
            triangles[i * 6 + 2] = i * 4 + 2;
            triangles[i * 6 + 3] = i * 4;
            triangles[i * 6 + 4] = i * 4 + 2;
            triangles[i * 6 + 5] = i * 4 + 3;
        }

        // Cleared first so the old triangles never index past the new vertices.
        _mesh.Clear();
        _mesh.vertices = vertices;
        _mesh.uv = uv;
        _mesh.colors32 = colors;
        _mesh.triangles = triangles;
        // World-space vertices: a huge box keeps the mesh from being culled.
        _mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 1000000.0f);

        Graphics.DrawMesh(_mesh, Matrix4x4.identity, _material, 0, camera);
    }
}
