/*
 * Builds and draws flat ground strips on both sides of the road, three per side, using the road's
 * tessellation along z. ValidateMesh asks RoadRenderer for that tessellation, sizes the arrays for
 * six strips and has FillStripe write each strip's slice of vertices, UVs and triangle indices.
 * During play the mesh is built once in Start; in the editor it is rebuilt every frame. LateUpdate
 * moves the mesh in whole tile steps with the camera and passes it to ShadowReceiver. Play mode
 * draws with a copy of the assigned material, and edit mode draws with the asset itself.
 */
using System;
using UnityEngine;

[ExecuteInEditMode]
public class LandscapeRenderer : SingletonMonoBehaviour<LandscapeRenderer>
{
    [SerializeField] private Material material;

    private Material _material;
    private MeshFilter _meshFilter;
    private MeshRenderer _meshRenderer;
    private Mesh _mesh;

    [SerializeField]
    private float stripeWidth = 5.0f;

    [SerializeField]
    private int horzStripePeriod = 9;

    [SerializeField, Range(0, 1)]
    private float horzStripeContrast = 0.1f;

    void Awake()
    {
        _meshFilter = GameObjectUtils.GetOrAddComponent<MeshFilter>(gameObject);
        _meshRenderer = GameObjectUtils.GetOrAddComponent<MeshRenderer>(gameObject);

        // In play mode the renderer gets its own copy, so OnDestroy can free that copy without
        // touching the asset.
        if (Application.isPlaying)
        {
            _material = Instantiate(material);
        }
        else
        {
            _material = material;
        }
    }

    private void OnDestroy()
    {
        // Only the play-mode copy is destroyed; in edit mode _material is the asset itself.
        if (Application.isPlaying)
        {
            DestroyImmediate(_material);
        }
        // The mesh is made at run time and never saved, in either mode.
        if (_mesh != null)
        {
            DestroyImmediate(_mesh);
        }
    }

    private void Start()
    {
        ValidateMesh();
    }

    private void LateUpdate()
    {
        if (Camera.main == null)
        {
            return;
        }

        // In the editor the mesh is rebuilt every frame, so changes to stripeWidth, the stripe
        // pattern or the road show at once.
        if (!Application.isPlaying)
        {
            ValidateMesh();
        }

        Vector3 camera = Camera.main.transform.position;
        float tileHeight = RoadRenderer.instance.tileHeight;

        // Snaps to a whole tile: camera z 27 with tileHeight 10 gives z 20, so the mesh moves in
        // tile steps, not smoothly.
        transform.position = new Vector3(0, 0, Mathf.Floor(camera.z / tileHeight) * tileHeight);

        if (ShadowReceiver.instance != null)
        {
            ShadowReceiver.instance.RenderShadowReceiver(_mesh, transform.localToWorldMatrix);
        }
    }

    private void ValidateMesh()
    {
        // Each rebuild frees the previous mesh first, because meshes made in code are not freed
        // along with their references.
        if (_mesh != null)
        {
            DestroyImmediate(_mesh);
        }

        _mesh = new Mesh();
        _mesh.name = "landscape";
        _mesh.hideFlags = HideFlags.DontSave;

        RoadRenderer.TesselationInfo info = RoadRenderer.instance.GetTesselationInfo();
        // Six strips, each with two vertex columns of subDivCount + 1 rows. With subDivCount 10
        // that is 12 * 11 = 132 vertices and 3 * 2 * 6 * 10 = 360 triangle indices, which is two
        // triangles per row gap per strip.
        int numVerts = 12 * (info.subDivCount + 1);
        int numTriangles = 3 * 2 * 6 * info.subDivCount;

        Vector3[] vertices = new Vector3[numVerts];
        Vector2[] texcoord = new Vector2[numVerts];
        int[] triangles = new int[numTriangles];

        // Strips 0 to 2 run outward from the road's left edge: two stripeWidth strips next to the
        // road and one reaching 1000 units out. Strips 3 to 5 mirror them on the right. With xLeft
        // -4 and stripeWidth 5, the left strips span -1004 to -14, -14 to -9 and -9 to -4.
        FillStripe(ref info, 0, info.xLeft - 1000, info.xLeft - stripeWidth * 2, vertices, texcoord, triangles);
        FillStripe(ref info, 1, info.xLeft - stripeWidth * 2, info.xLeft - stripeWidth, vertices, texcoord, triangles);
        FillStripe(ref info, 2, info.xLeft - stripeWidth, info.xLeft, vertices, texcoord, triangles);
        
        FillStripe(ref info, 3, info.xRight, info.xRight + stripeWidth, vertices, texcoord, triangles);
        FillStripe(ref info, 4, info.xRight + stripeWidth, info.xRight + stripeWidth * 2, vertices, texcoord, triangles);
        FillStripe(ref info, 5, info.xRight + stripeWidth * 2, info.xRight + 1000, vertices, texcoord, triangles);

        _mesh.vertices = vertices;
        _mesh.uv = texcoord;
        _mesh.triangles = triangles;
        _meshFilter.sharedMesh = _mesh;
        _meshRenderer.sharedMaterial = _material;
    }

    private void FillStripe(ref RoadRenderer.TesselationInfo info, int stripeIndex, float xLeft, float xRight, Vector3[] vertices, Vector2[] texcoord, int[] triangles)
    {
        // Each strip owns a fixed slice of the shared arrays: 2 * (subDivCount + 1) vertices and 6
        // * subDivCount indices, offset by its index.
        int vertBase = 2 * (info.subDivCount + 1) * stripeIndex;
        int triBase = 6 * info.subDivCount * stripeIndex;
        float horzLight = 1 - horzStripeContrast;
        float horzDark = 1;
        // Integer division: a period of 9 gives a half period of 4, so rows 0 to 3 of every 9 get
        // u = 1 - contrast and rows 4 to 8 get u = 1.
        int horzHalfPeriod = horzStripePeriod / 2;
        // v is the strip index, 0 to 5, and is the same for every vertex of the strip; u carries
        // the row pattern along z.
        float vertStepU = stripeIndex;

        for (int i = 0; i < info.subDivCount + 1; i++)
        {
            int vert = vertBase + i * 2;
            // Row i lies at y 0 and z = zBase + i * zStep, taken from the road's tessellation
            // info.
            vertices[vert    ] = new Vector3(xLeft, 0, info.zBase + i * info.zStep);
            vertices[vert + 1] = new Vector3(xRight, 0, info.zBase + i * info.zStep);

            float horzStepU = (i % horzStripePeriod) < horzHalfPeriod ? horzLight : horzDark;
            texcoord[vert    ] = new Vector2(horzStepU, vertStepU);
            texcoord[vert + 1] = new Vector2(horzStepU, vertStepU);
        }

        for (int i = 0; i < info.subDivCount; i++)
        {
            int tri = triBase + i * 6;

            int vert = vertBase + i * 2;
            // Two triangles cover the quad between rows i and i + 1: (left i, left i+1, right i)
            // and (right i, left i+1, right i+1).
            triangles[tri    ] = vert;
            triangles[tri + 1] = vert + 2;
            triangles[tri + 2] = vert + 1;

            triangles[tri + 3] = vert + 1;
            triangles[tri + 4] = vert + 2;
            triangles[tri + 5] = vert + 3;
        }
    }
}
