using System.Collections.Generic;
using GameWorld.Characters;
using GameWorld.Islands;
using GameWorld.Items;
using Packages.UIController;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
    public class BuildPanelTests : SceneTest
    {
        static void Click(Component target) => ExecuteEvents.Execute(target.gameObject, new PointerEventData(null), ExecuteEvents.pointerClickHandler);

        static Character Member(Component team, float buildSpeed, params ItemObject[] items)
        {
            var character = Add<Character>(team);
            character.values.buildSpeed.value = buildSpeed;
            character.gameObject.AddComponent<InventoryAbility>().items.AddRange(items);
            return character;
        }

        [Fact]
        public void AViewsClickGivesEachBuilderATaskThenClosesThePanelAndALaterClickRetargetsIt()
        {
            var wood = EngineLoop.Prefab("Wood").AddComponent<ItemObject>();
            wood.title = "Wood";
            var island = Add<Island>();
            var part = Add<IslandPart>(island);
            part.inputItem = wood;
            part.inputItemCount = 3;
            var build = part.gameObject.AddComponent<BuildPartAbility>();
            build.requiredItems.Add(new ItemContainer { item = wood, count = 2 });
            var team = Add<TeamInstanceAbility>(Add<GameCycle>(island));
            Character builder = Member(team, 1f, wood, wood, wood), idle = Member(team, 0f, wood);
            var prefab = EngineLoop.Prefab("View").AddComponent<BuildTargetView>();
            prefab.buildButton = Add<Button>(prefab);
            prefab.titleText = Add<Text>(prefab);
            prefab.tokenSlot = Add<InventoryAbility>(prefab);
            prefab.token = Add<InventoryAbility>(prefab);
            prefab.token.items.AddRange(new[] { wood, wood });
            var panel = Add<UIPanel>();
            panel.contents = panel.transform;
            var buildPanel = panel.gameObject.AddComponent<BuildPanel>();
            buildPanel.buildViewPrefab = prefab;
            Set(buildPanel, "buildTaskPrefab", EngineLoop.Prefab("Task").AddComponent<BuildIslandPartTask>());
            Set(buildPanel, "targetTeam", team);
            Frames(1);

            buildPanel.AddView(build);
            var view = panel.GetComponentInChildren<BuildTargetView>();
            Assert.Equal("Wood", view.titleText.text);
            Assert.Equal((wood, 3), (view.tokenSlot.filter.item, view.tokenSlot.filter.count));
            view.token.items.Remove(wood);
            Frames(1);
            Click(view.buildButton);
            Assert.Null(builder.currentTask);
            view.token.items.Add(wood);
            Frames(1);
            Click(view.buildButton);
            var task = Assert.IsType<BuildIslandPartTask>(builder.currentTask);
            Assert.Same(build, task.buildPart);
            Assert.Null(idle.currentTask);
            Assert.Equal(new[] { wood, wood }, view.tokenSlot.items);
            Frames(1);
            Assert.True(view == null);
            Assert.False(panel.gameObject.activeSelf);

            panel.Show();
            buildPanel.AddView(build);
            builder.currentTask = null;
            Frames(1);
            Click(panel.GetComponentInChildren<BuildTargetView>().buildButton);
            Assert.Same(task, builder.currentTask);
            Assert.Single(builder.GetComponentsInChildren<BuildIslandPartTask>());
        }

        [Fact]
        public void SetBuildingShowsTheCurrentLevelsPieceAndPrice()
        {
            var plank = EngineLoop.Prefab("Plank").AddComponent<ItemObject>();
            plank.description = "Cut wood";
            plank.icon = new Sprite();
            var build = Add<BuildPartAbility>(Add<IslandPart>());
            build.requiredItems.Add(new ItemContainer { item = plank, count = 4 });
            var prefab = EngineLoop.Prefab("View").AddComponent<BuildTargetView>();
            prefab.buildButton = Add<Button>(prefab);
            (prefab.titleText, prefab.descriptionText, prefab.priceText) = (Add<Text>(prefab), Add<Text>(prefab), Add<Text>(prefab));
            prefab.icon = Add<Image>(prefab);
            var view = Object.Instantiate(prefab);

            view.SetBuilding(build);
            Assert.Equal(("Plank", "Cut wood", "4"), (view.titleText.text, view.descriptionText.text, view.priceText.text));
            Assert.Same(plank.icon, view.icon.sprite);
        }
    }
}
