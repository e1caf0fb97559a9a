/*
 * Holds the outline color that CarRenderer multiplies by its tint for the outline mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarOutlineRenderer : MonoBehaviour
{
    [SerializeField]
    private Color _color = new Color(0, 0, 0, 0.5f);

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }
}
