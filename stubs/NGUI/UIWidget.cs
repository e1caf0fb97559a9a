// Stand-in for the NGUI asset: UIWidget, a rectangle (centre pivot) with colour and alpha.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public float alpha
	{
		get { return color.a; }
		set { color.a = value; }
	}

	// Bottom-left, top-left, top-right, bottom-right, in world space.
	public Vector3[] worldCorners
	{
		get
		{
			float x = width * 0.5f, y = height * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(-x, -y, 0f)), t.TransformPoint(new Vector3(-x, y, 0f)),
				t.TransformPoint(new Vector3(x, y, 0f)), t.TransformPoint(new Vector3(x, -y, 0f)) };
		}
	}

	// The widget's own rectangle in its local space.
	public Bounds CalculateBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(width, height, 0f));
	}
}
