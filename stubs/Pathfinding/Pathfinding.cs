// Stand-in for the A* Pathfinding Project (namespace Pathfinding and the global AstarPath): no
// graphs exist, so AIPath moves in a straight line to its destination and a scan only reports
// progress and its end.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnScanDelegate(AstarPath script);

    public struct Progress
    {
        public readonly float progress;
        public readonly string description;

        public Progress(float progress, string description)
        {
            this.progress = progress;
            this.description = description;
        }
    }

    public class AIPath : MonoBehaviour
    {
        private static readonly Vector3 NoDestination = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);

        /// <summary>Units per second.</summary>
        public float maxSpeed = 1f;

        /// <summary>The agent stops and counts as arrived within this distance of the destination.</summary>
        public float endReachedDistance = 0.2f;

        public bool canMove = true;

        public bool isStopped { get; set; }

        /// <summary>Where the agent goes; positive infinity in every axis until set (nowhere to go).</summary>
        public Vector3 destination { get; set; } = NoDestination;

        public bool reachedEndOfPath { get; private set; }

        /// <summary>Last frame's movement divided by that frame's deltaTime.</summary>
        public Vector3 velocity { get; private set; }

        /// <summary>Asks for a new path to destination: the agent has not reached its end until an update finds it there.</summary>
        public void SearchPath() => reachedEndOfPath = false;

        private void Update()
        {
            velocity = Vector3.zero;
            if (float.IsPositiveInfinity(destination.x))
                return;
            Vector3 from = transform.position;
            if (Vector3.Distance(from, destination) <= endReachedDistance)
            {
                reachedEndOfPath = true;
                return;
            }
            reachedEndOfPath = false;
            if (!canMove || isStopped)
                return;
            Vector3 to = Vector3.MoveTowards(from, destination, maxSpeed * Time.deltaTime);
            transform.position = to;
            if (Time.deltaTime > 0f)
                velocity = (to - from) / Time.deltaTime;
            reachedEndOfPath = Vector3.Distance(to, destination) <= endReachedDistance;
        }
    }

    public class DynamicGridObstacle : MonoBehaviour
    {
        public List<Collider> CollidedWith = new List<Collider>();
    }

    public class GraphUpdateScene : MonoBehaviour
    {
        /// <summary>Whether the area's nodes are walkable once it is applied; the stand-in only keeps it.</summary>
        public bool setWalkability;

        /// <summary>The stand-in has no shape to outline, so it marks its position with a zero-length line.</summary>
        public void DrawGizmos() => Gizmos.DrawLine(transform.position, transform.position);
    }
}

/// <summary>The scene's pathfinding system; the stand-in has no graphs to scan.</summary>
public class AstarPath : MonoBehaviour
{
    public static AstarPath active;

    /// <summary>Called after each scan.</summary>
    public static Pathfinding.OnScanDelegate OnPostScan;

    /// <summary>Steps through a scan of the (empty) graphs, one progress report per step, ending at 1.</summary>
    public IEnumerable<Pathfinding.Progress> ScanAsync()
    {
        yield return new Pathfinding.Progress(0.25f, "Scanning graphs");
        yield return new Pathfinding.Progress(0.5f, "Scanning graphs");
        yield return new Pathfinding.Progress(0.75f, "Post processing graphs");
        OnPostScan?.Invoke(this);
        yield return new Pathfinding.Progress(1f, "Done");
    }

    private void Awake() => active = this;

    private void OnDestroy()
    {
        if (active == this)
            active = null;
    }
}
