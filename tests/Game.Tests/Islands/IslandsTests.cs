using System.Collections.Generic;
using System.Linq;
using CerealDevelopment.UnitFramework;
using Gameplay.CoreLoop;
using GameWorld;
using GameWorld.Islands;
using Pathfinding;
using UnityEngine;
using Xunit;

namespace Game.Tests.Islands
{
    public class IslandPartTests : SceneTest
    {
        [Fact]
        public void BridgesFollowBothGroupsWhileNeighbours()
        {
            var a = Part(Add<Island>());
            var b = Part(Add<Island>());
            var bridge = Add<GraphUpdateScene>(a);
            Set(a, "bridges", new List<GraphUpdateScene> { bridge });
            Frames(1);
            var graphs = b.Group.AStarSceneGraphs;
            // Adding the same neighbour again, or adding it from the other side, still registers
            // the bridge only once.
            a.AddNeighbour(b);
            a.AddNeighbour(b);
            b.AddNeighbour(a);
            Assert.Equal(new[] { bridge }, graphs);
            // The bridge stays in the graphs only while both groups are active.
            a.Group.IsActive = false;
            b.Group.IsActive = false;
            a.Group.IsActive = true;
            Assert.Empty(graphs);
            b.Group.IsActive = true;
            Assert.Single(graphs);
            // RemoveNeighbours clears both sides, so b going inactive no longer takes the bridge
            // out.
            a.RemoveNeighbours();
            Assert.Empty(Get<UnityList<IslandPart>>(b, "neighbours"));
            b.Group.IsActive = false;
            Assert.Single(graphs);
            // Calling this twice still leaves a single bridge entry.
            a.EnableAllBridges();
            a.EnableAllBridges();
            Assert.Equal(new[] { bridge }, a.Group.AStarSceneGraphs);
        }
    }

    public class LevelStageTests : SceneTest
    {
        [Fact]
        public void ApprovedByRequirementsCompleteByAbilities()
        {
            var scene = new GameObject();
            // The scene is inactive while built, so every stage and requirement exists before any
            // of them wakes.
            scene.SetActive(false);
            var part = Add<BuildPartAbility>(Part(scene.transform));
            var first = Add<LevelStage>(scene.transform);
            first.gameObject.AddComponent<IsBuiltRequirement>().requirements = new List<BuildPartAbility> { part };
            first.gameObject.AddComponent<TimerStage>().duration = 0.5f;
            var second = Add<LevelStage>(scene.transform);
            Set(second.gameObject.AddComponent<PreviousStagesRequirement>(), "requirement", first);
            var changes = 0;
            first.Changed += _ => changes++;
            scene.SetActive(true);
            Frames(1);
            part.CompleteNextLevel();
            // The built part approves the first stage, but its 0.5 s timer keeps it incomplete.
            Assert.Equal((true, false, false), (first.IsApproved, first.IsComplete, second.IsApproved));
            var reqs = Get<UnityList<GameRequirement>>(second, "requirements");
            var (previous, built) = (reqs[0], first.GetComponent<IsBuiltRequirement>());
            // The requirement list is live: swapping the previous-stage requirement for the built
            // one approves the second stage at once.
            reqs.Add(built);
            reqs.Remove(previous);
            Assert.True(second.IsApproved);
            reqs.Add(previous);
            reqs.Remove(built);
            Frames(10);
            // Changed fires twice, once for approval and once for completion.
            Assert.Equal((true, true, true, 2), (first.IsComplete, second.IsApproved, second.IsComplete, changes));
        }
    }

    public class StageAbilitiesTests : SceneTest
    {
        [Fact]
        public void TimerUpgradeAndBuildStagesComplete()
        {
            var scene = new GameObject();
            scene.SetActive(false);
            var part = Add<BuildPartAbility>(Part(scene.transform));
            part.target = part.gameObject.AddComponent<SpawnerBuildingAbility>();
            var stage = Add<LevelStage>(scene.transform);
            Add<TimerStage>(stage).duration = 1f;
            var upgrade = Add<UnlockUpgradeStageAbility>(stage);
            upgrade.buildPart = part;
            upgrade.maxLevel = 2;
            Add<UnlockUpgradeStageAbility>(stage).buildPart = part;
            var build = Add<BuildStageAbility>(stage);
            build.build = part;
            var handler = Add<BuildClickHandler>(build);
            var upgrades = 0;
            upgrade.Changed += _ => upgrades++;
            scene.SetActive(true);
            Frames(1);
            Assert.Same(part, handler.target);
            part.CompleteNextLevel();
            // Children run timer, upgrade to level 2, upgrade with no maxLevel set, then build;
            // only the last two are complete at level 1.
            Assert.Equal(new[] { false, false, true, true }, stage.GetComponentsInChildren<StageAbility>().Select(s => s.IsComplete));
            // Eleven frames outlast the 1 s timer, and level 3 passes maxLevel 2; upgrade Changed
            // fires only once.
            Frames(11);
            part.CompleteNextLevel();
            part.CompleteNextLevel();
            Assert.Equal((true, 1), (stage.IsComplete, upgrades));
        }

        [Fact]
        public void LevelEndTurnsOnTheNextIslandsPlayer()
        {
            var host = Add<GameWorld.Islands.Islands>();
            var islands = new[] { Add<Island>(host), Add<Island>(host) };
            var group = Part(islands[1]).Group;
            var player = Add<CharacterGroupPlayerControllerAbility>(islands[1]);
            new GameObject("resource").transform.SetParent(host.transform);
            var ends = islands.Select(island => Add<LevelEndStageAbility>(Add<LevelStage>(island))).ToArray();
            (ends[0].enabled, player.enabled) = (false, false);
            Frames(1);
            ends[0].enabled = true;
            Frames(1);
            Assert.True(player.IsActive && group.IsActive);
            // The handover must not log an exception.
            Assert.DoesNotContain(EngineLoop.Log, l => l.type == LogType.Exception);
        }
    }

    public class MoveTrailsAbilityTests : SceneTest
    {
        [Fact]
        public void TrailsShowOnlyWhileActive()
        {
            var trails = Add<MoveTrailsAbility>(Part());
            trails.trails = new GameObject();
            trails.trails.SetActive(false);
            Frames(1);
            // Trails are shown on start even though they were hidden.
            Assert.True(trails.trails.activeSelf);
            trails.IsActive = false;
            Assert.False(trails.trails.activeSelf);
        }
    }

    public class PathfindingScanSystemTests : SceneTest
    {
        [Fact]
        public void RequestsOfAFrameMergeAndOneDuringAScanGivesAnother()
        {
            Add<AstarPath>();
            Add<PathfindingScanSystem>();
            var scans = 0;
            OnScanDelegate count = _ => scans++;
            AstarPath.OnPostScan += count;
            // Two requests in one frame give one scan; a request made later gives a second one.
            PathfindingScanSystem.RequireRescan();
            PathfindingScanSystem.RequireRescan();
            Frames(2);
            PathfindingScanSystem.RequireRescan();
            Frames(13);
            AstarPath.OnPostScan -= count;
            Assert.Equal(2, scans);
        }
    }
}
