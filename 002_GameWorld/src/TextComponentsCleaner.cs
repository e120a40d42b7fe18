/*
 * Ticking clean in the Inspector disables each UI_Text found, then clears the box so each tick
 * runs once.
 */
using UnityEngine;

public class TextComponentsCleaner : MonoBehaviour {
    
    public bool clean;

    void OnValidate() {
        if (!clean) return;
        clean = false;
        
        var texts = FindObjectsOfType<UI_Text>();
        
        if (texts.Length == 0) return;
        
        foreach (var text in texts) {
            text.enabled = false;
        }
    }
}
