using UnityEngine;

public class DebugOnly : MonoBehaviour {
    void Awake() {
#if !UNITY_EDITOR && UNITY_IOS || !UNITY_EDITOR && UNITY_ANDROID
        gameObject.SetActive(false);
#endif
    }
}
