/*
 * Draws speed lines: thin colored quads that fly from ahead of the camera toward its position.
 * OnEnable uses _settings to build fixed index and UV buffers, three meshes and a pool of
 * Elements, and OnDisable tears them down. Each frame, LateUpdate advances active stripes,
 * recycles finished ones and spawns new ones at a random rate. Then, for the main camera only,
 * OnCameraPreCull writes the active stripes into the shared scratch arrays and submits a mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class VfxAcceleration : SingletonMonoBehaviour<VfxAcceleration>
{
    [SerializeField] private Shader _shader;
    [SerializeField] private Texture _texture;
    [SerializeField] private bool _debugMode;

    [SerializeField] private VfxAccelerationAsset _settings;

    /// <summary>
    /// One stripe, stored as offsets from the camera position. It slides along direction from
    /// startPoint while currDistance grows from 0 to travelDistance.
    /// </summary>
    private class Element
    {
        public Vector3   startPoint;

        public Vector3   direction;

        public Vector3   tangent;

        public Color32   color;

        public float     length;

        public float     speed;

        public float     travelDistance;

        public float     currDistance;
    }

    /// <summary>
    /// Elements move between these lists but are created only in OnEnable, so active plus inactive
    /// always equals maxStripesCount.
    /// </summary>
    private List<Element>       _activeList;
    private List<Element>       _inactiveList;

    /// <summary>
    /// Seconds until the next spawn; it can go negative, which lets several stripes spawn in one
    /// frame.
    /// </summary>
    private float               _timeToNextEmit;
    private Camera              _mainCamera;
    private Mesh[]              _meshes = new Mesh[3];
    private Material            _material;
    private int                 _meshIndex;
    /// <summary>
    /// Four vertices per stripe, shared by all three meshes and rewritten on each draw.
    /// </summary>
    private Vector3[]           _scratchPositions;
    private Color32[]           _scratchColors;

    private struct PaletteSampleEntry
    {
        public Color32        color;
        public float          threshold;
    }

    /// <summary>
    /// Cumulative color thresholds in 0..1, built by ValidatePaletteSamples.
    /// </summary>
    private List<PaletteSampleEntry> _paletteSamples = new List<PaletteSampleEntry>();

    /// <summary>
    /// Unused quads put all four corners here, which gives zero-area triangles that draw nothing.
    /// </summary>
    private static Vector3 DummyPosition = Vector3.zero;

    /// <summary>
    /// Only gates spawning; stripes that are already active keep moving until they finish.
    /// </summary>
    public bool emissionEnabled { get; set; }

    protected override void OnEnable()
    {
        base.OnEnable();
        ValidatePaletteSamples();

        _mainCamera = Camera.main;
        _material = new Material(_shader);
        _material.mainTexture = _texture;

        // Two triangles per quad, (0,1,2) and (0,2,3) from its first vertex; for stripe 2 that
        // gives 8,9,10 and 8,10,11.
        int[]               triangles   = new int[_settings.maxStripesCount * 6];
        _scratchPositions               = new Vector3[_settings.maxStripesCount * 4];
        _scratchColors                  = new Color32[_settings.maxStripesCount * 4];
        Vector2[]           texcoords   = new Vector2[_settings.maxStripesCount * 4];
        
        for (int i = 0; i < _settings.maxStripesCount; ++i)
        {
            triangles[i * 6 + 0] = i * 4;
            triangles[i * 6 + 1] = i * 4 + 1;
            triangles[i * 6 + 2] = i * 4 + 2;
            triangles[i * 6 + 3] = i * 4;
            triangles[i * 6 + 4] = i * 4 + 2;
            triangles[i * 6 + 5] = i * 4 + 3;

            _scratchPositions[i * 4 + 0] = DummyPosition;
            _scratchPositions[i * 4 + 1] = DummyPosition;
            _scratchPositions[i * 4 + 2] = DummyPosition;
            _scratchPositions[i * 4 + 3] = DummyPosition;

            // u runs from the A end of a stripe to its B end, and v runs across its width.
            texcoords[i * 4 + 0] = new Vector2(0.0f, 0.0f);
            texcoords[i * 4 + 1] = new Vector2(0.0f, 1.0f);
            texcoords[i * 4 + 2] = new Vector2(1.0f, 1.0f);
            texcoords[i * 4 + 3] = new Vector2(1.0f, 0.0f);
        }

        for (int j = 0; j < _meshes.Length; ++j)
        {
            _meshes[j] = new Mesh();        
            _meshes[j].hideFlags = HideFlags.DontSave;
            _meshes[j].name = "VfxAcceleration" + j;
            _meshes[j].vertices = _scratchPositions;
            _meshes[j].uv = texcoords;
            _meshes[j].colors32 = _scratchColors;
            _meshes[j].triangles = triangles;
            // Bounds are a cube a million units on a side around the origin, because vertices hold
            // world positions near wherever the camera is.
            _meshes[j].bounds = new Bounds(Vector3.zero, Vector3.one * 1000000.0f);
        }

        _activeList = new List<Element>(_settings.maxStripesCount);
        _inactiveList = new List<Element>(_settings.maxStripesCount);

        for (int i = 0; i < _settings.maxStripesCount; ++i)
        {
            _inactiveList.Add(new Element());
        }

        // Starting at zero means the first LateUpdate with a positive deltaTime already spawns a
        // stripe.
        _timeToNextEmit = 0.0f;

        // Camera.main is read once above, so a later change of main camera is not followed.
        Camera.onPreCull += OnCameraPreCull;
    }

    protected override void OnDisable()
    {
        // Unsubscribing first keeps OnCameraPreCull from running against the lists that are nulled
        // below.
        Camera.onPreCull -= OnCameraPreCull;

        _activeList                 = null;
        _inactiveList               = null;
        _scratchPositions           = null;
        _scratchColors              = null;

        foreach (Mesh mesh in _meshes)
        {
            DestroyImmediate(mesh);
        }

        DestroyImmediate(_material);
        _mainCamera = null;

        base.OnDisable();
    }

    /// <summary>
    /// Divides running weight sums by the total; weights 1 and 3 give thresholds 0.25 and 1.0. If
    /// the total is zero, each threshold is 0/0, which is NaN, so SampleRandomColor falls through
    /// to the last color.
    /// </summary>
    private void ValidatePaletteSamples()
    {
        if (_settings == null)
        {
            return;
        }

        _paletteSamples.Clear();

        float weight = 0.0f;
        for (int i = 0; i < _settings.palette.Count; ++i)
        {
            weight += _settings.palette[i].weight;
        }

        float previous = 0.0f;
        for (int i = 0; i < _settings.palette.Count; ++i)
        {
            previous += _settings.palette[i].weight;
            _paletteSamples.Add(new PaletteSampleEntry
            {
                color = _settings.palette[i].color,
                threshold = previous / weight
            });
        }
    }

    /// <summary>
    /// Returns the color of the first threshold at or above a uniform t; with thresholds 0.25 and
    /// 1.0, t = 0.6 picks the second color. The last entry is returned without a comparison, so
    /// rounding in its threshold cannot skip it. An empty palette makes the index -1, and the list
    /// access throws.
    /// </summary>
    private Color SampleRandomColor()
    {
        float t = Random.Range(0.0f, 1.0f);

        for (int i =0; i < _paletteSamples.Count - 1; ++i)
        {
            if (t <= _paletteSamples[i].threshold)
            {
                return _paletteSamples[i].color;
            }
        }

        return _paletteSamples[_paletteSamples.Count - 1].color;
    }

    private void LateUpdate()
    {
        float deltaTime = Time.deltaTime;

        // i advances only when nothing is removed, because RemoveAt shifts the next element into
        // slot i.
        for (int i = 0; i < _activeList.Count; )
        {
            Element el = _activeList[i];

            el.currDistance += el.speed * deltaTime;
            if (el.currDistance > el.travelDistance)
            {
                _activeList.RemoveAt(i);
                _inactiveList.Add(el);
                continue;
            }

            ++i;
        }

        if (emissionEnabled || _debugMode)
        {
            _timeToNextEmit -= deltaTime;

            // Spawns until the timer is non-negative or the pool is empty. While the pool is empty
            // the timer keeps falling, so stripes spawn in a burst once some are freed.
            while (_timeToNextEmit < 0.0f && _inactiveList.Count > 0)
            {
                Element el = _inactiveList[_inactiveList.Count - 1];
                _inactiveList.RemoveAt(_inactiveList.Count - 1);
                _activeList.Add(el);

                // Start and end share this angle, so each stripe lies in a plane through the
                // forward axis. It runs from spawnRadius out at spawnDistance ahead to endRadius
                // out at zero forward offset.
                float circle            = Random.Range(0.0f, 2.0f * Mathf.PI);
                float circleCos         = Mathf.Cos(circle);
                float circleSin         = Mathf.Sin(circle);

                float spawnDistance     = Random.Range(_settings.spawnDistanceMin, _settings.spawnDistanceMax);
                float spawnRadius       = Random.Range(_settings.spawnRadiusMin, _settings.spawnRadiusMax);
                float endRadius         = Random.Range(_settings.endRadiusMin, _settings.endRadiusMax);
                Vector3 end             = (Vector3.right * circleCos + Vector3.up * circleSin) * endRadius;

                Vector3 start           = Vector3.forward * spawnDistance + (Vector3.right * circleCos + Vector3.up * circleSin) * spawnRadius;

                Vector3 dir             = end - start;
                el.startPoint           = start;
                el.direction            = dir.normalized;
                // (sin, -cos) is perpendicular to the radial (cos, sin), and the 0.5 factor makes
                // the quad's full width equal the sampled width.
                el.tangent              = (Vector3.right * circleSin - Vector3.up * circleCos) * Random.Range(_settings.widthMin, _settings.widthMax) * 0.5f;
                el.length               = Random.Range(_settings.lengthMin, _settings.lengthMax);
                el.speed                = Random.Range(_settings.speedMin, _settings.speedMax);
                // Travel is the path plus one stripe length, so the trailing end A also passes the
                // end point by a full length before the stripe is recycled.
                el.travelDistance       = el.length + dir.magnitude;
                el.currDistance         = 0.0f;
                el.color                = SampleRandomColor();

                // Adds an interval of 1/rate seconds; a rate of 20 gives 0.05.
                _timeToNextEmit += 1.0f / Random.Range(_settings.emitIntensityMin, _settings.emitIntensityMax);
            }
        }
    }

    private void OnCameraPreCull(Camera camera)
    {
        if (camera != _mainCamera)
        {
            return;
        }

        // Only the camera position is applied, not its rotation, so stripes stay aligned with the
        // world axes.
        Vector3 position = _mainCamera.transform.position;
        for (int i = 0; i < _activeList.Count; i++)
        {
            Element el = _activeList[i];

            Vector3 A = position + el.startPoint + el.currDistance * el.direction;
            Vector3 B = position + el.startPoint + (el.currDistance + el.length) * el.direction;

            _scratchPositions[i * 4 + 0] = A + el.tangent;
            _scratchPositions[i * 4 + 1] = A - el.tangent;
            _scratchPositions[i * 4 + 2] = B - el.tangent;
            _scratchPositions[i * 4 + 3] = B + el.tangent;

            _scratchColors[i * 4 + 0] = el.color;
            _scratchColors[i * 4 + 1] = el.color;
            _scratchColors[i * 4 + 2] = el.color;
            _scratchColors[i * 4 + 3] = el.color;
        }
        // Quads past the active count are collapsed; their leftover colors do not matter because
        // they have no area.
        for (int i = _activeList.Count; i < _settings.maxStripesCount; ++i)
        {
            _scratchPositions[i * 4 + 0] = DummyPosition;
            _scratchPositions[i * 4 + 1] = DummyPosition;
            _scratchPositions[i * 4 + 2] = DummyPosition;
            _scratchPositions[i * 4 + 3] = DummyPosition;
        }
        
        Mesh mesh = _meshes[_meshIndex];
        // Cycles 0, 1, 2, 0, so each mesh is rewritten only on every third draw.
        _meshIndex = ++_meshIndex % _meshes.Length;

        mesh.vertices = _scratchPositions;
        mesh.colors32 = _scratchColors;

        // Identity matrix because the vertices already hold world positions; passing the camera
        // restricts the draw to it, on layer 0.
        Graphics.DrawMesh(mesh, Matrix4x4.identity, _material, 0, _mainCamera);
    }
}
