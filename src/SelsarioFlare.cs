/*
 * Holds a flare's color, size and fade settings, and registers itself with SelsarioFlareBatch
 * while enabled. The two fall-off methods turn a viewing cosine or a distance into a weight from 0
 * to 1, caching the linear coefficients until the limits change. Selecting the flare draws its
 * angle range as a fan mesh.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SelsarioFlare : MonoBehaviour
{
	public Color color = Color.white;
	
	[Range(0,1)]
	public float sizeX = 1.0f;

	[Range(0,1)]
	public float sizeY = 1.0f;

	[Range(0,10)]
	public float scale = 1.0f;

	[Range(0,1)]
	public float zoffset = 0.0f;
    
    public bool angleFallOff = false;
	
    [SerializeField]
    [Range(0, 180)]
    public float angleFallOffBegin = 45.0f;

	[Range(0,180)]
	[SerializeField]
	public float angleFallOffEnd = 90.0f;

	public bool distanceFallOff = false;
	public float distanceFallOffBegin = 100.0f;
	public float distanceFallOffEnd = 200.0f;

	float _angleFallOffBeginPrev;
	float _angleFallOffEndPrev;
	float _angleFallOffScale;
	float _angleFallOffOffset;

	float _distanceFallOffBeginPrev;
	float _distanceFallOffEndPrev;
	float _distanceFallOffScale;
	float _distanceFallOffOffset;

    /// <summary>
    /// Maps dot linearly so that the cosine of angleFallOffBegin gives 1 and the cosine of
    /// angleFallOffEnd gives 0, then clamps to 0..1. With 45 and 90 degrees the scale is about
    /// 1.414 and the offset 0, so a dot of 0.5 yields about 0.707.
    /// </summary>
    public float GetAngleFallOff(float dot)
	{
		if (_angleFallOffBeginPrev != angleFallOffBegin||
			_angleFallOffEndPrev != angleFallOffEnd)
		{
			var b = Mathf.Cos(Mathf.Deg2Rad * angleFallOffBegin);
			var e = Mathf.Cos(Mathf.Deg2Rad * angleFallOffEnd);
			var i = 1.0f / (e - b);

			_angleFallOffScale = -i;
			_angleFallOffOffset = 1.0f + b * i;
			
			_angleFallOffBeginPrev = angleFallOffBegin;
			_angleFallOffEndPrev = angleFallOffEnd;
		}

		var d = dot * _angleFallOffScale + _angleFallOffOffset;
		d = d < 0.0f? 0.0f : d;
		d = d > 1.0f? 1.0f : d;

		return d;
	}

	/// <summary>
	/// Linear fade from 1 at distanceFallOffBegin to 0 at distanceFallOffEnd, clamped to 0..1. With
	/// 100 and 200 the scale is -0.01 and the offset 2, so a distance of 150 yields 0.5.
	/// </summary>
	public float GetDistanceFallOff(float distance)
	{
		if (_distanceFallOffBeginPrev != distanceFallOffBegin||
			_distanceFallOffEndPrev != distanceFallOffEnd)
		{
			var i = 1.0f / (distanceFallOffEnd - distanceFallOffBegin);
			_distanceFallOffScale = -i;
			_distanceFallOffOffset = 1.0f + distanceFallOffBegin * i;
			
			_distanceFallOffBeginPrev = distanceFallOffBegin;
			_distanceFallOffEndPrev = distanceFallOffEnd;
		}

		var d = distance * _distanceFallOffScale + _distanceFallOffOffset;
		d = d < 0.0f? 0.0f : d;
		d = d > 1.0f? 1.0f : d;

		return d;
	}

    /// <summary>
    /// ExecuteInEditMode makes OnEnable and OnDisable run in the editor too, so the batch tracks
    /// flares outside play mode as well.
    /// </summary>
    void OnEnable()
    {
        SelsarioFlareBatch.AddFlare(this);
    }

    void OnDisable()
    {
        SelsarioFlareBatch.RemoveFlare(this);
    }

	void OnDrawGizmos()
	{
		Gizmos.color = color;
		Gizmos.DrawSphere(transform.position, 0.1f);

		Gizmos.color = Color.white;
		Gizmos.DrawRay(transform.position, transform.forward * 0.5f);
	}

    /// <summary>
    /// One mesh is shared by every flare and rebuilt on each selected draw; DontSave keeps it out
    /// of saved scenes.
    /// </summary>
    static Mesh GizmoMesh = null;

	void OnDrawGizmosSelected()
	{
		Gizmos.color = color;
		Gizmos.DrawSphere(transform.position, 0.1f);

		Gizmos.color = Color.white;
		Gizmos.DrawRay(transform.position, transform.forward);

		if (angleFallOff)
		{
			if (GizmoMesh == null)
			{
				GizmoMesh = new Mesh();
				GizmoMesh.name = "SelsarioFlareGizmoMesh";
				GizmoMesh.hideFlags = HideFlags.DontSave;
			}
			else
			{
				GizmoMesh.Clear();
			}

			// Vertex 0 is the apex. It is followed by 128 points on each side of forward, along a
			// unit arc from the begin angle to the end angle.
			Vector3[] vertices = new Vector3[2 * 128 + 1];
			Vector3[] normals = new Vector3[vertices.Length];

			vertices[0] = transform.position;
			normals[0] = Vector3.forward;

			for (int i = 0; i < 128; i++)
			{
				float f0 = (float)i / (128-1);
				float a = angleFallOffBegin + f0 * (angleFallOffEnd - angleFallOffBegin);

				float cos = Mathf.Cos(a * Mathf.Deg2Rad);
				float sin = Mathf.Sin(a * Mathf.Deg2Rad);
				vertices[i + 1] = transform.position + transform.forward * cos + transform.right * sin;
				normals[i + 1] = Vector3.forward;

				vertices[128 + i + 1] = transform.position + transform.forward * cos - transform.right * sin;
				normals[128 + i + 1] = Vector3.forward;
			}

			// Each side is a fan of 127 triangles from the apex. The second side lists its
			// vertices in reverse because it mirrors the first, so both halves wind the same way.
			int[] indices = new int[127 * 2 * 3];
			for (int i = 0; i < 128 - 1; i++)
			{
				indices[0 + i * 3 + 0] = 0;
				indices[0 + i * 3 + 1] = i + 1;
				indices[0 + i * 3 + 2] = i + 2;

				indices[(128 - 1) * 3 + i * 3 + 0] = 0;
				indices[(128 - 1) * 3 + i * 3 + 1] = 128 + 1 + i + 1;
				indices[(128 - 1) * 3 + i * 3 + 2] = 128 + 1 + i;
			}

			GizmoMesh.vertices = vertices;
			GizmoMesh.normals = normals;
			GizmoMesh.triangles = indices;

			Gizmos.DrawMesh(GizmoMesh);
		}
	}
}
