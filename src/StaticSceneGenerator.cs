/*
 * Streams endless scenery tiles along the z axis on both sides of the main camera. A fixed set of
 * mesh renderers is made in Awake and reused. Each frame, for each side, tiles that ended more
 * than killDistance behind the camera give their renderer back to the free list, and random
 * library tiles are appended until that side reaches spawnDistance ahead of the camera. Left tiles
 * sit at -xOffset and use the tile's left mesh; right tiles sit at +xOffset and use its right
 * mesh.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticSceneGenerator : SingletonMonoBehaviour<StaticSceneGenerator>
{
    [SerializeField]
    private StaticSceneTileLibrary tileLibrary;
    [SerializeField]
    private float xOffset = 10.0f;
    [SerializeField]
    private float spawnDistance = 500.0f;
    [SerializeField]
    private float killDistance = 10.0f;
    /// <summary>
    /// The pool must cover both sides' live tiles, because taking from an empty inactiveRenderers
    /// list throws.
    /// </summary>
    [SerializeField]
    private int renderersCount = 200;
    private List<SegmentRenderer> inactiveRenderers = new List<SegmentRenderer>();

    private struct SegmentRenderer
    {
        public MeshFilter meshFilter;
        public MeshRenderer meshRenderer;
        public GameObject gameObject;
    }

    /// <summary>
    /// zOffset is where the side's next tile starts, and segments are kept in increasing z, oldest
    /// first.
    /// </summary>
    private class Side
    {
        public float zOffset = 0.0f;
        public List<Segment> segments = new List<Segment>();
    }

    private Side[] _sides = { new Side(), new Side() };

    private Side leftSide
    { get { return _sides[0]; } }

    private Side rightSide
    { get { return _sides[1]; } }

    /// <summary>
    /// Frees every renderer, restarts both sides at z 0 and refills them at once from the current
    /// camera position.
    /// </summary>
    public void Reset()
    {
        foreach (Side s in _sides)
        {
            foreach (Segment seg in s.segments)
            {
                seg.renderer.meshRenderer.enabled = false;
                inactiveRenderers.Add(seg.renderer);
            }
            s.segments.Clear();
            s.zOffset = 0.0f;
        }
        Process();
    }

    private struct Segment
    {
        public StaticSceneTile tileData;
        public SegmentRenderer renderer;
        public float zOffset;
    }

    private void Awake()
    {
        for (int i = 0; i < renderersCount; ++i)
        {
            SegmentRenderer sr = new SegmentRenderer();

            sr.gameObject = new GameObject();
            sr.gameObject.name = "StaticSceneSegment";
            sr.meshFilter = sr.gameObject.AddComponent<MeshFilter>();

            sr.meshRenderer = sr.gameObject.AddComponent<MeshRenderer>();
            sr.meshRenderer.enabled = false;

            sr.gameObject.transform.parent = transform;
            inactiveRenderers.Add(sr);
        }
    }

    private void Start()
    {
        Reset();
    }

    private void LateUpdate()
    {
        Process();
    }

    private void Process()
    {        
        if (Camera.main == null)
        {
            return;
        }
        
        float camZ = Camera.main.transform.position.z;
        for (int sn = 0; sn < _sides.Length; ++sn)
        {
            Side side = _sides[sn];
            bool leftSide = sn == 0;
            //remove old segments
            {
                int i = 0;
                while (i < side.segments.Count)
                {
                    // Only the front of the list is checked, and the loop stops at the first tile
                    // still in range, which relies on z order. For example, with camZ 100 and
                    // killDistance 10, a tile at 70 of length 15 ends at 85, below 90, and is
                    // removed; the next tile, at 85, ends at 100 and stays.
                    if (camZ - killDistance > side.segments[i].zOffset + side.segments[i].tileData.length)
                    {
                        Segment s = side.segments[i];
                        s.renderer.meshRenderer.enabled = false;
                        inactiveRenderers.Add(side.segments[i].renderer);
                        side.segments.RemoveAt(i);
                    }
                    else
                    {
                        break;
                    }
                }
            }

            //add new segments
            while (side.zOffset < camZ + spawnDistance)
            {
                // Takes the first free renderer; this throws if all renderersCount renderers are
                // in use.
                SegmentRenderer r = inactiveRenderers[0];
                inactiveRenderers.RemoveAt(0);

                StaticSceneTile tile = tileLibrary.tiles[Random.Range(0, tileLibrary.tiles.Length)];
                Segment s = new Segment
                {
                    zOffset = side.zOffset,
                    tileData = tile,
                    renderer = r
                };
                side.segments.Add(s);

                r.gameObject.transform.position = leftSide ?
                    new Vector3(-xOffset, 0.0f, side.zOffset) : new Vector3(xOffset, 0.0f, side.zOffset);
                r.meshFilter.sharedMesh = leftSide ? tile.leftMesh : tile.rightMesh;
                r.meshRenderer.sharedMaterials = tile.materials;
                r.meshRenderer.enabled = true;

                // Tiles abut end to end. For example, with camZ 0, spawnDistance 500 and tiles of
                // length 50, each side gets ten tiles and ends with zOffset 500.
                side.zOffset += tile.length;
            }
        }
    }
}
