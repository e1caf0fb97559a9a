/*
 * Builds a flat strip mesh from visibleDistanceBack behind to visibleDistanceFront ahead, with the
 * texture repeating once per tile. Each frame the strip snaps to the camera's z in whole tiles,
 * and a global "CurveConst" vector with the player's z and curveFactor is published. In edit mode
 * the mesh is rebuilt every frame. GetTesselationInfo also sets _tileHeight, which the snapping
 * divides by, so ValidateRoadMesh has to run first, as Start does.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RoadRenderer : SingletonMonoBehaviour<RoadRenderer>
{
    public struct TesselationInfo
    {
        public int subDivCount;
        public float zBase;
        public float zStep;
        public float xLeft;
        public float xRight;
        public float vStep;
    }

    public Texture2D roadTexture
    {
        get
        {
            if (roadMaterial != null)
                return roadMaterial.mainTexture as Texture2D;
            return null;
        }
    }

    public float tileHeight
    {
        get { return _tileHeight; }
    }

    [SerializeField]
    Material roadMaterial;

    [SerializeField]
    float visibleDistanceFront = 100f;
    [SerializeField]
    float visibleDistanceBack = 10f;

    [SerializeField]
    int subDivCount = 100;

    [Range(0f, 0.001f)]
    [SerializeField]
    float curveFactor = 0.001f;

    [SerializeField]
    float tileWidth;

    Mesh _roadMesh;
    MeshFilter _meshFilter;
    MeshRenderer _meshRenderer;

    float _tileHeight;

    public RoadRenderer.TesselationInfo GetTesselationInfo()
    {
        // The tile height keeps the texture's aspect ratio: a tileWidth of 10 and a 256x512
        // texture give 20. A material without a Texture2D throws here.
        _tileHeight = tileWidth * roadTexture.height / roadTexture.width;

        var visibleDistance = visibleDistanceFront + visibleDistanceBack;
        // Example: 100 + 10 = 110, and 110 / 20 = 5.5 rounds up to 6 tiles. With 100 subdivisions
        // that gives vStep 0.06 and zStep 1.2, so the strip spans z -10 to 110.
        var tileCount = Mathf.CeilToInt(visibleDistance / _tileHeight);

        var info = new RoadRenderer.TesselationInfo();
        info.vStep = (float)tileCount / subDivCount;
        info.subDivCount = subDivCount;
        info.zBase = -this.visibleDistanceBack;
        info.zStep = this._tileHeight * tileCount / subDivCount;
        info.xLeft = -tileWidth * .5f;
        info.xRight = tileWidth * .5f;
        return info;
    }

    void Awake()
    {
        _meshFilter = this.gameObject.GetOrAddComponent<MeshFilter>();
        _meshRenderer = this.gameObject.GetOrAddComponent<MeshRenderer>();
    }

    void Start()
    {
        this.ValidateRoadMesh();
    }

    void LateUpdate()
    {
        if (Camera.main == null)
            return;

        if (!Application.isPlaying)
        {
            this.ValidateRoadMesh();
        }

        if (GamePlay.playerCar != null)
        {
            // x is the reference z for the curve and y its strength. Without a player car the
            // reference falls back to 0.
            Shader.SetGlobalVector(
                "CurveConst",
                new Vector4(GamePlay.playerCar.transform.position.z, curveFactor, 0f, 0f)
            );
        }
        else
        {
            Shader.SetGlobalVector(
                "CurveConst",
                new Vector4(0f, curveFactor, 0f, 0f)
            );
        }
        var cameraPosition = Camera.main.transform.position;
        // Moving in whole tiles keeps the texture from sliding: a camera z of 47 with tile height
        // 20 gives floor(2.35) * 20 = 40.
        transform.position = new Vector3(0, 0, Mathf.Floor(cameraPosition.z / _tileHeight) * _tileHeight);

        if (ShadowReceiver.instance != null)
        {
            ShadowReceiver.instance.RenderShadowReceiver(_roadMesh, transform.localToWorldMatrix);
        }
    }


    void ValidateRoadMesh()
    {
        // The old mesh is destroyed first so repeated edit-mode rebuilds don't pile up meshes.
        // DontSave keeps the generated mesh out of saved scenes.
        if (_roadMesh != null)
        {
            DestroyImmediate(_roadMesh);
        }
        _roadMesh = new Mesh();
        _roadMesh.name = "road.segment";
        _roadMesh.hideFlags = HideFlags.DontSave;
        // There are subDivCount + 1 rows with a left and a right vertex each, and six indices per
        // quad between rows.
        var verts = new Vector3[2 * (subDivCount + 1)];
        var uvs = new Vector2[2 * (subDivCount + 1)];
        var tris = new int[6 * subDivCount];
        var info = this.GetTesselationInfo();
        for (var i = 0; i < info.subDivCount + 1; ++i)
        {
            verts[i * 2] = (new Vector3(-tileWidth * .5f, 0, info.zBase + i * info.zStep));
            verts[i * 2 + 1] = (new Vector3(tileWidth * .5f, 0, info.zBase + i * info.zStep));
            // u runs from 0 at the left edge to 1 at the right, and v climbs by vStep per row to
            // reach tileCount at the far end.
            uvs[i * 2] = (new Vector2(0, i * info.vStep));
            uvs[i * 2 + 1] = (new Vector2(1, i * info.vStep));
        }
        for (var i = 0; i < info.subDivCount; ++i)
        {
            // Quad i is two triangles, (2i, 2i+2, 2i+1) and (2i+1, 2i+2, 2i+3), which join rows i
            // and i+1.
            tris[i * 6 + 0] = (i * 2 + 0);
            tris[i * 6 + 1] = (i * 2 + 2);
            tris[i * 6 + 2] = (i * 2 + 1);
            tris[i * 6 + 3] = (i * 2 + 1);
            tris[i * 6 + 4] = (i * 2 + 2);
            tris[i * 6 + 5] = (i * 2 + 3);
        }
        _roadMesh.vertices = verts;
        _roadMesh.uv = uvs;
        _roadMesh.triangles = tris;

        _meshFilter.sharedMesh = _roadMesh;
        _meshRenderer.sharedMaterial = roadMaterial;
    }
}
