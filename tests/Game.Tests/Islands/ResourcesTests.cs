using System.Collections.Generic;
using System.Linq;
using Gameplay.Meta;
using GameWorld.Characters;
using GameWorld.Islands;
using UI;
using UnityEngine;
using Xunit;
using IslandsHost = GameWorld.Islands.Islands;

namespace Game.Tests.Islands
{
    public class ItemsGeneratorAbilityTests : SceneTest
    {
        [Fact]
        public void GeneratorFillsTheRingUpToItsCapAndTracksWhereTheResourcesAre()
        {
            var host = Add<IslandsHost>();
            var island = Add<Island>(host);
            var ground = Add<GroundAbility>(Part(island));
            ground.transform.position = new Vector3(10, 0, 0);
            var prefab = EngineLoop.Prefab("resource");
            prefab.AddComponent<Character>();
            var generator = Add<ItemsGeneratorAbility>(island);
            Set(generator, "resourcePrefab", prefab.AddComponent<ItemResourceAbility>());
            Set(generator, "randomGenerationRadius", new Vector2(1, 3));
            Set(generator, "randomGenerationDelay", new Vector2(0.2f, 0.5f));
            Set(generator, "maxGeneratedResources", 2);
            Frames(20);
            var resources = host.GetComponentsInChildren<ItemResourceAbility>();
            Assert.Equal(2, resources.Length);
            Assert.All(resources, r => Assert.InRange(Vector3.Distance(ground.transform.position, r.transform.position), 1.001f, 3.001f));
            var targets = Get<List<Vector3>>(generator, "targetPositions");
            Assert.Equal(resources.Select(r => r.transform.position), targets);
            Object.Destroy(resources[0].gameObject);
            Frames(2);
            Assert.Equal(new[] { resources[1].transform.position }, targets);
            Frames(10);
            Assert.Equal(2, targets.Count);
        }
    }

    public class CrateAbilityTests : SceneTest
    {
        [Fact]
        public void FirstClickCollectsTheCrateForItsRewardAndOpensTheLid()
        {
            var badges = Add<BadgesAbility>(Add<MetaGameplay>());
            var crate = Add<CrateAbility>(Part());
            crate.reward = 5;
            crate.pointerClickReceiver = Add<PointerClickReceiver>(crate);
            var top = new GameObject("top").transform;
            Set(crate, "top", top);
            Set(crate, "topXRotationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 60f)));
            var collected = 0;
            crate.Collected += _ => collected++;
            Frames(1);
            Assert.Equal(0f, top.localEulerAngles.x);
            Click(crate.pointerClickReceiver);
            Click(crate.pointerClickReceiver);
            Assert.True(crate.isCollected);
            Assert.Equal(5, badges.BadgesCount);
            Assert.Equal(1, collected);
            Frames(1, 0.5f);
            Assert.Equal(30f, top.localEulerAngles.x, 2);
            Frames(2, 0.5f);
            Assert.Equal(60f, top.localEulerAngles.x, 2);
        }
    }
}
