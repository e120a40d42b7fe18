/*
 * Fetches the current UTC time from a list of web time services and keeps it running locally as a
 * clock that ticks once per real second. Construct registers the single instance and starts
 * InitializeCloudTime. That method tries each address until one reply parses, stores the time in
 * local form, marks the state Initialized, fires onLoadTimeData and starts TimeTick. TimeTick
 * advances the shared static time, calls tick listeners and starts a new load every 12 hours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

public class CloudTimeManager : LifetimeMonoBehaviour {
    /// <summary>
    /// Set by Construct. Until then CheckInstance never creates a replacement, so Instance stays
    /// null before the first Construct.
    /// </summary>
    private static bool             _needsInstance;
    private static CloudTimeManager _instance;
    
    [Serializable]
    public class CloudTime {
        public string name;
        public string url;
        public string timeFormat;
    }
    [Serializable]
    public class CloudTimeResult {
        public string datetime;
        public string currentDateTime;
        public string utcOffset;
        public string dayOfTheWeek;
        public string timeZoneName;
        public double currentFileTime;
        public string ordinalDate;
        public string serviceResponse;
    }

    /// <summary>
    /// Tried in this order on each load. timeFormat must match the reply's datetime once its
    /// fractional part is cut off.
    /// </summary>
    public CloudTime[] cloudTimeFormats = new[] {
        new CloudTime() {
            name = "http://www.microsoft.com/", 
            url = "http://worldclockapi.com/api/json/utc/now", 
            timeFormat = "yyyy-MM-ddTHH:mm:ssZ"
        },
        new CloudTime() {
            name = "http://www.easy-water.com",
            url = "http://worldtimeapi.org/api/timezone/Etc/UTC.txt",
            timeFormat = "yyyy-MM-dd HH:mm:ss",
        }
    };

    public static CloudTimeManager Instance {
        get {
            CheckInstance();
            return _instance;
        }
    }
    
    public static string errorMessage;
    public static DateTime cloudTimeDate;
    public static DateTime now;
    public static State currentState = State.NotInitialized;
    public bool IsLoaded { get; private set; }
    private static int connectionRetries = 0;
    
    public event Action onLoadTimeData;

    public enum State {
        NotInitialized = 0, 
        Initializing = 1, 
        Initialized = 2,
        FailedToInitialize = 3,
    }

    private static void CheckInstance() {
        if (_instance == null) {
            if (!_needsInstance) return;

            Debug.LogWarning("Instance of CloudTimeManager is null, maybe somewhere before the class was instantiated disposable was called!!!");
            _instance = new GameObject("CloudTimeManager").AddComponent<CloudTimeManager>();
        }
    }

    protected override void Construct() {
        _needsInstance = true;
        _instance = this;
        
        // _instance is assigned first, so Instance returns this component instead of creating a
        // new one.
        Instance.StartCoroutine(InitializeCloudTime(cloudTimeFormats.Length));
    }

    internal void Reconnect() {
        StartCoroutine(InitializeCloudTime(cloudTimeFormats.Length));
    }

    void CheckConnection() {
        // Runs after each failed address. When the tried count reaches the address count without a
        // success, the load ends as FailedToInitialize. A load after an earlier success keeps
        // State.Initialized, so this does nothing then.
        if (currentState != State.Initialized && cloudTimeFormats.Length == connectionRetries) {
            IsLoaded = true;
            currentState = State.FailedToInitialize;
            
            onLoadTimeData?.Invoke();
            onLoadTimeData = null;
        }
    }

    public event Action OnDisconnected;

    private IEnumerator InitializeCloudTime(int maxRetries) {
        if (Instance != null) Instance.IsLoaded = false;
        // Each load counts its failed addresses from zero.
        connectionRetries = 0;
        
        var retries = 0;
        // maxRetries equals the address count, so one pass over the list already reaches the
        // limit. With two addresses, retries becomes 2 and the loop ends after the one-second
        // wait, so each load tries each address once.
        while (retries < maxRetries) {
            if (Instance == null) yield break;
            
            foreach (var cloudTimeFormat in cloudTimeFormats) {
                retries++;
                connectionRetries++;
                
                var www = new WWW(cloudTimeFormat.url);
                yield return www;

                if (Instance == null) yield break;
                
                // Adds a handler that disposes this request when Lifetime.Decommissioned fires.
                Lifetime.Decommissioned += () => www.Dispose();
                
                if (string.IsNullOrEmpty(www.error)) {
                    string theTime = null;
                    // A reply that is not JSON, has no datetime or not in the address's format counts as the address failing.
                    try { theTime = JsonUtility.FromJson<CloudTimeResult>(www.text)?.datetime; } catch (Exception) { }
                    var index   = theTime?.IndexOf('.') ?? -1;

                    // Drops fractional seconds, so "HH:mm:ss.123" becomes "HH:mm:ss" and can match
                    // timeFormat exactly.
                    if (index > 0) theTime = theTime.Substring(0, index);

                    if (!DateTime.TryParseExact(theTime, cloudTimeFormat.timeFormat, null, System.Globalization.DateTimeStyles.None, out var realTime)) {
                        CheckConnection();
                        continue;
                    }
                    connectionRetries = 0;

                    cloudTimeDate = realTime.ToLocalTime();

                    currentState = State.Initialized;
                    Instance.IsLoaded = true;
                    
                    onLoadTimeData?.Invoke();
                    // Subscribers are called for one load only and must subscribe again to hear
                    // about later loads.
                    onLoadTimeData = null;
                    
                    // Stops an earlier clock so a resync does not leave two ticks advancing the
                    // same time.
                    if (Instance.tickCoroutine != null) StopCoroutine(Instance.tickCoroutine);
                    Instance.tickCoroutine = StartCoroutine(TimeTick());

                    errorMessage = null;

                    yield break;
                }

                var hostLength = cloudTimeFormat.name.Length - "https://".Length;

                // Keeps the error text before its first "=" only when the error mentions the host
                // part of this address's name.
                if (www.error.Contains(cloudTimeFormat.name.Substring("https://".Length, hostLength)) &&
                    www.error.Contains("=")) {
                    errorMessage = www.error.Substring(0, www.error.IndexOf("=", StringComparison.Ordinal));
                }
                
                if (Instance != null) CheckConnection();
            }

            yield return new WaitForSeconds(1);
        }
    }
    
    private IEnumerator TimeTick() {
        do {
            // now holds this tick's time before the stored time moves one second ahead.
            now = cloudTimeDate;
            cloudTimeDate = cloudTimeDate.AddSeconds(1);

            SafeInvokeOnTick();

            resyncTimer++;

            // 3600 * 24 / 2 = 43200 ticks of one real second each.
            if (resyncTimer >= 3600 * 24 / 2 /* every 12 hours */) {
                resyncTimer = 0;
                Instance.StartCoroutine(InitializeCloudTime(cloudTimeFormats.Length));
            }

            yield return new WaitForSecondsRealtime(1);
        } while (true);
    }
    
    private List<Action> onTickCallbacks = null;

    public void AddOnTickListener(Action callback) {
        if (onTickCallbacks == null)
            onTickCallbacks = new List<Action>() {
                callback
            };
        else
            onTickCallbacks.Add(callback);
    }

    public void RemoveOnTickListener(Action callback) {
        if (onTickCallbacks != null)
            onTickCallbacks.Remove(callback);
    }

    /// <summary>
    /// Iterates over a copy, so a callback may add or remove listeners during the tick.
    /// </summary>
    private void SafeInvokeOnTick() {
        if (onTickCallbacks != null)
            foreach (var onTickCallback in onTickCallbacks.ToArray())
                onTickCallback?.Invoke();
    }

    private Coroutine mainCoroutine;
    private Coroutine tickCoroutine;

    /* Or just resync it every 12 hours */
    float resyncTimer = 0;
}
