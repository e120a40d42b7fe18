using UnityEngine;

/// <summary>
/// Tween curves as plain static maths, so jobs can call them.
/// </summary>
public static class MathTween
{
    /// <summary>
    /// Point at t (0..1) on the line from start to target, lifted by a parabola that peaks at
    /// maxUp halfway.
    /// </summary>
    public static Vector3 EvaluateBallistic(Vector3 start, Vector3 target, float maxUp, float t)
    {
        return Vector3.Lerp(start, target, t) + Vector3.up * (4f * maxUp * t * (1f - t));
    }

    /// <summary>
    /// Sine ease-out of t (0..1): never behind t, fast at first and slowing into 1.
    /// </summary>
    public static float EvaluateSinChange(float t)
    {
        return Mathf.Sin(t * Mathf.PI * 0.5f);
    }
}
