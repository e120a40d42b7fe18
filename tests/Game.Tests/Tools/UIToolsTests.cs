/*
 * Covers small UI helper components: a canvas toggle, image colours tied to a component's enabled
 * state, a slider that exposes pointer callbacks, a graphic that draws nothing, and a text cleaner
 * run from OnValidate. Two nested probe subclasses expose protected state for the assertions:
 * ProbeSlider reads the selectable's pointer flags, and ProbeGraphic counts mesh rebuilds while
 * still allowing the base mesh to be built on demand.
 */
using System.Collections.Generic;
using System.Reflection;
using Packages.Tools;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.Tools
{
    public class UIToolsTests : SceneTest
    {
        public class ProbeSlider : UISlider
        {
            /// <summary>
            /// Reads the selectable's protected pointer flags as a pair, so callbacks can record
            /// them at the moment they run.
            /// </summary>
            public (bool inside, bool down) State => (isPointerInside, isPointerDown);
        }

        public class ProbeGraphic : NonDrawingGraphic
        {
            /// <summary>
            /// Counts calls to the overridden OnPopulateMesh, that is, mesh rebuilds.
            /// </summary>
            public int rebuilds;

            /// <summary>
            /// Runs the base mesh population directly, bypassing the counter, and reports how many
            /// vertices it produced.
            /// </summary>
            public int Draw(VertexHelper vh)
            {
                base.OnPopulateMesh(vh);
                return vh.currentVertCount;
            }

            protected override void OnPopulateMesh(VertexHelper vh) => rebuilds++;
        }

        [Fact]
        public void CanvasHiderHidesThenShowsItsCanvases()
        {
            var canvases = new List<Canvas> { Add<Canvas>(), Add<Canvas>() };
            var hider = Add<CanvasHider>();
            hider.canvases = canvases;
            // OnClick toggles: the first call disables every listed canvas and the second enables
            // them again.
            hider.OnClick();
            Assert.All(canvases, c => Assert.False(c.enabled));
            hider.OnClick();
            Assert.All(canvases, c => Assert.True(c.enabled));
        }

        [Fact]
        public void ButtonColoursFollowTheComponentsEnabledState()
        {
            var image = Add<Image>();
            var go = new GameObject("button");
            // The object stays inactive while the setups are assigned, so activation is what first
            // applies the active colour.
            go.SetActive(false);
            var colors = go.AddComponent<CustomButtonColors>();
            colors.setups = new[] { new CustomButtonColors.ImageSetup { image = image, activeColor = Color.green, unactiveColor = Color.red } };
            go.SetActive(true);
            Assert.Equal(Color.green, image.color);
            // Disabling the component switches the image to the inactive colour, and enabling
            // switches it back.
            colors.enabled = false;
            Assert.Equal(Color.red, image.color);
            colors.enabled = true;
            Assert.Equal(Color.green, image.color);
        }

        [Fact]
        public void SliderRaisesEachPointerCallbackBeforeTheSliderReacts()
        {
            var slider = Add<ProbeSlider>();
            var data = new PointerEventData(null);
            var seen = new List<string>();
            // The enter handler also checks that it received the same event data that was passed
            // to the slider.
            slider.pointerEnter += e => seen.Add("enter " + slider.State + (e == data));
            slider.pointerDown += e => seen.Add("down " + slider.State);
            slider.pointerUp += e => seen.Add("up " + slider.State);
            slider.pointerExit += e => seen.Add("exit " + slider.State);
            slider.OnPointerEnter(data);
            slider.OnPointerDown(data);
            slider.OnPointerUp(data);
            slider.OnPointerExit(data);
            // Each callback sees the flags from before the slider updates them: enter sees neither
            // set, down sees inside only, up still sees down, and exit still sees inside.
            // Afterwards both flags are cleared.
            Assert.Equal(new[] { "enter (False, False)True", "down (True, False)", "up (True, True)", "exit (True, False)" }, seen);
            Assert.Equal((false, false), slider.State);
        }

        [Fact]
        public void NonDrawingGraphicDrawsAndRebuildsNothing()
        {
            var graphic = Add<ProbeGraphic>();
            graphic.color = Color.red;
            // A colour change and a dirty material over two frames must not cause any mesh
            // rebuild.
            graphic.SetMaterialDirty();
            Frames(2);
            Assert.Equal(0, graphic.rebuilds);
            // The base population emits zero vertices.
            Assert.Equal(0, graphic.Draw(new VertexHelper()));
        }

        [Fact]
        public void CleanerDisablesEveryTextAndClearsItsFlag()
        {
            var texts = new[] { Add<UI_Text>(), Add<UI_Text>() };
            var cleaner = Add<TextComponentsCleaner>();
            cleaner.clean = true;
            // OnValidate is non-public, so reflection calls it; with clean set, it disables each
            // text and resets the flag.
            typeof(TextComponentsCleaner).GetMethod("OnValidate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cleaner, null);
            Assert.All(texts, t => Assert.False(t.enabled));
            Assert.False(cleaner.clean);
        }
    }
}
