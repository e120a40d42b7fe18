using Packages.UIController;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.UI
{
    public class PanelAnimationTests : SceneTest
    {
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(expected == actual, $"{expected} != {actual}");

        [Fact]
        public void APanelSlidesInFromItsOpenSideOutToItsCloseSideAndMoveShowsItAtOnce()
        {
            var go = new GameObject("Panel");
            var rect = go.AddComponent<RectTransform>();
            (rect.sizeDelta, rect.anchoredPosition, rect.localRotation) = (new Vector2(100, 50), new Vector2(10, 0), Quaternion.Euler(0, 0, 15));
            var panel = go.AddComponent<UIPanel>();
            (panel.onOpen, panel.onClose, panel.animationTime) = (UIPanel.AnimationType.Left, UIPanel.AnimationType.Down, 0.5f);
            var animation = go.AddComponent<PanelAnimation>();
            Frames(1);
            Near(new Vector3(-70, 0, 0), rect.anchoredPosition);
            Frames(4);
            Near(new Vector3(10, 0, 0), rect.anchoredPosition);
            Assert.Equal(PanelAnimation.PanelState.Enabled, animation.state);

            panel.Close();
            Frames(2);
            Near(new Vector3(10, -20, 0), rect.anchoredPosition);
            Frames(4);
            Assert.False(go.activeSelf);
            Near(new Vector3(10, 0, 0), rect.anchoredPosition);

            panel.Show();
            Near(new Vector3(-90, 0, 0), rect.anchoredPosition);
            rect.localRotation = Quaternion.identity;
            animation.Move(animation.ShowPosition, animation.ShowRotation);
            Near(new Vector3(10, 0, 0), rect.anchoredPosition);
            Near(new Vector3(0, 0, 15), rect.localEulerAngles);
            Frames(1);
            Assert.Equal(PanelAnimation.PanelState.Enabled, animation.state);
        }

        [Fact]
        public void TheTutorialFrameIsLaidAroundTheFingerEachLateUpdate()
        {
            var panel = Add<GameTutorialPanel>(Add<Canvas>());
            panel.transform.parent.position = new Vector3(50, 0, 0);
            RectTransform Rect(float width, float height)
            {
                var rect = Add<RectTransform>(panel);
                rect.sizeDelta = new Vector2(width, height);
                return rect;
            }
            (panel.center, panel.left, panel.right, panel.finger) = (Rect(100, 100), Rect(200, 100), Rect(300, 100), Rect(10, 10));
            (panel.top, panel.bottom) = (Rect(500, 40), Rect(500, 60));

            panel.SetPosition(new Vector3(300, 200, 0));
            Frames(1);
            Near(new Vector3(300, 200, 0), panel.center.position);
            var middle = panel.center.localPosition;
            Near(middle + new Vector3(-150, 0, 0), panel.left.localPosition);
            Near(middle + new Vector3(200, 0, 0), panel.right.localPosition);
            Near(middle + new Vector3(0, 70, 0), panel.top.localPosition);
            Near(middle + new Vector3(0, -80, 0), panel.bottom.localPosition);
        }
    }
}
