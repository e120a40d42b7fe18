using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Islands;
using Pathfinding;
using UnityEngine;
using Xunit;

namespace Game.Tests.Islands
{
    public class IslandPartTests : SceneTest
    {
        [Fact]
        public void BridgesFollowBothGroupsWhileThePartsAreNeighbours()
        {
            var a = Part(Add<Island>(), "a");
            var b = Part(Add<Island>(), "b");
            var bridge = Add<GraphUpdateScene>(a);
            Set(a, "bridges", new List<GraphUpdateScene> { bridge });
            Frames(1);
            var graphsOfB = b.Group.AStarSceneGraphs;
            a.AddNeighbour(b);
            a.AddNeighbour(b);
            b.AddNeighbour(a);
            Assert.Single(Get<UnityList<IslandPart>>(a, "neighbours"));
            Assert.Single(Get<UnityList<IslandPart>>(b, "neighbours"));
            Assert.Equal(new[] { bridge }, graphsOfB);
            b.Group.IsActive = false;
            Assert.Empty(graphsOfB);
            a.Group.IsActive = false;
            b.Group.IsActive = true;
            Assert.Empty(graphsOfB);
            a.Group.IsActive = true;
            Assert.Equal(new[] { bridge }, graphsOfB);

            a.RemoveNeighbours();
            Assert.Empty(Get<UnityList<IslandPart>>(b, "neighbours"));
            b.Group.IsActive = false;
            Assert.Single(graphsOfB);
            a.EnableAllBridges();
            a.EnableAllBridges();
            Assert.Equal(new[] { bridge }, a.Group.AStarSceneGraphs);
        }
    }

    public class MoveTrailsAbilityTests : SceneTest
    {
        [Fact]
        public void TrailsShowOnlyWhileTheAbilityIsActive()
        {
            var part = Part();
            var trails = Add<MoveTrailsAbility>(part);
            trails.trails = new GameObject("trails");
            trails.trails.SetActive(false);
            Frames(1);
            Assert.True(trails.trails.activeSelf);
            trails.IsActive = false;
            Assert.False(trails.trails.activeSelf);
            trails.IsActive = true;
            part.gameObject.SetActive(false);
            Assert.False(trails.trails.activeSelf);
            part.gameObject.SetActive(true);
            Assert.True(trails.trails.activeSelf);
        }
    }

    public class PathfindingScanSystemTests : SceneTest
    {
        [Fact]
        public void RequestsOfOneFrameMergeAndARequestDuringAScanGivesOneMore()
        {
            Add<AstarPath>();
            Add<PathfindingScanSystem>();
            var scans = 0;
            OnScanDelegate count = _ => scans++;
            AstarPath.OnPostScan += count;
            PathfindingScanSystem.RequireRescan();
            PathfindingScanSystem.RequireRescan();
            Frames(2);
            PathfindingScanSystem.RequireRescan();
            Frames(3);
            Assert.Equal(1, scans);
            Frames(10);
            AstarPath.OnPostScan -= count;
            Assert.Equal(2, scans);
        }
    }
}
