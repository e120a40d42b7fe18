using UnityEngine;

namespace Packages.Tools {
    public static class Vector3Tools {
        /// <summary>
        /// Finds the point on a line clamped to line representing drop point
        /// </summary>
        public static Vector3 FindNearestPointOnLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
            Vector3 u = lineEnd - lineStart;

            // The projection factor of point on the segment: 0 at lineStart, 1 at lineEnd.
            float t = -Vector3.Dot((lineStart - point), u) 
                / (u.x * u.x + u.y * u.y + u.z * u.z);

            Vector3 point2;
            // Clamping t to 0..1 keeps the result on the segment.
            if(t < 0.0f) {
                point2 = lineStart;
            } else if(t > 1.0f) {
                point2 = lineEnd;
            } else {
                point2 = t * u + lineStart;
            }

            return point2;
        }

        /// <summary>
        /// Finds the point on a line unclamped representing drop point. Gets the position where if you were to drop something down, where would it land on line
        /// </summary>
        public static Vector3 FindNearestPointOnLineUnclamped(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
            // The direction runs from end to start, so t has the opposite sign to the clamped
            // version, but the point is the same.
            Vector3 u = lineStart - lineEnd;

            float t = -Vector3.Dot((lineStart - point), u)
                / (u.x * u.x + u.y * u.y + u.z * u.z);

            // Unclamped, the result can lie on the line beyond either end.
            Vector3 point2 = t * u + lineStart;

            return point2;
        }

        /// <summary>
        /// Finds the shortest distance to the line
        /// </summary>
        public static float FindDistanceToLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
            // Uses the clamped segment version, not the infinite line.
            return DistanceToLine(lineStart, lineEnd, point);
        }

        /// <summary>
        /// Calculate distance from LINE SEGMENT to point. Remember this is a line segment
        /// </summary>
        /// <param name="lineStart">the start of the line</param>
        /// <param name="lineEnd">the end of the line</param>
        /// <param name="point">point we are trying to get closest to besides</param>
        public static float DistanceToLine(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
            Vector3 point2 = FindNearestPointOnLine(lineStart, lineEnd, point);

            // Start (0,0,0), end (2,0,0), point (3,1,0): nearest is (2,0,0), distance about 1.41.
            return Vector3.Distance(point, point2);
        }

        /// <summary>
        /// same as normal one, but unclamped
        /// </summary>
        public static float FindDistanceToLineUnclamped(Vector3 lineStart, Vector3 lineEnd, Vector3 point) {
            Vector3 point2 = FindNearestPointOnLineUnclamped(lineStart, lineEnd, point);

            return Vector3.Distance(point, point2);
        }
    }
}
