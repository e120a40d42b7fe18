using System;
using System.Linq;
using System.Reflection;
using CerealDevelopment.LifetimeManagement;
using GameWorld.Islands;
using Per.Opening;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.UI
{
    public class AddItemsPanelTests : SceneTest
    {
        /// <summary>
        /// Any collector the panel perceives.
        /// </summary>
        public class Collector : LifetimeMonoBehaviour, ICollectAbility
        {
            public event Action<ICollectAbility, ItemContainer> Collected;

            public void Collect(ItemContainer items) => Collected?.Invoke(this, items);
        }

        [Fact]
        public void EachCollectionFliesOneIconFromItsSourceToTheMenuScreenInHalfASecond()
        {
            Add<Camera>().transform.position = new Vector3(0, 0, -10);
            var menu = Add<MenuFactory>();
            menu.screen = Add<RectTransform>(menu).gameObject;
            menu.screen.transform.position = new Vector3(800, 900, 0);
            var panel = Add<AddItemsPanel>();
            panel.iconPrefab = EngineLoop.Prefab("Icon").AddComponent<CanvasGroup>();
            panel.badgePrefab = EngineLoop.Prefab("Badge").AddComponent<CanvasGroup>();
            var collector = Add<Collector>();
            var crate = Add<CrateAbility>();
            var source = new GameObject("Source").transform;
            source.position = new Vector3(3, 2, 10);
            Frames(1);

            collector.Collect(new ItemContainer { sourcePoint = source });
            ((Action<CrateAbility>)typeof(CrateAbility).GetField("Collected", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(crate))(crate);
            var icons = panel.GetComponentsInChildren<CanvasGroup>();
            Assert.Equal(new[] { "Icon(Clone)", "Badge(Clone)" }, icons.Select(icon => icon.name));
            var start = Camera.main.WorldToScreenPoint(source.position);
            Assert.True(start == icons[0].transform.position);
            Assert.True(Camera.main.WorldToScreenPoint(panel.transform.position) == icons[1].transform.position);
            Frames(4);
            Assert.True(Vector3.Distance(start + 0.64f * (menu.screen.transform.position - start), icons[0].transform.position) < 0.01f);
            Frames(2);
            Assert.Empty(panel.GetComponentsInChildren<CanvasGroup>());
        }
    }
}
