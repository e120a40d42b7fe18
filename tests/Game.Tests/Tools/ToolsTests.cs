/*
 * Exercises the Packages.Tools helpers inside the scene test harness: arrow drawing, nearest-point
 * geometry, resource singleton loading, lazily added components, render-texture dumps, scale
 * modifiers and canvas cameras. Most classes derive from SceneTest and use its Add, Frames and
 * EngineLoop helpers to create objects, step frames and inspect recorded lines, logs, resources
 * and screen size. Each test arranges objects, steps frames where Start or per-frame updates must
 * run, and then asserts on the resulting state.
 */
using System.IO;
using System.Linq;
using Packages.Tools;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
    public class DrawArrowTests : SceneTest
    {
        [Fact]
        public void GizmoArrowDrawsTheShaftAndFourLegsFromTheTipInTheGizmoColour()
        {
            // The shaft starts at (1,0,0) and runs by (0,0,2), so the tip is (1,0,2); 0.5 is the
            // length each head leg is expected to have.
            DrawArrow.ForGizmo(new Vector3(1, 0, 0), new Vector3(0, 0, 2), Color.red, 0.5f);
            // EngineLoop records each drawn line with its ends and colour, so five lines means the
            // shaft plus four head legs.
            var lines = EngineLoop.DrawnLines;
            Assert.Equal(5, lines.Count);
            Assert.Equal((new Vector3(1, 0, 0), new Vector3(1, 0, 2)), (lines[0].from, lines[0].to));
            // Every leg starts at the tip, is 0.5 long to three decimals and ends below z = 2, so
            // the head points back toward the start.
            foreach (var leg in lines.Skip(1))
            {
                Assert.Equal(new Vector3(1, 0, 2), leg.from);
                Assert.Equal(0.5f, Vector3.Distance(leg.from, leg.to), 3);
                Assert.True(leg.to.z < 2f);
            }
            // Four distinct leg ends rule out legs drawn on top of each other.
            Assert.Equal(4, lines.Skip(1).Select(l => l.to).Distinct().Count());
            Assert.All(lines, l => Assert.Equal(Color.red, l.color));
            // The gizmo colour is still red after the call.
            Assert.Equal(Color.red, Gizmos.color);
        }

        [Fact]
        public void DebugArrowTakesItsColourPerCall()
        {
            // Red is set on Gizmos only to show that the debug variant ignores it: with no colour
            // argument, all five lines come out white.
            Gizmos.color = Color.red;
            DrawArrow.ForDebug(Vector3.zero, Vector3.forward);
            Assert.Equal(5, EngineLoop.DrawnLines.Count);
            Assert.All(EngineLoop.DrawnLines, l => Assert.Equal(Color.white, l.color));
        }
    }

    public class Vector3ToolsTests
    {
        [Fact]
        public void SegmentPointsAreClampedAndLinePointsAreNot()
        {
            // Segment (0,0,0)-(2,0,0) with point (3,1,0): the projection lies at x = 3, past the
            // end, so the clamped result is the end (2,0,0) while the unclamped one stays at
            // (3,0,0).
            var start = Vector3.zero;
            var end = new Vector3(2, 0, 0);
            var point = new Vector3(3, 1, 0);
            Assert.Equal(end, Vector3Tools.FindNearestPointOnLine(start, end, point));
            Assert.Equal(new Vector3(3, 0, 0), Vector3Tools.FindNearestPointOnLineUnclamped(start, end, point));
            // (1,5,0) projects inside the segment, so clamping leaves (1,0,0) unchanged.
            Assert.Equal(new Vector3(1, 0, 0), Vector3Tools.FindNearestPointOnLine(start, end, new Vector3(1, 5, 0)));
            // Distances follow the nearest points: from (3,1,0) to (2,0,0) is √2, and to (3,0,0)
            // it is 1.
            Assert.Equal(Mathf.Sqrt(2f), Vector3Tools.FindDistanceToLine(start, end, point), 4);
            Assert.Equal(1f, Vector3Tools.FindDistanceToLineUnclamped(start, end, point), 4);
            // (-4,1,0) projects before the start and is clamped to it.
            Assert.Equal(start, Vector3Tools.FindNearestPointOnLine(start, end, new Vector3(-4, 1, 0)));
        }
    }

    public class ResourcesSingletonsManagerTests : SceneTest
    {
        /// <summary>
        /// Implementing IResourcesSingleton is what makes the manager look this type up.
        /// </summary>
        public class Settings : ScriptableObject, IResourcesSingleton
        {
        }

        [Fact]
        public void LoadsEverySingletonByTypeNameBeforeTheFirstScene()
        {
            var asset = ScriptableObject.CreateInstance<Settings>();
            // The asset is stored under the type's bare name, which is the key the manager loads
            // by.
            EngineLoop.SetResource(nameof(Settings), asset);
            // One frame lets the loading run, and the asset must be available by then.
            Frames(1);
            Assert.Same(asset, ResourcesSingletonsManager.GetInstance<Settings>());
            // The log must also carry a warning ending with the IResourcesSingleton name, for
            // which no resource was registered.
            Assert.Contains(EngineLoop.Log, l => l.type == LogType.Warning && l.message.EndsWith("Could not find instance of " + nameof(IResourcesSingleton)));
        }
    }

    public class DynamicComponentTests : SceneTest
    {
        public class Probe : MonoBehaviour
        {
        }

        [Fact]
        public void GetReturnsTheObjectsComponentAddingItWhenMissing()
        {
            var go = new GameObject();
            // The object has no Probe yet, so this call adds one and returns it.
            var probe = DynamicComponent<Probe>.Get(go);
            Assert.NotNull(probe);
            // A second call through the transform finds that same component instead of adding
            // another, leaving exactly one.
            Assert.Same(probe, DynamicComponent<Probe>.Get(go.transform));
            Assert.Single(go.GetComponents<Probe>());
        }
    }

    public class ScreenshotFromCameraTests : SceneTest
    {
        [Fact]
        public void DumpRenderTextureWritesAPngOfTheTexturesSize()
        {
            var path = Path.Combine(Path.GetTempPath(), "dump-test.png");
            // A 4x4 texture is made active first so the test can check that the dump restores the
            // caller's active render texture.
            var previous = new RenderTexture(4, 4, 0);
            RenderTexture.active = previous;
            ScreenshotFromCamera.DumpRenderTexture(new RenderTexture(32, 16, 24), path);
            var png = File.ReadAllBytes(path);
            // The file must start with the eight-byte PNG signature.
            Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, png.Take(8));
            // Bytes 16-19 and 20-23 are the image header's big-endian width and height, which must
            // match the 32x16 texture.
            Assert.Equal(32, (png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]);
            Assert.Equal(16, (png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23]);
            Assert.Same(previous, RenderTexture.active);
        }
    }

    public class ScaleModifiersControllerTests : SceneTest
    {
        [Fact]
        public void ModifiersMultiplyOntoTheStartScaleAndRemovingRestores()
        {
            // The start scale (1,2,1) is the base that every modifier multiplies onto.
            var controller = Add<ScaleModifiersController>();
            controller.transform.localScale = new Vector3(1, 2, 1);
            var first = new GameObject("first");
            var second = new GameObject("second");
            // Set before Start: stored, then applied at Start.
            controller.SetModifier(first, 2f);
            Assert.Equal(new Vector3(1, 2, 1), controller.transform.localScale);
            Frames(1);
            // Start applied the stored factor: (1,2,1) × 2 = (2,4,2).
            Assert.Equal(new Vector3(2, 4, 2), controller.transform.localScale);
            controller.SetModifier(second, new Vector3(0.5f, 1, 1));
            // Modifiers combine per axis: (1,2,1) × 2 × (0.5,1,1) = (1,4,2), applied at once
            // without waiting for a frame.
            Assert.Equal(new Vector3(1, 4, 2), controller.transform.localScale);
            controller.RemoveModifier(first);
            controller.RemoveModifier(second);
            // With both modifiers removed, the scale is exactly the start value again.
            Assert.Equal(new Vector3(1, 2, 1), controller.transform.localScale);
        }
    }

    public class CanvasCameraTests : SceneTest
    {
        [Fact]
        public void BuildsAScaledTextureForEveryCameraAndRebuildsOnResize()
        {
            // A 200x100 screen keeps the expected sizes easy to trace: a scale of 0.5 gives a
            // width of 100.
            EngineLoop.SetScreenSize(200, 100);
            var canvas = Add<AdaptiveCanvas>();
            var other = Add<Camera>();
            var cameraCanvas = Add<CanvasCamera>();
            var camera = cameraCanvas.gameObject.AddComponent<Camera>();
            // Right after creation, the other camera already has a full-screen target 200 wide,
            // while the canvas camera's own camera has none yet.
            Assert.Equal(200, other.targetTexture.width);
            Assert.Null(camera.targetTexture);
            Frames(1);
            cameraCanvas.SetScale(0.5f);
            Assert.Equal(100, camera.targetTexture.width);
            // After SetScale, both cameras render into one scaled texture, which is also the
            // active render texture. The canvas camera becomes the world camera of existing
            // adaptive canvases and of ones added later.
            Assert.Same(camera.targetTexture, other.targetTexture);
            Assert.Same(camera.targetTexture, RenderTexture.active);
            Assert.Same(camera, canvas.GetComponent<Canvas>().worldCamera);
            Assert.Same(camera, Add<AdaptiveCanvas>().GetComponent<Canvas>().worldCamera);
            // Resizing to 400x300 and stepping a frame gives a half-size texture, 200x150.
            EngineLoop.SetScreenSize(400, 300);
            Frames(1);
            Assert.Equal(200, other.targetTexture.width);
            Assert.Equal(150, other.targetTexture.height);
        }
    }
}
