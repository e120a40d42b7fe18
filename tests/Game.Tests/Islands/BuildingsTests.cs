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
    /// <summary>
    /// Clicking the upgrade receiver is what completes a build level; the building's models and
    /// walkability follow the new level.
    /// </summary>
    public class BuildPartAbilityTests : SceneTest
    {
        [Fact]
        public void ClicksCompleteLevelsThatShowTheBuildingsModels()
        {
            var part = Part();
            var build = Add<BuildPartAbility>(part);
            var building = build.target = build.gameObject.AddComponent<SpawnerBuildingAbility>();
            building.models = Enumerable.Range(0, 3).Select(_ => Add<GraphUpdateScene>(building).gameObject).ToList();
            building.modifyWalkability = true;
            var upgradable = Add<UpgradableAbility>(part);
            var receiver = upgradable.clickReceiver = Add<PointerClickReceiver>(upgradable);
            var events = new List<string>();
            build.Built += _ => events.Add("built");
            build.Changed += _ => events.Add("changed " + build.IsConstructed);
            building.Changed += b => events.Add("level " + b.GetLevel());
            // One frame runs first so the abilities are started before the click arrives.
            Frames(1);
            Click(receiver);
            // The order is asserted: the building reports its new level before the part reports it
            // was built and changed.
            Assert.Equal(new[] { "level 1", "built", "changed True" }, events);
            // At level 1, only model index 1 of the three is shown.
            Assert.Equal(new[] { false, true, false }, building.models.Select(m => m.activeSelf));
            // With modifyWalkability set, the shown model's area is made unwalkable and the hidden
            // models' areas walkable.
            Assert.Equal(new[] { true, false, true }, building.models.Select(m => m.GetComponent<GraphUpdateScene>().setWalkability));
        }
    }

    public class OilRigAbilityTests : SceneTest
    {
        [Fact]
        public void PaysEveryCooldownAndTurnsTheRotorByTheCurve()
        {
            var rig = Add<OilRigAbility>(Part());
            rig.incomeCooldown = 1f;
            rig.incomeCount = 3;
            rig.item = Add<ItemObject>();
            rig.accelerationCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            rig.rotorBone00 = new GameObject().transform;
            var paid = new List<(ICollectAbility, ItemObject, int, Transform)>();
            rig.Collected += (source, income) => paid.Add((source, income.item, income.count, income.sourcePoint));
            // The rotor angle follows the acceleration curve from the first frame on.
            Frames(1, 0.25f);
            Assert.Equal(67.5f, rig.rotorBone00.localEulerAngles.y, 2);
            // Nine 0.25 s frames make 2.25 s, so a 1 s cooldown pays exactly twice, 3 items each
            // time, from the rig's own transform.
            Frames(8, 0.25f);
            Assert.Equal(Enumerable.Repeat(((ICollectAbility)rig, rig.item, 3, rig.transform), 2), paid);
        }
    }

    public class SpawnerBuildingAbilityTests : SceneTest
    {
        /// <summary>
        /// Builds a unit prefab with health, level and upgrade abilities, then completes the first
        /// level so the spawner starts at level 1.
        /// </summary>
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
            build.CompleteNextLevel();
            return (build, spawner);
        }

        [Fact]
        public void KeepsOneUnitPerLevelWithTheLevelsHp()
        {
            var (build, spawner) = Spawner();
            spawner.spawnNewUnitsPerLevel = spawner.upgradeUnits = true;
            spawner.spawnSources = new List<Transform> { new GameObject().transform };
            spawner.spawnSources[0].position = Vector3.right;
            // Level 1 sets Hp to 5 and level 2 sets it to 10.
            for (var level = 1; level <= 2; level++)
                spawner.levelValues.Add(new BuildingAbility.LevelValue { level = level, ability = "HealthAbility", valueName = "Hp", value = level * 5 });
            Frames(1);
            var units = Get<List<Character>>(spawner, "spawned");
            // With a single spawn source, the unit appears at that source's position.
            Assert.Equal(Vector3.right, units[0].transform.position);
            build.CompleteNextLevel();
            // Each unit keeps the Hp of the level it was spawned for (5, then 10), while
            // upgradeUnits lifts every unit's Level to 2.
            Assert.Equal(new[] { 5f, 10f }, units.Select(u => Get<float>(u.GetAbility<HealthAbility>(), "hp")));
            Assert.All(units, u => Assert.Equal(2, u.GetAbility<LevelAbility>().Level));
            var old = units[0];
            // Respawn keeps one unit per level but replaces them, so the old unit is destroyed a
            // frame later.
            spawner.Respawn();
            Frames(1);
            Assert.Equal((2, true), (units.Count, old == null));
        }

        [Fact]
        public void AnyDamageKillsAndTheUnitComesBackAfterTheRegenerationTime()
        {
            var (build, spawner) = Spawner(100f);
            spawner.canRegenerate = spawner.spawnNewUnitsPerLevel = true;
            spawner.timeToRegenerate = 1f;
            Frames(1);
            var units = Get<List<Character>>(spawner, "spawned");
            var first = units[0];
            // The unit has 100 hp, yet 1 damage is enough to kill it.
            first.TakeDamage(1f);
            // After 1 s the dead unit is gone and nothing has replaced it yet.
            Frames(4, 0.25f);
            Assert.Empty(units);
            // Within another 0.5 s, a new unit stands in.
            Frames(2, 0.25f);
            Assert.NotSame(first, Assert.Single(units));
            units[0].TakeDamage(1f);
            // The damaged unit regenerates while level 2 adds a second unit, so two are there
            // after 1.5 s.
            build.CompleteNextLevel();
            Frames(6, 0.25f);
            Assert.Equal(2, units.Count);
        }

        [Fact]
        public void LocomotiveRidesThePointsWithTimeSharedBySegmentLength()
        {
            var (_, spawner) = Spawner();
            var animator = Add<LocomotiveSpawnAnimator>(spawner.Owner);
            // The segments are 3 and 1 long, so the first takes three quarters of the 4 s
            // duration.
            animator.positions = new[] { Vector3.zero, new Vector3(3, 0, 0), new Vector3(3, 0, 1) }
                .Select(p => { var point = new GameObject().transform; point.position = p; return point; }).ToList();
            animator.duration = 4f;
            animator.scaleCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
            Frames(5, 0.5f);
            var unit = Get<List<Character>>(spawner, "spawned")[0].transform;
            Assert.Equal((new Vector3(2, 0, 0), Vector3.one * 0.5f), (unit.position, unit.localScale));
            // Four seconds of frames in all leave the unit resting on the last point.
            Frames(3, 0.5f);
            Assert.Equal(new Vector3(3, 0, 1), unit.position);
        }
    }

    public class ItemsGeneratorAbilityTests : SceneTest
    {
        [Fact]
        public void FillsTheRingUpToItsCapAndTracksTheResources()
        {
            var host = Add<GameWorld.Islands.Islands>();
            var island = Add<Island>(host);
            var ground = Add<GroundAbility>(Part(island)).transform;
            ground.position = new Vector3(10, 0, 0);
            var prefab = EngineLoop.Prefab("resource");
            prefab.AddComponent<Character>();
            var generator = Add<ItemsGeneratorAbility>(island);
            Set(generator, "resourcePrefab", prefab.AddComponent<ItemResourceAbility>());
            Set(generator, "randomGenerationRadius", new Vector2(1, 3));
            Set(generator, "randomGenerationDelay", new Vector2(0.2f, 0.5f));
            Set(generator, "maxGeneratedResources", 2);
            // The cap of 2 holds however many delays elapse.
            Frames(20);
            var resources = host.GetComponentsInChildren<ItemResourceAbility>();
            Assert.Equal(2, resources.Length);
            // Every resource lands 1 to 3 units from the ground, with a small allowance for float
            // error.
            Assert.All(resources, r => Assert.InRange(Vector3.Distance(ground.position, r.transform.position), 1.001f, 3.001f));
            var targets = Get<List<Vector3>>(generator, "targetPositions");
            Assert.Equal(resources.Select(r => r.transform.position), targets);
            // Unity destroys an object only at the end of the frame, so two frames pass before the
            // target list drops its position.
            Object.Destroy(resources[0].gameObject);
            Frames(2);
            Assert.Equal(new[] { resources[1].transform.position }, targets);
        }
    }

    public class CrateAbilityTests : SceneTest
    {
        [Fact]
        public void FirstClickCollectsTheRewardAndOpensTheLid()
        {
            var badges = Add<BadgesAbility>(Add<MetaGameplay>());
            var crate = Add<CrateAbility>(Part());
            crate.reward = 5;
            crate.pointerClickReceiver = Add<PointerClickReceiver>(crate);
            var top = new GameObject().transform;
            Set(crate, "top", top);
            Set(crate, "topXRotationCurve", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 60f)));
            var collected = 0;
            crate.Collected += _ => collected++;
            Frames(1);
            // The second click collects nothing, so the reward and the event count only once.
            Click(crate.pointerClickReceiver);
            Click(crate.pointerClickReceiver);
            Assert.Equal((true, 5, 1), (crate.isCollected, badges.BadgesCount, collected));
            // The lid curve runs from 0 to 60 degrees over 1 s, so 0.5 s gives 30.
            Frames(1, 0.5f);
            Assert.Equal(30f, top.localEulerAngles.x, 2);
        }
    }
}
