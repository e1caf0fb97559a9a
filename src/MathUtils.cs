using System;
using UnityEngine;

public static class MathUtils
{
	/// <summary>
	/// Calculate the point of a specific time on the curve.
	/// </summary>
	/// <param name="t">The time of the point, should be between [0,1]</param>
	/// <param name="p0">Point0</param>
	/// <param name="p1">Point1</param>
	/// <param name="p2">Point2</param>
	/// <param name="p3">Point3</param>
	/// <returns>The 3D vector of the point</returns>
	public static Vector3 CalculateBezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		// Cubic Bezier: the four weights add up to 1. t = 0 gives p0 and t = 1 gives p3.
		return p0 * ((1 - t) * (1-t) * (1 - t)) +
			p1 * (3 * (1 - t) * (1 - t) * t) +
			p2 * (3 * (1 - t) * t * t) + p3 * t * t * t;
	}
    
	/// <summary>
	/// Float Range: a random value between v.x and v.y, both ends included.
	/// </summary>
	public static float GetRandomRange(Vector2 v)
	{
        return UnityEngine.Random.Range(v.x, v.y);
    }
}
