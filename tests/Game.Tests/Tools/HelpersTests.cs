using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tools
{
    public class ColourNumberAndLayerHelpersTests : SceneTest
    {
        [Fact]
        public void ColoursLayersAndNumbersConvert()
        {
            Assert.Equal(new Color(1, 0, 0), "#FF0000".Hex());
            // Text that does not parse gives magenta.
            Assert.Equal(Color.magenta, "not a colour".Hex());
            // Output is AARRGGBB.
            Assert.Equal("FFFF0000", Color.red.Hex());
            // An alpha of 128/255 is written as 80.
            Assert.Equal("8000FF00", new Color(0, 1, 0, 128 / 255f).Hex());
            // RGB is inverted and alpha kept.
            Assert.Equal(new Color(0.75f, 1, 0, 0.5f), new Color(0.25f, 0, 1, 0.5f).Invert());
            // A mask of 12 has bits 2 and 3 set; the lowest, 2, is returned.
            Assert.Equal(2, ((LayerMask)12).ToLayer());
            // An empty mask gives 31.
            Assert.Equal(31, ((LayerMask)0).ToLayer());
            Assert.Equal(32, (int)5.ToLayerMask());
            // Mathf.RoundToInt rounds halves to even, so 2.5 gives 2.
            Assert.Equal(2, 2.5f.RoundToInt());
            // The lower bound counts as inside.
            Assert.True(3f.IsBetween(3f, 4f));
            Assert.False(5.IsBetween(1, 4));
            Assert.Equal(55, MathExtensions.Fibonacci(10));
            Assert.Equal(120, MathExtensions.Factorial(5));
        }

        [Fact]
        public void PostfixShortensThousandsMillionsAndBillions()
        {
            Assert.Equal("999", 999.GetPostfix());
            Assert.Equal("1k", 1000.GetPostfix());
            Assert.Equal("999k", 999999.GetPostfix());
            Assert.Equal("1m", 1000000.GetPostfix());
            Assert.Equal("123m", 123456789.GetPostfix());
            // Values are truncated, not rounded: 999999 gives 999k, and 2147483647 gives 2b.
            Assert.Equal("2b", int.MaxValue.GetPostfix());
        }
    }

    public class ObjectHelpersTests : SceneTest
    {
        [Fact]
        public void RandomPicksTransformsActivationAndLayers()
        {
            // A fixed seed makes the 60 picks repeatable, and they must cover all three items.
            Random.InitState(7);
            var items = new List<string> { "a", "b", "c" };
            var picks = Enumerable.Range(0, 60).Select(_ => items.GetRandom()).ToList();
            Assert.Equal(items, picks.Distinct().OrderBy(p => p));
            Assert.Equal(4, new HashSet<int> { 4 }.GetRandom());
            var bounds = new Bounds(new Vector3(1, 2, 3), new Vector3(2, 0, 4));
            // The zero-height bounds keep every point at y 2.
            Assert.All(Enumerable.Range(0, 20).Select(_ => bounds.RandomPointInBounds()), p => Assert.True(bounds.Contains(p) && p.y == 2));

            var parent = Add<Transform>(null, "parent");
            parent.position = new Vector3(5, 0, 0);
            parent.localScale = new Vector3(2, 2, 2);
            var child = Add<Transform>(parent, "child");
            child.localPosition = Vector3.one;
            child.localEulerAngles = new Vector3(0, 90, 0);
            // ResetWorld sets world position to zero and local scale to one, so under a parent
            // scaled by 2 the lossy scale is 2.
            child.ResetWorld();
            Assert.Equal(Vector3.zero, child.position);
            Assert.Equal(new Vector3(2, 2, 2), child.lossyScale);
            // ResetLocal zeroes the local position, which puts the child on the parent's position.
            child.ResetLocal();
            Assert.Equal(new Vector3(5, 0, 0), child.position);

            var hidden = Add<Transform>(child, "hidden");
            hidden.gameObject.SetActive(false);
            // The layer also reaches inactive children.
            parent.gameObject.SetLayerRecursively(8);
            Assert.All(new[] { parent, child, hidden }, t => Assert.Equal(8, t.gameObject.layer));
            child.SetObjectActive(false);
            Assert.False(child.gameObject.activeSelf);
        }

        [Fact]
        public void UIExtensionsHideGroupsAndGiveCamerasATextureOfTheImageSize()
        {
            var group = Add<CanvasGroup>();
            // Hiding sets alpha to 0 and turns off interaction and raycasts; showing restores all
            // three.
            group.SetActive(false);
            Assert.Equal((0f, false, false), (group.alpha, group.interactable, group.blocksRaycasts));
            group.SetActive(true);
            Assert.Equal((1f, true, true), (group.alpha, group.interactable, group.blocksRaycasts));

            var image = Add<RawImage>();
            image.rectTransform.sizeDelta = new Vector2(64.7f, 32);
            var camera = Add<Camera>();
            var previous = new RenderTexture(8, 8, 0);
            camera.targetTexture = previous;
            var texture = image.SetupRenderTexture(camera);
            // The width 64.7 is truncated to 64, and the depth is 24; the camera's previous
            // texture is replaced.
            Assert.Equal((64, 32, 24), (texture.width, texture.height, texture.depth));
            Assert.Same(texture, camera.targetTexture);
            Assert.Same(texture, image.texture);
        }
    }

    public class CSVReaderTests : SceneTest
    {
        [Fact]
        public void SplitsQuotedEmptyAndUnevenRowsIntoAGridAndLogsIt()
        {
            Assert.Equal(new[] { "a", "", "c" }, CSVReader.SplitCsvLine("a,,c"));
            // SplitCsvLine keeps quoted commas and leaves doubled quotes doubled.
            Assert.Equal(new[] { "x, y", "say \"\"hi\"\"" }, CSVReader.SplitCsvLine("\"x, y\",\"say \"\"hi\"\"\""));
            var grid = CSVReader.SplitCsvGrid("name,hp\n\"Orc, big\",\"1\"\"0\"\nsolo");
            // The grid is indexed [column, row] and is one larger each way than the data: 2
            // columns and 3 rows give 3 by 4.
            Assert.Equal((3, 4), (grid.GetLength(0), grid.GetLength(1)));
            Assert.Equal(new[] { "name", "Orc, big", "solo" }, new[] { grid[0, 0], grid[0, 1], grid[0, 2] });
            // The grid removes doubled quotes, so "1""0" becomes 10.
            Assert.Equal("10", grid[1, 1]);
            // Short rows leave nulls.
            Assert.Null(grid[1, 2]);
            Assert.Empty(CSVReader.SplitCsvGrid(""));

            CSVReader.DebugOutputGrid(grid);
            // Each cell is followed by "|", null prints as empty, and the extra column and row are
            // not printed.
            Assert.Equal("name|hp|\nOrc, big|10|\nsolo||\n", EngineLoop.Log.Last().message);
        }
    }
}
