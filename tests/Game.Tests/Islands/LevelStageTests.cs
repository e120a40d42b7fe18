using System.Collections.Generic;
using System.Linq;
using Gameplay.CoreLoop;
using GameWorld;
using GameWorld.Islands;
using UnityEngine;
using Xunit;
using IslandsHost = GameWorld.Islands.Islands;

namespace Game.Tests.Islands
{
    public class LevelStageTests : SceneTest
    {
        [Fact]
        public void StageIsApprovedByItsRequirementsAndCompleteByItsAbilities()
        {
            var scene = new GameObject("scene");
            scene.SetActive(false);
            var part = Add<BuildPartAbility>(Part(scene.transform));
            var first = Add<LevelStage>(scene.transform, "first");
            first.gameObject.AddComponent<IsBuiltRequirement>().requirements = new List<BuildPartAbility> { part };
            first.gameObject.AddComponent<TimerStage>().duration = 0.5f;
            var second = Add<LevelStage>(scene.transform, "second");
            Set(second.gameObject.AddComponent<PreviousStagesRequirement>(), "requirement", first);
            var changes = 0;
            first.Changed += _ => changes++;
            scene.SetActive(true);
            Frames(1);
            Assert.False(first.IsApproved);
            part.CompleteNextLevel();
            Assert.True(first.IsApproved);
            Assert.False(first.IsComplete);
            Assert.False(second.IsApproved);
            Frames(10);
            Assert.True(first.IsComplete);
            Assert.True(second.IsApproved);
            Assert.True(second.IsComplete);
            Assert.Equal(2, changes);
        }
    }

    public class StageAbilitiesTests : SceneTest
    {
        [Fact]
        public void TimerUpgradeAndBuildStagesCompleteOnTheirOwnEvents()
        {
            var scene = new GameObject("scene");
            scene.SetActive(false);
            var build = Add<BuildPartAbility>(Part(scene.transform));
            build.target = build.gameObject.AddComponent<SpawnerBuildingAbility>();
            var stage = Add<LevelStage>(scene.transform);
            var timer = Add<TimerStage>(stage);
            timer.duration = 1f;
            var unlock = Add<UnlockUpgradeStageAbility>(stage);
            unlock.buildPart = build;
            unlock.maxLevel = 2;
            var atOnce = Add<UnlockUpgradeStageAbility>(stage);
            atOnce.buildPart = build;
            var building = Add<BuildStageAbililty>(stage);
            building.build = build;
            var handler = Add<BuildClickHandler>(building);
            var unlocks = 0;
            unlock.Changed += _ => unlocks++;
            scene.SetActive(true);
            Frames(1);
            Assert.True(atOnce.IsComplete);
            Assert.Same(build, handler.target);
            build.CompleteNextLevel();
            Assert.True(building.IsComplete);
            Assert.False(unlock.IsComplete);
            Frames(5);
            Assert.False(timer.IsComplete);
            Frames(7);
            Assert.True(timer.IsComplete);
            Assert.False(stage.IsComplete);
            build.CompleteNextLevel();
            build.CompleteNextLevel();
            Assert.True(stage.IsComplete);
            Assert.Equal(1, unlocks);
        }

        [Fact]
        public void LevelEndTurnsOnTheNextIslandsPlayerAndTheLastIslandGetsNone()
        {
            var host = Add<IslandsHost>();
            var islands = new[] { Add<Island>(host), Add<Island>(host) };
            var group = Part(islands[1]).Group;
            var player = Add<CharacterGroupPlayerControllerAbility>(islands[1]);
            // A generated resource is a content of the host too, after the islands.
            new GameObject("resource").transform.SetParent(host.transform);
            var ends = islands.Select(island => Add<LevelEndStageAbility>(Add<LevelStage>(island))).ToArray();
            foreach (var end in ends)
                end.enabled = false;
            Frames(1);
            player.IsActive = false;
            ends[1].enabled = true;
            Frames(1);
            Assert.False(group.IsActive);
            ends[0].enabled = true;
            Frames(1);
            Assert.True(player.IsActive);
            Assert.True(group.IsActive);
            Assert.DoesNotContain(EngineLoop.Log, l => l.type == LogType.Exception);
        }
    }
}
