using UnityEngine;

/// <summary>
/// Draws receiver meshes (road, landscape) once more with the shadow material, in the main camera.
/// </summary>
public class ShadowReceiver : SingletonMonoBehaviour<ShadowReceiver>
{
    [SerializeField]
    private Material _material;

    public void RenderShadowReceiver(Mesh mesh, Matrix4x4 matrix)
    {
        if (_material != null && mesh != null)
        {
            Graphics.DrawMesh(mesh, matrix, _material, gameObject.layer, Camera.main);
        }
    }
}
