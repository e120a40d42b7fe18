/*
 * Returns a random point in a Bounds, drawing each axis independently between its min and max.
 */
using UnityEngine;

public static class BoundsExtensions
{
	public static Vector3 RandomPointInBounds(this Bounds bounds)
	{
		return new Vector3(Random.Range(bounds.min.x, bounds.max.x), Random.Range(bounds.min.y, bounds.max.y), Random.Range(bounds.min.z, bounds.max.z));
	}
}
