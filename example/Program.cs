using System;
using Packages.Tools;
using UnityEngine;

/// <summary>
/// The host's part: builds a small scene in code, as a scene file would, runs frames on the
/// stand-in loop and prints what the game's code did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var cameraObject = new GameObject("Main Camera");
        var camera = cameraObject.AddComponent<Camera>();
        cameraObject.AddComponent<CanvasCamera>();
        var canvas = new GameObject("Canvas").AddComponent<AdaptiveCanvas>();
        var box = new GameObject("Box").AddComponent<ScaleModifiersController>();
        box.SetModifier(canvas, 2f);

        EngineLoop.Frame(0.02f);
        Console.WriteLine($"Tools: camera renders into {camera.targetTexture.width}x{camera.targetTexture.height}, box scale {box.transform.localScale}");
        EngineLoop.SetScreenSize(1280, 720);
        box.RemoveModifier(canvas);
        EngineLoop.Frame(0.02f);
        Console.WriteLine($"Tools: after a resize the camera renders into {camera.targetTexture.width}x{camera.targetTexture.height}, the canvas is bound to {canvas.GetComponent<Canvas>().worldCamera.name}, box scale {box.transform.localScale}");
    }
}
