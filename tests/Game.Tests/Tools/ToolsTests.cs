using Packages.Tools;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
    public class ScaleModifiersControllerTests : SceneTest
    {
        [Fact]
        public void ModifiersMultiplyOntoTheStartScaleAndRemovingRestores()
        {
            var controller = Add<ScaleModifiersController>();
            controller.transform.localScale = new Vector3(1, 2, 1);
            var first = new GameObject("first");
            var second = new GameObject("second");
            // Set before Start: stored, then applied at Start.
            controller.SetModifier(first, 2f);
            Assert.Equal(new Vector3(1, 2, 1), controller.transform.localScale);
            Frames(1);
            Assert.Equal(new Vector3(2, 4, 2), controller.transform.localScale);
            controller.SetModifier(second, new Vector3(0.5f, 1, 1));
            Assert.Equal(new Vector3(1, 4, 2), controller.transform.localScale);
            controller.RemoveModifier(first);
            controller.RemoveModifier(second);
            Assert.Equal(new Vector3(1, 2, 1), controller.transform.localScale);
        }
    }

    public class CanvasCameraTests : SceneTest
    {
        [Fact]
        public void BuildsAScaledTextureForEveryCameraAndRebuildsOnResize()
        {
            EngineLoop.SetScreenSize(200, 100);
            var canvas = Add<AdaptiveCanvas>();
            var other = Add<Camera>();
            var cameraCanvas = Add<CanvasCamera>();
            var camera = cameraCanvas.gameObject.AddComponent<Camera>();
            Assert.Equal(200, other.targetTexture.width);
            Assert.Null(camera.targetTexture);
            Frames(1);
            cameraCanvas.SetScale(0.5f);
            Assert.Equal(100, camera.targetTexture.width);
            Assert.Same(camera.targetTexture, other.targetTexture);
            Assert.Same(camera.targetTexture, RenderTexture.active);
            Assert.Same(camera, canvas.GetComponent<Canvas>().worldCamera);
            EngineLoop.SetScreenSize(400, 300);
            Frames(1);
            Assert.Equal(200, other.targetTexture.width);
            Assert.Equal(150, other.targetTexture.height);
        }
    }
}
