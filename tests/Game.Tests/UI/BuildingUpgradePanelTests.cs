using System.Collections.Generic;
using Gameplay.Meta;
using GameWorld.Islands;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
    public class BuildingUpgradePanelTests : SceneTest
    {
        [Fact]
        public void TheUpgradeButtonShowsAndUpgradesOnlyWhileTheBadgesCoverThePrice()
        {
            var badges = Add<BadgesAbility>(Add<MetaGameplay>());
            var setup = ScriptableObject.CreateInstance<BuildingSetup>();
            setup.name = "Mill";
            setup.upgradePrices = new List<int> { 5, 50 };
            setup.buildingDescription = "Grinds";
            var prefab = EngineLoop.Prefab("Panel").AddComponent<BuildingUpgradePanel>();
            (prefab.nameText, prefab.descriptionText, prefab.priceText) = (Add<Text>(prefab), Add<Text>(prefab), Add<Text>(prefab));
            prefab.iconImage = Add<Image>(prefab);
            prefab.activeButton = new GameObject("Active");
            prefab.activeButton.transform.SetParent(prefab.transform);
            prefab.upgradeButton = Add<Button>(prefab.activeButton.transform);
            prefab.unactiveButton = Add<Image>(prefab).gameObject;
            var panel = Object.Instantiate(prefab);
            void Click() => ExecuteEvents.Execute(panel.upgradeButton.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);
            badges.BadgesCount = 3;
            Frames(1);

            panel.SetBuilding(setup);
            Assert.Equal(("Mill", "Grinds", "5"), (panel.nameText.text, panel.descriptionText.text, panel.priceText.text));
            Assert.Equal((false, true), (panel.activeButton.activeSelf, panel.unactiveButton.activeSelf));
            badges.BadgesCount = 6;
            Frames(1);
            Assert.Equal((true, false), (panel.activeButton.activeSelf, panel.unactiveButton.activeSelf));
            badges.BadgesCount = 4;
            Click();
            Assert.Equal(4, badges.BadgesCount);
            badges.BadgesCount = 6;
            Click();
            Assert.Equal(1, badges.BadgesCount);
            Assert.Equal(50, setup.EnabledLevel.price);
            Frames(1);
            Assert.Equal((false, true), (panel.activeButton.activeSelf, panel.unactiveButton.activeSelf));
        }
    }
}
