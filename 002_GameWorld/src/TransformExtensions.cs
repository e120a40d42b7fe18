using System.Collections.Generic;
using UnityEngine;

public static class TransformExtensions
{
	public static void ResetLocal(this Transform transform)
	{
		transform.localPosition = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
		transform.localScale = Vector3.one;		
	}

	public static void ResetWorld(this Transform transform)
	{
		transform.position = Vector3.zero;
		transform.eulerAngles = Vector3.zero;
		// Scale can only be set locally, so with a scaled parent the world scale is not 1.
		transform.localScale = Vector3.one;		 		
	}

	/// <summary>
	/// Up to count transforms picked at random from this transform and those below it.
	/// </summary>
	public static List<Transform> SamplePoints(this Transform transform, int count)
	{
		var points = new List<Transform>(transform.GetComponentsInChildren<Transform>());
		while (points.Count > count)
			points.RemoveAt(Random.Range(0, points.Count));
		return points;
	}
}
