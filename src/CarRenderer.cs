/*
 * Feeds a car shader its per-camera matrices and colors through one MaterialPropertyBlock. When a
 * camera is about to draw the object, OnWillRenderObject builds a body matrix from the view matrix
 * times local-to-world. It also builds four wheel matrices that add each wheel's local transform
 * and a spin by wheelsAngle. These matrices and the colors go to the car mesh and, when one was
 * found in OnEnable, to an outline mesh. Two hand-written affine multiplies build the matrices,
 * and ExecuteInEditMode makes all of this run in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CarRenderer : MonoBehaviour
{
    [SerializeField]
    private Color _color = new Color(0, 0, 0, 1);

    /// <summary>
    /// Multiplies the outline color. The default white leaves it unchanged.
    /// </summary>
    private Color _colorTint = new Color(1, 1, 1, 1);

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Color colorTint
    {
        get { return _colorTint; }
        set { _colorTint = value; }
    }

    /// <summary>
    /// Angle in radians, passed straight to Cos and Sin.
    /// </summary>
    private float _wheelsAngle;
    public float wheelsAngle
    {
        get { return _wheelsAngle; }
        set { _wheelsAngle = value; }
    }

    /// <summary>
    /// One array shared by all instances. Slot 0 holds the body matrix and slots 1 to 4 the wheels.
    /// Each call copies the matrices into the property block before it returns, since Matrix4x4 is
    /// a struct passed by value.
    /// </summary>
    private static Matrix4x4[] scratch = new Matrix4x4[1 + 4];

    private MeshRenderer carMeshRenderer;
    private MeshRenderer carOutlineMeshRenderer;
    private CarOutlineRenderer carOutlineRenderer;
    private MaterialPropertyBlock properties;

    [SerializeField]
    private Matrix4x4[] wheelsLocalTransforms = new Matrix4x4[4];
    
    public void SetWheelsLocalTransforms(Matrix4x4[] transforms)
    {
        // Copies as many entries as this array holds, which is 4 by default. Shorter input throws,
        // and extra entries are ignored.
        for (int i = 0; i < wheelsLocalTransforms.Length; ++i)
        {
            wheelsLocalTransforms[i] = transforms[i];
        }
    }

    void OnEnable()
    {
        properties = new MaterialPropertyBlock();
        carMeshRenderer = GetComponent<MeshRenderer>();
        if (transform.parent != null)
        {
            // The search starts at the parent and includes inactive objects, so the outline can be
            // a sibling.
            carOutlineRenderer = transform.parent.GetComponentInChildren<CarOutlineRenderer>(true);
            if (carOutlineRenderer != null)
            {
                carOutlineMeshRenderer = carOutlineRenderer.GetComponent<MeshRenderer>();   
            }
        }

    }

    void OnDisable()
    {
        // OnWillRenderObject checks these for null, so a call after disabling writes nothing.
        carMeshRenderer = null;
        carOutlineMeshRenderer = null;
        properties = null;
    }


    void OnWillRenderObject()
    {
        // Camera.current is the camera drawing now, so each camera gets its own view-space
        // matrices.
        var matrix_V = Camera.current.worldToCameraMatrix;
        var matrix_M = transform.localToWorldMatrix;

        var wheelsAngleCos = Mathf.Cos(_wheelsAngle);
        var wheelsAngleSin = Mathf.Sin(_wheelsAngle);

		MultiplyMatrices(ref scratch[0], ref matrix_V, ref matrix_M);
        // Wheel matrix is V * M * wheel local transform * spin.
        MultiplyMatrices(ref scratch[1], ref matrix_V, ref matrix_M, ref wheelsLocalTransforms[0], wheelsAngleCos, wheelsAngleSin);
        MultiplyMatrices(ref scratch[2], ref matrix_V, ref matrix_M, ref wheelsLocalTransforms[1], wheelsAngleCos, wheelsAngleSin);
        MultiplyMatrices(ref scratch[3], ref matrix_V, ref matrix_M, ref wheelsLocalTransforms[2], wheelsAngleCos, wheelsAngleSin);
        MultiplyMatrices(ref scratch[4], ref matrix_V, ref matrix_M, ref wheelsLocalTransforms[3], wheelsAngleCos, wheelsAngleSin);

        // set transform matrix to renderer
		
        if (properties != null)
        {
            // Clearing drops values left over from the previous camera.
            properties.Clear();
            properties.SetMatrix(Snid.inst.l2v0, scratch[0]);
            properties.SetMatrix(Snid.inst.l2v1, scratch[1]);
            properties.SetMatrix(Snid.inst.l2v2, scratch[2]);
            properties.SetMatrix(Snid.inst.l2v3, scratch[3]);
            properties.SetMatrix(Snid.inst.l2v4, scratch[4]);
			properties.SetColor(Snid.inst.ColorTint, _colorTint);
            
            // set color
            if(carMeshRenderer != null)
            {
				properties.SetColor(Snid.inst.Color, _color);
                carMeshRenderer.SetPropertyBlock(properties);
            }
            
            if (carOutlineMeshRenderer != null)
            {
				// The car's renderer has already taken the block's values, so replacing Color here
				// only changes the outline. The outline gets its color times the tint, so
				// (0,0,0,0.5) with a white tint stays half-transparent black.
				properties.SetColor(Snid.inst.Color, carOutlineRenderer.color * _colorTint);
                carOutlineMeshRenderer.SetPropertyBlock(properties);
            }
        }
    }

    /// <summary>
    /// Affine product m1 * m2 that treats both bottom rows as (0,0,0,1). The upper 3x3 is the plain
    /// product, the translation is m1's 3x3 times m2's translation plus m1's translation, and the
    /// bottom row is forced. result must not be the same variable as m1 or m2, because its fields
    /// are overwritten while theirs are still being read.
    /// </summary>
    private static void MultiplyMatrices(ref Matrix4x4 result, ref Matrix4x4 m1, ref Matrix4x4 m2)
    {
        result.m00 = m1.m00 * m2.m00 + m1.m01 * m2.m10 + m1.m02 * m2.m20 + 0 * 0;
        result.m01 = m1.m00 * m2.m01 + m1.m01 * m2.m11 + m1.m02 * m2.m21 + 0 * 0;
        result.m02 = m1.m00 * m2.m02 + m1.m01 * m2.m12 + m1.m02 * m2.m22 + 0 * 0;
        result.m03 = m1.m00 * m2.m03 + m1.m01 * m2.m13 + m1.m02 * m2.m23 + m1.m03;
        result.m10 = m1.m10 * m2.m00 + m1.m11 * m2.m10 + m1.m12 * m2.m20 + 0 * 0;
        result.m11 = m1.m10 * m2.m01 + m1.m11 * m2.m11 + m1.m12 * m2.m21 + 0 * 0;
        result.m12 = m1.m10 * m2.m02 + m1.m11 * m2.m12 + m1.m12 * m2.m22 + 0 * 0;
        result.m13 = m1.m10 * m2.m03 + m1.m11 * m2.m13 + m1.m12 * m2.m23 + m1.m13;
        result.m20 = m1.m20 * m2.m00 + m1.m21 * m2.m10 + m1.m22 * m2.m20 + 0 * 0;
        result.m21 = m1.m20 * m2.m01 + m1.m21 * m2.m11 + m1.m22 * m2.m21 + 0 * 0;
        result.m22 = m1.m20 * m2.m02 + m1.m21 * m2.m12 + m1.m22 * m2.m22 + 0 * 0;
        result.m23 = m1.m20 * m2.m03 + m1.m21 * m2.m13 + m1.m22 * m2.m23 + m1.m23;
        result.m30 = 0;
        result.m31 = 0;
        result.m32 = 0;
        result.m33 = 1;
    }

    private static void MultiplyMatrices(ref Matrix4x4 result, ref Matrix4x4 m1, ref Matrix4x4 m2, ref Matrix4x4 m3, float cos, float sin)
    {
	    // First the same affine m1 * m2, held in locals so result may be written later without
	    // harm.
	    var i00 = m1.m00 * m2.m00 + m1.m01 * m2.m10 + m1.m02 * m2.m20 + 0 * 0;
	    var i01 = m1.m00 * m2.m01 + m1.m01 * m2.m11 + m1.m02 * m2.m21 + 0 * 0;
	    var i02 = m1.m00 * m2.m02 + m1.m01 * m2.m12 + m1.m02 * m2.m22 + 0 * 0;
	    var i03 = m1.m00 * m2.m03 + m1.m01 * m2.m13 + m1.m02 * m2.m23 + m1.m03;
	    var i10 = m1.m10 * m2.m00 + m1.m11 * m2.m10 + m1.m12 * m2.m20 + 0 * 0;
	    var i11 = m1.m10 * m2.m01 + m1.m11 * m2.m11 + m1.m12 * m2.m21 + 0 * 0;
	    var i12 = m1.m10 * m2.m02 + m1.m11 * m2.m12 + m1.m12 * m2.m22 + 0 * 0;
	    var i13 = m1.m10 * m2.m03 + m1.m11 * m2.m13 + m1.m12 * m2.m23 + m1.m13;
	    var i20 = m1.m20 * m2.m00 + m1.m21 * m2.m10 + m1.m22 * m2.m20 + 0 * 0;
	    var i21 = m1.m20 * m2.m01 + m1.m21 * m2.m11 + m1.m22 * m2.m21 + 0 * 0;
	    var i22 = m1.m20 * m2.m02 + m1.m21 * m2.m12 + m1.m22 * m2.m22 + 0 * 0;
	    var i23 = m1.m20 * m2.m03 + m1.m21 * m2.m13 + m1.m22 * m2.m23 + m1.m23;

		// m3.localPosition = I * m3.localPosition
	    var i00n = i00 * m3.m00 + i01 * m3.m10 + i02 * m3.m20 + 0 * 0;
	    var i01n = i00 * m3.m01 + i01 * m3.m11 + i02 * m3.m21 + 0 * 0;
	    var i02n = i00 * m3.m02 + i01 * m3.m12 + i02 * m3.m22 + 0 * 0;
	    var i03n = i00 * m3.m03 + i01 * m3.m13 + i02 * m3.m23 + i03;

	    var i10n = i10 * m3.m00 + i11 * m3.m10 + i12 * m3.m20 + 0 * 0;
	    var i11n = i10 * m3.m01 + i11 * m3.m11 + i12 * m3.m21 + 0 * 0;
	    var i12n = i10 * m3.m02 + i11 * m3.m12 + i12 * m3.m22 + 0 * 0;
	    var i13n = i10 * m3.m03 + i11 * m3.m13 + i12 * m3.m23 + i13;

	    var i20n = i20 * m3.m00 + i21 * m3.m10 + i22 * m3.m20 + 0 * 0;
	    var i21n = i20 * m3.m01 + i21 * m3.m11 + i22 * m3.m21 + 0 * 0;
	    var i22n = i20 * m3.m02 + i21 * m3.m12 + i22 * m3.m22 + 0 * 0;
	    var i23n = i20 * m3.m03 + i21 * m3.m13 + i22 * m3.m23 + i23;
	    
	    // Multiplies on the right by a rotation about the wheel's local X axis. Columns 1 and 2
	    // mix by cos and sin, while column 0 and the translation stay as they are, so the wheel
	    // turns about its own origin. At wheelsAngle 0 (cos 1, sin 0) the result is just V * M *
	    // wheel.
	    result.m00 = i00n;
		result.m01 = i01n * cos - i02n * sin;
		result.m02 = i01n * sin + i02n * cos;
		result.m03 = i03n;
		result.m10 = i10n;
		result.m11 = i11n * cos - i12n * sin;
		result.m12 = i11n * sin + i12n * cos;
		result.m13 = i13n;
		result.m20 = i20n;
		result.m21 = i21n * cos - i22n * sin;
		result.m22 = i21n * sin + i22n * cos;
		result.m23 = i23n;
	    result.m30 = 0;
	    result.m31 = 0;
	    result.m32 = 0;
	    result.m33 = 1;
    }
}
