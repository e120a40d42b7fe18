/*
 * Copies a RenderTexture's pixels into a new Texture2D, choosing the format from the running
 * platform.
 */
using System;
using UnityEngine;

public class RenderTextureToTexture2D : MonoBehaviour
{
    public static Texture2D Convert(RenderTexture rt)
    {
        var supportsAr = true;
        string platform = Application.platform.ToString();

        // Platform names containing Win, OSX or Linux, such as WindowsEditor, get RGB24 with no
        // alpha; others, such as Android, get ARGB32.
        supportsAr = supportsAr && platform.IndexOf("Win", StringComparison.Ordinal) == -1;
        supportsAr = supportsAr && platform.IndexOf("OSX", StringComparison.Ordinal) == -1;
        supportsAr = supportsAr && platform.IndexOf("Linux", StringComparison.Ordinal) == -1;

        return Convert(rt, supportsAr ? TextureFormat.ARGB32 : TextureFormat.RGB24);
    }

    private static Texture2D Convert(RenderTexture rt, TextureFormat format)
    {
        Texture2D tex = new Texture2D(rt.width, rt.height, format, false);
        RenderTexture.active = rt;
        // ReadPixels reads from the active render target, so rt is made active first; Apply then
        // uploads the copied pixels.
        tex.ReadPixels(new Rect(0, 0, tex.width, tex.height), 0, 0, false);
        tex.Apply(false);

        return tex;
    }
}
