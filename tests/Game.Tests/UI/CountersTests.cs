using Gameplay.Meta;
using GameWorld.Characters;
using GameWorld.Items;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests.UI
{
    public class CountersTests : SceneTest
    {
        [Fact]
        public void CountersShowTheCountsAndFollowEveryChange()
        {
            var wood = EngineLoop.Prefab("Wood").AddComponent<ItemObject>();
            var stock = Add<InventoryAbility>();
            stock.items.AddRange(new[] { wood, wood });
            var bag = Add<InventoryAbility>();
            bag.items.Add(wood);
            var items = Add<ItemCounter>();
            (items.item, items.inventory, items.text) = (wood, bag, Add<Text>(items));
            var badges = Add<BadgesAbility>(Add<MetaGameplay>());
            var badgesCounter = Add<BadgesCounter>();
            (badgesCounter.badges, badgesCounter.text) = (badges, Add<Text>(badgesCounter));
            badges.BadgesCount = 5;
            Frames(1);

            Assert.Equal(("1", "5"), (items.text.text, badgesCounter.text.text));
            stock.Move(wood, bag.items);
            Assert.Equal("2", items.text.text);
            bag.Move(wood, stock.items);
            Assert.Equal("1", items.text.text);
            BadgesAbility.AddBadgesCheat();
            Assert.Equal("15", badgesCounter.text.text);
        }
    }
}
