using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
    public class LevelEndPanelTests : SceneTest
    {
        [Fact]
        public void ShowRevealsTheOutcomeThenTheRewardAndASecondShowStopsTheFirstAnimation()
        {
            var panel = Add<LevelEndPanel>();
            var group = panel.gameObject.AddComponent<CanvasGroup>();
            GameObject win = Add<Image>(panel).gameObject, lose = Add<Image>(panel).gameObject;
            (panel.winObjects, panel.loseObjects) = (new List<GameObject> { win }, new List<GameObject> { lose });
            panel.rewardText = Add<Text>(panel);
            panel.rewardText.text = "3";
            Frames(1);
            Assert.False(panel.gameObject.activeSelf);

            panel.Show(true, 5);
            Assert.Equal((true, true, false, ""), (panel.gameObject.activeSelf, win.activeSelf, lose.activeSelf, panel.rewardText.text));
            Frames(3);
            panel.Show(false, 7);
            Assert.Equal((false, true), (win.activeSelf, lose.activeSelf));
            Frames(3);
            Assert.Equal("", panel.rewardText.text);
            Assert.True(group.alpha < 1);
            Frames(3);
            Assert.Equal(("7", 1f), (panel.rewardText.text, group.alpha));
        }
    }
}
