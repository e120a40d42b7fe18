/*
 * Keeps a single instance that batches requests to rescan the active pathfinding graph.
 * RequireRescan raises a flag and starts the scan coroutine only when none is running. The
 * coroutine then scans asynchronously and repeats while further requests arrive in the meantime.
 */
using System.Collections;
using Pathfinding;
using UnityEngine;
using CerealDevelopment.LifetimeManagement;

public class PathfindingScanSystem : LifetimeMonoBehaviour
{
    private static PathfindingScanSystem _instance;

    public static PathfindingScanSystem Instance
    {
        get { return _instance; }
    }

    private Coroutine scanCoroutine;

    private bool shouldRescan = false;

    protected override void Construct()
    {
        base.Construct();

        // A second instance only logs a warning, and the first one stays registered.
        if (_instance == null)
            _instance = this;
        else
            Debug.LogWarningFormat("Try constructing second instance for {0} at {1}", GetType(), gameObject.name);
    }

    protected override void Dispose()
    {
        base.Dispose();

        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// Deactivating the object stops the scan coroutine, so its handle is cleared for the next
    /// request to start one; a component merely disabled keeps its coroutine running.
    /// </summary>
    protected override void Disable()
    {
        if (!gameObject.activeInHierarchy)
            this.scanCoroutine = null;
    }

    public static void RequireRescan()
    {
        // Fails with a null reference if no instance has been constructed.
        PathfindingScanSystem.Instance.RequireRescan_Internal();
    }

    private void RequireRescan_Internal()
    {
        this.shouldRescan = true;

        if(this.scanCoroutine == null)
            this.scanCoroutine = StartCoroutine(this.ScanCoroutine());
    }

    private IEnumerator ScanCoroutine()
    {
        // Waiting one frame lets several requests made in the same frame share one scan.
        yield return null;
        while (this.shouldRescan)
        {
            // The flag is cleared before scanning, so a request made during the scan sets it again
            // and causes one more pass.
            this.shouldRescan = false;

            var progress = AstarPath.active.ScanAsync();

            var enumerator = progress.GetEnumerator();
            while (enumerator.MoveNext())
            {
                yield return enumerator.Current;
            }

            yield return new WaitForEndOfFrame();
        }

        this.scanCoroutine = null;
    }
}
