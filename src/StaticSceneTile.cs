/*
 * Holds one scenery tile's left and right meshes and its materials; Init takes the tile's length
 * and width from the left mesh's bounds.
 */
using UnityEngine;

public class StaticSceneTile : ScriptableObject
{
    public Mesh leftMesh { get { return _leftMesh; } }
    public Mesh rightMesh { get { return _rightMesh; } }
    public Material[] materials { get{ return _materials; } }
    public float length { get{ return _length; } }
    public float width { get { return _width; } }
    
    [SerializeField]
    [HideInInspector]
    private Mesh _leftMesh;
    [SerializeField]
    [HideInInspector]
    private Mesh _rightMesh;
    [SerializeField]
    [HideInInspector]
    private Material[] _materials;
    [SerializeField]
    [HideInInspector]
    public float _length;
    [SerializeField]
    [HideInInspector]
    public float _width;

    public void Init(Mesh leftMesh, Mesh rightMesh, Material[] materials)
    {
        _leftMesh = leftMesh;
        _rightMesh = rightMesh;
        _materials = materials;

        // The size is read before the bounds are replaced below, so length and width reflect the
        // real mesh. leftMesh must not be null.
        Bounds bounds = leftMesh.bounds;
        _length = bounds.size.z;
        _width = bounds.size.x;

        MakeAlwaysVisible(_leftMesh);
        MakeAlwaysVisible(_rightMesh);
    }

    /// <summary>
    /// Gives the shared mesh a huge box centred on the origin, so renderers using it are not culled
    /// by view bounds.
    /// </summary>
    private void MakeAlwaysVisible(Mesh mesh)
    {
        if (mesh != null)
        {
            mesh.bounds = new Bounds(Vector3.zero, new Vector3(10000.0f, 10000.0f, 10000.0f));
        }
    }
}
