using UnityEngine;

/// <summary>
/// only really used as a tool, can screenshot a camera on a Gameobject as a png
/// </summary>
[RequireComponent(typeof(Camera))]
public class ScreenshotFromCamera : MonoBehaviour {
    [HideInInspector]
    public Vector2 screenshotSize;

    [SerializeField]
    private bool takeScreenshot = false;

    [SerializeField]
    private bool writeRenderTextureToFile = false;

    public RenderTexture renderTexture;

    private void OnValidate() {
#if UNITY_EDITOR
        if(takeScreenshot) {
            takeScreenshot = false;
            UnityEditor.EditorApplication.isPlaying = true;
        } else if(writeRenderTextureToFile) {
            writeRenderTextureToFile = false;
            UnityEditor.EditorApplication.isPlaying = false;

            string path = UnityEditor.EditorUtility.SaveFilePanel("save render texture png", Application.dataPath, "capture", "png");
            if(!(path.Length > 0)) {
                return;
            }
            DumpRenderTexture(renderTexture, path);
        }
#endif
    }

    public static void DumpRenderTexture(RenderTexture rt, string pngOutPath) {
        var oldRT = RenderTexture.active;

        var tex = new Texture2D(rt.width, rt.height, TextureFormat.ARGB32, false);
        RenderTexture.active = rt;
        tex.ReadPixels(new Rect(0, 0, rt.width, rt.height), 0, 0);
        tex.Apply();

        var bytes = tex.EncodeToPNG();
        Object.DestroyImmediate(tex);

        System.IO.File.WriteAllBytes(pngOutPath, bytes);
        RenderTexture.active = oldRT;
    }
}
