using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Xunit;

namespace Game.Tests.Tools
{
    public class EditorToolsTests : SceneTest
    {
        [Fact]
        public void ImporterFormatSetsTypeAndReadability()
        {
            var texture = new Texture2D(2, 2);
            AssetDatabase.CreateAsset(texture, "Assets/Icon.asset");
            var importer = (TextureImporter)AssetImporter.GetAtPath("Assets/Icon.asset");
            importer.textureType = TextureImporterType.NormalMap;
            // The importer goes back to Default and readable whatever type it had, without a
            // warning.
            TextureExtensions.SetTextureImporterFormat(texture, true);
            Assert.Equal((TextureImporterType.Default, true), (importer.textureType, importer.isReadable));
            Assert.DoesNotContain(EngineLoop.Log, l => l.type == LogType.Warning);
        }

        [Fact]
        public void BakingAtlasFillsA64By64BlockPerClipNormalisedIntoTheBounds()
        {
            // 32 vertices from (-1, -1, -0.5) to (1, 1, 0.5), 24 on the body, 8 on a child; 33 and 128 frames.
            var vertices = Enumerable.Range(0, 32).Select(v => new Vector3(v % 8 / 3.5f - 1, v / 8 / 1.5f - 1, v % 2 - 0.5f)).ToArray();
            var skin = Add<SkinnedMeshRenderer>(null, "Hero");
            var tail = Add<SkinnedMeshRenderer>(skin, "Tail");
            Mesh Part(Vector3[] part) => new Mesh { vertices = part, normals = part.Select(_ => Vector3.up).ToArray() };
            (skin.sharedMesh, tail.sharedMesh) = (Part(vertices[..24]), Part(vertices[24..]));
            skin.materials = new[] { new Material(Shader.Find("Unlit/VATAniamtion")) };
            skin.gameObject.AddComponent<BoxCollider>();
            var baker = skin.gameObject.AddComponent<AnimationClipTextureBaker>();
            baker.assetsPath = "Assets";
            baker.clips = new[] { new AnimationClip { length = 1, frameRate = 33 }, new AnimationClip { length = 2, frameRate = 64 } };
            baker.bakedMesh = new Mesh();

            // The bake is reached through the baker's single non-public context-menu method.
            var menu = typeof(AnimationClipTextureBaker).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic)
                .Single(m => m.IsDefined(typeof(ContextMenu)));
            menu.Invoke(baker, null);

            var position = (Texture2D)AssetDatabase.LoadAllAssetsAtPath("Assets/Res/Hero/Position.asset").Single();
            var normal = (Texture2D)AssetDatabase.LoadAllAssetsAtPath("Assets/Res/Hero/Normal.asset").Single();
            // Width is 64, and each clip gets a 64-row block, so two clips make 128 rows.
            Assert.Equal((64, 128), (position.width, position.height));
            // The collider is sized to the vertex bounds, (2, 2, 1).
            Assert.Equal(new Vector3(2, 2, 1), skin.GetComponent<BoxCollider>().size);
            // The pixels run row by row across each clip's 64-wide block, 32 to a frame.
            foreach (var (clip, frame, v) in new[] { (0, 32, 31), (1, 0, 0), (1, 127, 9) })
            {
                // For example, clip 1, frame 127, vertex 9: 32 × 127 + 9 = 4073, giving x 41 and
                // row 64 + 63 = 127.
                var (x, row) = ((32 * frame + v) % 64, 64 * clip + (32 * frame + v) / 64);
                var pixel = position.GetPixel(x, row);
                // Positions are stored relative to the bounds' minimum and divided by their size.
                var expected = new Vector3((vertices[v].x + 1) / 2, (vertices[v].y + 1) / 2, vertices[v].z + 0.5f);
                Assert.True(Vector3.Distance(expected, new Vector3(pixel.r, pixel.g, pixel.b)) < 0.002f);
                // The up normal (0, 1, 0) is stored as n × 0.5 + 0.5, with alpha 0.
                Assert.Equal(new Color(0.5f, 1, 0.5f, 0), normal.GetPixel(x, row));
            }
            Assert.Equal(new Vector4(0.5f, 0.5f, 0.5f, 0), skin.materials[0].GetVectorArray("AnimationData_1")[63]);
        }
    }
}
