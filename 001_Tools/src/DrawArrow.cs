using UnityEngine;

/// <summary>
/// A class to make it easier to see where objects are pointing.
/// </summary>
public static class DrawArrow {
    /// <summary>
    /// Draws a vector as an arrow, right now. Meant to show where an object is facing. Default to white.
    /// </summary>
    /// <param name="pos">starting point</param>
    /// <param name="direction">what you're drawing</param>
    /// <param name="arrowHeadLength">will also adjust the half of where the arrow point should be</param>
    /// <param name="arrowHeadAngle">the angle of the legs of the </param>
    public static void ForGizmo(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f) {
        // Delegates to the coloured overload, so head length and angle behave the same in both.
        ForGizmo(pos, direction, Color.white, arrowHeadLength, arrowHeadAngle);
    }

    /// <summary>
    /// Draws a vector as an arrow, right now. Meant to show where an object is facing.
    /// </summary>
    /// <param name="pos">starting point</param>
    /// <param name="direction">what you're drawing</param>
    /// <param name="color">the color of the lines (only the arrow side)</param>
    /// <param name="arrowHeadLength">will also adjust the half of where the arrow point should be</param>
    /// <param name="arrowHeadAngle">the angle of the legs of the </param>
    public static void ForGizmo(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f) {
        // Gizmos.color stays set after this returns, so later gizmo calls in the same pass keep
        // this colour.
        Gizmos.color = color;

        // Each leg turns the view of direction by 180 degrees plus or minus the head angle, so it
        // points back toward the start, splayed by that angle.
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(180 + arrowHeadAngle, 0, 0) * Vector3.forward;
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(180 - arrowHeadAngle, 0, 0) * Vector3.forward;
        // The up and down legs tilt about the y axis instead of x, giving a four-legged head
        // around the tip.
        Vector3 up = Quaternion.LookRotation(direction) * Quaternion.Euler(180, -arrowHeadAngle, 0) * Vector3.forward;
        Vector3 down = Quaternion.LookRotation(direction) * Quaternion.Euler(180, arrowHeadAngle, 0) * Vector3.forward;
        // The shaft length equals the magnitude of direction, so a unit vector draws a one-unit
        // arrow.
        Gizmos.DrawRay(pos, direction);
        // Legs start at pos + direction, the tip, and have length arrowHeadLength whatever the
        // shaft length.
        Gizmos.DrawRay(pos + direction, right * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, left * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, up * arrowHeadLength);
        Gizmos.DrawRay(pos + direction, down * arrowHeadLength);
    }

    /// <summary>
    /// Draws a vector as an arrow. Meant to show where an object is facing. Default to white.
    /// </summary>
    /// <param name="pos">starting point</param>
    /// <param name="direction">what you're drawing</param>
    /// <param name="arrowHeadLength">will also adjust the half of where the arrow point should be</param>
    /// <param name="arrowHeadAngle">the angle of the legs of the </param>
    public static void ForDebug(Vector3 pos, Vector3 direction, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f) {
        // Delegates to the coloured overload with white.
        ForDebug(pos, direction, Color.white, arrowHeadLength, arrowHeadAngle);
    }

    /// <summary>
    /// Draws a vector as an arrow. Meant to show where an object is facing.
    /// </summary>
    /// <param name="pos">starting point</param>
    /// <param name="direction">what you're drawing</param>
    /// <param name="color">the color of the lines (only the arrow side)</param>
    /// <param name="arrowHeadLength">will also adjust the half of where the arrow point should be</param>
    /// <param name="arrowHeadAngle">the angle of the legs of the </param>
    public static void ForDebug(Vector3 pos, Vector3 direction, Color color, float arrowHeadLength = 0.25f, float arrowHeadAngle = 20.0f) {
        // The same head maths as ForGizmo; Debug.DrawRay takes the colour per call instead of
        // through shared state.
        Vector3 right = Quaternion.LookRotation(direction) * Quaternion.Euler(180 + arrowHeadAngle, 0, 0) * Vector3.forward;
        Vector3 left = Quaternion.LookRotation(direction) * Quaternion.Euler(180 - arrowHeadAngle, 0, 0) * Vector3.forward;
        Vector3 up = Quaternion.LookRotation(direction) * Quaternion.Euler(180, -arrowHeadAngle, 0) * Vector3.forward;
        Vector3 down = Quaternion.LookRotation(direction) * Quaternion.Euler(180, arrowHeadAngle, 0) * Vector3.forward;

        // Debug rays show in the Scene view and do not need OnDrawGizmos, so this can be called
        // from any update.
        Debug.DrawRay(pos, direction, color);
        Debug.DrawRay(pos + direction, right * arrowHeadLength, color);
        Debug.DrawRay(pos + direction, left * arrowHeadLength, color);
        Debug.DrawRay(pos + direction, up * arrowHeadLength, color);
        Debug.DrawRay(pos + direction, down * arrowHeadLength, color);
    }
}
