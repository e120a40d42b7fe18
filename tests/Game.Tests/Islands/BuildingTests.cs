using System.Collections.Generic;
using System.Linq;
using Gameplay.Meta;
using GameWorld.Characters;
using GameWorld.Islands;
using GameWorld.Items;
using Pathfinding;
using UI;
using UnityEngine;
using Xunit;

namespace Game.Tests.Islands
{
    public class BuildPartAbilityTests : SceneTest
    {
        [Fact]
        public void ClicksOnTheUpgradableCompleteLevelsThatShowTheBuildingsModels()
        {
            var part = Part();
            var build = Add<BuildPartAbility>(part);
            var building = build.gameObject.AddComponent<SpawnerBuildingAbility>();
            building.models = Enumerable.Range(0, 3).Select(i => Add<GraphUpdateScene>(building, "model" + i).gameObject).ToList();
            building.modifyWalkability = true;
            build.target = building;
            var upgradable = Add<UpgradableAbility>(part);
            upgradable.clickReceiver = Add<PointerClickReceiver>(upgradable);
            var events = new List<string>();
            build.Built += _ => events.Add("built " + build.IsConstructed);
            build.Changed += _ => events.Add("changed " + build.IsConstructed);
            building.Changed += _ => events.Add("level " + building.GetLevel());
            Frames(1);
            Click(upgradable.clickReceiver);
            Assert.Equal(new[] { "level 1", "built True", "changed True" }, events);
            Assert.Equal(new[] { false, true, false }, building.models.Select(m => m.activeSelf));
            Assert.Equal(new[] { true, false, true }, building.models.Select(m => m.GetComponent<GraphUpdateScene>().setWalkability));
            upgradable.IsActive = false;
            Click(upgradable.clickReceiver);
            Assert.Equal(1, building.GetLevel());
            upgradable.IsActive = true;
            Click(upgradable.clickReceiver);
            Assert.Equal(new[] { "level 2", "changed True" }, events.Skip(3));
            Assert.True(building.models[2].activeSelf);
        }

        [Fact]
        public void SetupUpgradesWhileTheBadgesCoverTheNextPrice()
        {
            var badges = Add<BadgesAbility>(Add<MetaGameplay>());
            var setup = ScriptableObject.CreateInstance<BuildingSetup>();
            setup.upgradePrices = new List<int> { 5, 8 };
            Frames(1);
            badges.BadgesCount = 10;
            Assert.True(setup.CanUpgrade);
            setup.Upgrade();
            Assert.Equal(5, badges.BadgesCount);
            Assert.Equal(8, setup.EnabledLevel.price);
            Assert.False(setup.CanUpgrade);
            badges.BadgesCount = 8;
            setup.Upgrade();
            Assert.Equal(0, badges.BadgesCount);
            Assert.Null(setup.EnabledLevel);
            Assert.False(setup.CanUpgrade);
        }
    }

    public class OilRigAbilityTests : SceneTest
    {
        [Fact]
        public void RigPaysItsItemEveryCooldownAndTurnsTheRotorByTheCurve()
        {
            var rig = Add<OilRigAbility>(Part());
            rig.incomeCooldown = 1f;
            rig.incomeCount = 3;
            rig.item = Add<ItemObject>();
            rig.accelerationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            rig.rotorBone00 = new GameObject("rotor").transform;
            var paid = new List<ItemContainer>();
            rig.Collected += (source, income) => paid.Add(source == (ICollectAbility)rig ? income : null);
            // 0.75 of the curve's cycle gives 0.75 of 3600 * 0.1 degrees a second.
            Frames(1, 0.25f);
            Assert.Equal(67.5f, rig.rotorBone00.localEulerAngles.y, 2);
            Assert.Empty(paid);
            Frames(8, 0.25f);
            Assert.Equal(2, paid.Count);
            Assert.All(paid, income => Assert.Equal((rig.item, 3, rig.transform), (income.item, income.count, income.sourcePoint)));
        }
    }

    public class SpawnerBuildingAbilityTests : SceneTest
    {
        private static (BuildPartAbility, SpawnerBuildingAbility) Spawner(float hp = 0f)
        {
            var prefab = EngineLoop.Prefab("unit");
            var unit = prefab.AddComponent<Character>();
            Set(prefab.AddComponent<HealthAbility>(), "hp", hp);
            prefab.AddComponent<LevelAbility>();
            prefab.AddComponent<UpgradableUnitAbility>();
            var build = Add<BuildPartAbility>(Part());
            var spawner = build.gameObject.AddComponent<SpawnerBuildingAbility>();
            spawner.characterPrefab = unit;
            build.target = spawner;
            return (build, spawner);
        }

        private static BuildingAbility.LevelValues Hp(float hp)
        {
            var values = new BuildingAbility.LevelValues();
            values.abilities["HealthAbility"] = new Dictionary<string, float> { ["Hp"] = hp };
            return values;
        }

        [Fact]
        public void SpawnerKeepsOneUnitPerLevelWithTheLevelsHp()
        {
            var (build, spawner) = Spawner();
            spawner.spawnNewUnitsPerLevel = spawner.upgradeUnits = true;
            spawner.spawnSources = new List<Transform> { new GameObject("source").transform };
            spawner.spawnSources[0].position = new Vector3(2, 0, 0);
            spawner.levels[1] = Hp(5);
            spawner.levels[2] = Hp(7);
            var announced = new List<Character>();
            spawner.Spawned += (_, unit) => announced.Add(unit);
            build.CompleteNextLevel();
            Frames(1);
            var units = Get<List<Character>>(spawner, "spawned");
            Assert.Single(units);
            Assert.Equal(new Vector3(2, 0, 0), units[0].transform.position);
            Assert.Same(spawner.Owner.transform, units[0].transform.parent);
            build.CompleteNextLevel();
            Assert.Equal(units, announced);
            Assert.Equal(new[] { 5f, 7f }, units.Select(u => Get<float>(u.GetAbility<HealthAbility>(), "hp")));
            Assert.All(units, u => Assert.Equal(2, u.GetAbility<LevelAbility>().Level));
            var old = units.ToArray();
            spawner.Respawn();
            Frames(1);
            Assert.Equal(2, units.Count);
            Assert.All(old, u => Assert.True(u == null));
        }

        [Fact]
        public void AnyDamageKillsAUnitWhichComesBackAfterTheRegenerationTime()
        {
            var (build, spawner) = Spawner(100f);
            spawner.canRegenerate = true;
            spawner.timeToRegenerate = 1f;
            build.CompleteNextLevel();
            Frames(1);
            var units = Get<List<Character>>(spawner, "spawned");
            var first = units[0];
            first.TakeDamage(1f);
            Assert.Empty(units);
            Frames(4, 0.25f);
            Assert.Empty(units);
            Frames(2, 0.25f);
            Assert.NotSame(first, Assert.Single(units));
        }

        [Fact]
        public void SpawnedUnitsRideThePointsWithTimeSharedBySegmentLength()
        {
            var (build, spawner) = Spawner();
            var animator = Add<LocomotiveSpawnAnimator>(spawner.Owner);
            animator.positions = new[] { Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 0, 1) }
                .Select(p => { var point = new GameObject("point").transform; point.position = p; return point; }).ToList();
            animator.duration = 4f;
            animator.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            build.CompleteNextLevel();
            Frames(5, 0.5f);
            var unit = Get<List<Character>>(spawner, "spawned")[0].transform;
            Assert.Equal(new Vector3(2, 0, 0), unit.position);
            Assert.Equal(Vector3.one * 0.5f, unit.localScale);
            Frames(2, 0.5f);
            Assert.Equal(new Vector3(3, 0, 0), unit.position);
            Frames(1, 0.5f);
            Assert.Equal(new Vector3(3, 0, 1), unit.position);
        }
    }
}
