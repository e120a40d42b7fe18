using System;
using System.Linq;
using StylizedWaterShader;
using UnityEngine;
using UnityEngine.Rendering;
using Xunit;

namespace Game.Tests.Tools
{
    public class RenderingTests : SceneTest
    {
        [Fact]
        public void ConvertCopiesIntoRgb24OnDesktopAndArgb32Elsewhere()
        {
            var source = new Texture2D(4, 2);
            // Alpha is 0 here so the two formats differ: RGB24 drops alpha and reads back as 1,
            // while ARGB32 keeps the 0.
            source.SetPixel(3, 1, new Color(1, 0, 0, 0));
            var rt = new RenderTexture(4, 2, 0);
            Graphics.Blit(source, rt);

            var desktop = RenderTextureToTexture2D.Convert(rt);
            Assert.Equal((TextureFormat.RGB24, 4, 2), (desktop.format, desktop.width, desktop.height));
            Assert.Equal(new Color(1, 0, 0, 1), desktop.GetPixel(3, 1));
            // Switching the platform is what makes Convert pick ARGB32 instead of RGB24 for the
            // same render texture.
            EngineLoop.SetPlatform(RuntimePlatform.Android);
            var mobile = RenderTextureToTexture2D.Convert(rt);
            Assert.Equal(TextureFormat.ARGB32, mobile.format);
            Assert.Equal(new Color(1, 0, 0, 0), mobile.GetPixel(3, 1));
        }

        [Fact]
        public void AtlasLoadsItsTextureFromTheBinaryDataAndARenderTextureWhenAsked()
        {
            // 2 x 2 pixels of four half floats each, the bottom row first.
            var data = Enumerable.Range(0, 16).SelectMany(i => BitConverter.GetBytes((Half)(i / 16f))).ToArray();
            var atlas = ScriptableObject.CreateInstance<AnimationsAtlas>();
            atlas.atlasSize = 2;
            atlas.atlasBin = new TextAsset(data);
            atlas.Load();
            Assert.Equal((2, 2), (atlas.atlas.width, atlas.atlas.height));
            // Pixel (1,1) is the fourth pixel, bottom row first, so it holds half floats 12 to 15,
            // each divided by 16.
            Assert.Equal(new Color(12 / 16f, 13 / 16f, 14 / 16f, 15 / 16f), atlas.atlas.GetPixel(1, 1));
            Assert.Null(atlas.renderTextureAtlas);

            atlas.UseRenderTexture = true;
            atlas.Load();
            // ReadPixels copies from the active render texture, so the atlas's texture must be
            // made active first.
            RenderTexture.active = atlas.renderTextureAtlas;
            var copy = new Texture2D(2, 2, TextureFormat.RGBAHalf, false);
            copy.ReadPixels(new Rect(0, 0, 2, 2), 0, 0);
            Assert.Equal(atlas.atlas.GetPixels(), copy.GetPixels());
        }

        [Fact]
        public void ShadowCameraRendersIntoTheProjectorMaterialsTexture()
        {
            var camera = Add<Camera>(null, "ShadowCamera");
            var material = new Material(Shader.Find("Projector/Multiply"));
            var go = new GameObject("Shadows");
            // Kept inactive so the camera and material are assigned before the manager's
            // enable-time setup runs.
            go.SetActive(false);
            var shadows = go.AddComponent<ShadowManager>();
            shadows.camera = camera;
            shadows.projectorMaterial = material;
            go.SetActive(true);
            Assert.NotNull(shadows.GetRenderTexture());
            Assert.Same(shadows.GetRenderTexture(), camera.targetTexture);
            Assert.Same(shadows.GetRenderTexture(), material.mainTexture);
            Assert.False(camera.enabled);
        }

        [Fact]
        public void WaterShadowBufferIsOnTheLightWhileEnabled()
        {
            var light = Add<Light>();
            light.type = LightType.Directional;
            var caster = Add<StylizedWaterShadowCaster>();
            // With no light assigned the caster is expected to stay disabled.
            Assert.False(caster.enabled);

            caster.dirLight = light;
            caster.enabled = true;
            Assert.Equal("StylizedWater ShadowMap", light.GetCommandBuffers(LightEvent.AfterShadowMap).Single().name);
            Assert.Equal(DepthTextureMode.Depth, caster.GetComponent<Camera>().depthTextureMode);
            caster.enabled = false;
            Assert.Empty(light.GetCommandBuffers(LightEvent.AfterShadowMap));
        }
    }
}
