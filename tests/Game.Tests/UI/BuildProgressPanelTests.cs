using System;
using System.Reflection;
using GameWorld.Characters;
using GameWorld.Islands;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
    public class BuildProgressPanelTests : SceneTest
    {
        /// <summary>
        /// BuildAbility's own work belongs to the core loop; here its events and progress are driven as it would drive them.
        /// </summary>
        static void Raise(BuildAbility ability, string name) =>
            ((Action<BuildAbility>)typeof(BuildAbility).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(ability))?.Invoke(ability);

        static BuildAbility Builder(Island island)
        {
            var character = Add<Character>(island);
            character.transform.position = new Vector3(2, 0, 10);
            var ability = character.gameObject.AddComponent<BuildAbility>();
            ability.IsActive = false;
            return ability;
        }

        [Fact]
        public void ABuilderOnTheFocusIslandGetsABarThatFollowsItsProgressUntilTheBuildEnds()
        {
            var camera = Add<Camera>();
            var island = Add<Island>();
            Gameplay.tutorial.focusIsland = island;
            BuildAbility builder = Builder(island), elsewhere = Builder(Add<Island>());
            var prefab = EngineLoop.Prefab("Bar").AddComponent<BuildProgressView>();
            prefab.fillImage = Add<Image>(prefab);
            var panel = Add<BuildProgressPanel>();
            panel.barPrefab = prefab;
            Frames(1);

            Raise(builder, "BuildStarted");
            Raise(elsewhere, "BuildStarted");
            var bar = Assert.Single(panel.GetComponentsInChildren<BuildProgressView>());
            typeof(BuildAbility).GetProperty("BuildProgress").SetValue(builder, 0.5f);
            Frames(1);
            Assert.Equal(0.5f, bar.fillImage.fillAmount);
            Assert.Equal(camera.WorldToScreenPoint(new Vector3(2, 8, 10)) + Vector3.up * 130, bar.transform.position);
            typeof(BuildAbility).GetProperty("BuildProgress").SetValue(builder, 1f);
            Frames(1);
            Assert.False(bar.gameObject.activeSelf);
            Raise(elsewhere, "BuildEnded");
            Raise(builder, "BuildEnded");
            Frames(1);
            Assert.True(bar == null);
        }
    }
}
