/*
 * Tests the core game loop: colonist tasks, building island parts, resource collection, tutorials
 * and camera control. CoreLoopTest supplies two builders: an island part with its own group and a
 * BuildPartAbility that needs no items, and a tutorial panel with its UI components and six named
 * rect children. Each test wires components into a scene and triggers clicks, drags, wheel input
 * or task changes. It then steps frames, some with a fixed step of 0.125 or 0.25, before checking
 * positions, counts, states and events.
 */
using System.Collections.Generic;
using System.Linq;
using Cinemachine;
using Gameplay.CoreLoop;
using GameWorld.Characters;
using GameWorld.Characters.Tasks;
using GameWorld.Islands;
using GameWorld.Items;
using Packages.UIController;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Status = TaskAbility.Status;

namespace Game.Tests.CoreLoop;

public abstract class CoreLoopTest : SceneTest
{
    /// <summary>
    /// Adds an IslandPart under the island, stores a fresh CharactersGroup in its group member, and
    /// gives it a BuildPartAbility with an empty requiredItems list.
    /// </summary>
    protected static BuildPartAbility Part(Island island)
    {
        var part = Add<IslandPart>(island);
        Set(part, "group", part.gameObject.AddComponent<CharactersGroup>());
        var build = part.gameObject.AddComponent<BuildPartAbility>();
        build.requiredItems = new List<ItemContainer>();
        return build;
    }

    /// <summary>
    /// Builds a GameTutorialPanel beside the UI components it is used with. It gets one empty
    /// monologue line and a RectTransform child for each of center, left, right, top, bottom and
    /// finger, each assigned to the member of the same name.
    /// </summary>
    protected static GameTutorialPanel TutorialPanel()
    {
        var go = new GameObject();
        go.AddComponent<RectTransform>();
        go.AddComponent<CanvasGroup>();
        go.AddComponent<UIPanel>();
        go.AddComponent<PanelAnimation>();
        var panel = go.AddComponent<GameTutorialPanel>();
        panel.monologText = new List<string> { "" };
        foreach (var rect in new[] { "center", "left", "right", "top", "bottom", "finger" })
            Set(panel, rect, Add<RectTransform>(panel, rect));
        return panel;
    }
}

public class TasksTests : CoreLoopTest
{
    [Fact]
    public void AClickRaisesClickedWithTheReceiver()
    {
        var receiver = Add<PointerClickReceiver>();
        PointerClickReceiver clicked = null;
        receiver.Clicked += r => clicked = r;
        Click(receiver);
        Assert.Same(receiver, clicked);
    }

    [Fact]
    public void TheColonistsTasksEndInOrderWithAStatus()
    {
        var team = Add<TeamInstanceAbility>(Add<GameCycle>());
        var colonist = Colonist(team);
        Frames(1);
        // After one frame the colonist is listed as the team's only unit.
        Assert.Equal(new[] { colonist }, team.units);
        // The colonist's task list is reached through ColonistsProvider.
        Assert.True(ColonistsProvider.TryGet(out var tasks));
        tasks.AddTask(out TaskAbility first);
        // AddTask also returns a handle, and disposing that handle ends the second task.
        var ender = tasks.AddTask(out TaskAbility second);
        var ended = new List<Status>();
        first.Completed += t => ended.Add(t.status);
        second.Completed += t => ended.Add(t.status);
        var far = new Vector3(20, 0, 0);
        tasks.Target = far;
        Frames(1);
        Assert.Equal(far, colonist.GetAbility<PathMoveAbility>().TargetPosition);
        // Tasks keep their insertion order.
        Assert.Equal((0, 1), (tasks.IndexOf(first), tasks.IndexOf(second)));
        colonist.transform.position = new Vector3(20, 0, 0.5f);
        // Standing 0.5 m from the target at x 20 counts as arrival, so the first task ends Done.
        Frames(1);
        Assert.Equal(new[] { Status.Done }, ended);
        ender.Dispose();
        Frames(1);
        // Disposing the handle ends the second task as Failed.
        Assert.Equal(new[] { Status.Done, Status.Failed }, ended);
        // The finished first task is destroyed, so Unity's == null reports it as null, and the
        // second task is no longer listed.
        Assert.True(first == null && tasks.IndexOf(second) == -1);
    }

    [Fact]
    public void AClickOnAPartSendsTheColonistToBuildItAndBack()
    {
        var island = Add<Island>();
        var inventory = island.gameObject.AddComponent<IslandInventoryAbility>();
        var part = Part(island);
        part.transform.position = new Vector3(20, 0, 0);
        var prefab = EngineLoop.Prefab("Handler").AddComponent<BuildClickHandler>();
        // With the inventory tag set, a click is expected to act on the inventory rather than send
        // a builder.
        prefab.GetComponent<PointerClickReceiver>().Tag = PlayerIds.inventoryTag;
        var handler = Object.Instantiate(prefab, part.transform);
        handler.target = part;
        var path = Colonist(island).GetAbility<PathMoveAbility>();
        var receiver = handler.GetComponent<PointerClickReceiver>();
        inventory.GetDropOff().count = 3;
        Frames(1);
        Click(handler);
        Frames(1);
        // The click moves the 3 items from the drop-off into the inventory and creates no task.
        Assert.Equal((3, 0), (inventory.count, inventory.GetDropOff().count));
        Assert.Null(path.GetComponentInChildren<TaskAbility>());
        // With the tag cleared, the next click creates a build task for the colonist.
        receiver.Tag = null;
        Click(handler);
        Frames(1);
        var task = path.GetComponentInChildren<BuildIslandPartTask>();
        path.transform.position = part.transform.position;
        Frames(2);
        // The colonist is sent away after two frames at the part, and the build is still expected
        // to finish.
        path.SetTarget(Vector3.zero);
        Frames(10);
        Assert.True(part.IsConstructed && !part.Buildable.IsUnlocked);
        // The part is constructed and its Buildable locked, the task is Done, and the path target
        // is at the part's position.
        Assert.Equal((Status.Done, part.transform.position), (task.status, path.TargetPosition));
        Click(handler);
        Frames(1);
        task = path.GetComponentInChildren<BuildIslandPartTask>();
        Object.Destroy(part.gameObject);
        Frames(1);
        // Destroying the part during a new task fails that task and unlocks the Buildable again.
        Assert.Equal((Status.Failed, true), (task.status, part.Buildable.IsUnlocked));
    }

    [Fact]
    public void TheBuilderBuildsItsTargetOverTime()
    {
        var part = Part(Add<Island>());
        var builder = Colonist().GetAbility<BuildAbility>();
        Frames(1);
        var events = new List<string>();
        builder.BuildStarted += b => events.Add("started " + b.BuildProgress);
        builder.BuildEnded += b => events.Add($"ended {b.BuildProgress} {part.IsConstructed}");
        builder.IsActive = false;
        builder.target = part;
        // The target is set while the builder is inactive, and reactivating it starts the build.
        builder.IsActive = true;
        Frames(5, 0.125f);
        // Five steps of 0.125 give progress 0.625, so a full build takes 1 unit of step time.
        Assert.Equal((0.625f, false), (builder.BuildProgress, part.IsConstructed));
        Frames(3, 0.125f);
        // Three more steps reach 1: the start is reported at progress 0 and the end at 1 with the
        // part constructed.
        Assert.Equal(new[] { "started 0", "ended 1 True" }, events);
    }
}

public class ResourcesTests : CoreLoopTest
{
    private static CollectItemTask TaskPrefab() => EngineLoop.Prefab("Task").AddComponent<CollectItemTask>();

    /// <summary>
    /// Creates a collectable resource at x 20 holding 2 Wood, with a mesh model and a targeted
    /// animation rising from 0 to 1 over 2.
    /// </summary>
    private static ItemResourceAbility Resource(Component parent = null)
    {
        var resource = Add<Character>(parent).gameObject.AddComponent<ItemResourceAbility>();
        resource.transform.position = new Vector3(20, 0, 0);
        resource.item = new ItemContainer { item = EngineLoop.Prefab("Wood").AddComponent<ItemObject>(), count = 2 };
        resource.model = Add<MeshRenderer>(resource).gameObject;
        resource.targetedAnimation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 1));
        return resource;
    }

    /// <summary>
    /// Reads the _IsUnder float from the property block of the resource's model renderer.
    /// </summary>
    private static float Pulse(ItemResourceAbility resource)
    {
        var block = new MaterialPropertyBlock();
        resource.model.GetComponent<Renderer>().GetPropertyBlock(block);
        return block.GetFloat(Shader.PropertyToID("_IsUnder"));
    }

    [Fact]
    public void AClickSendsAMemberToCollectTheResource()
    {
        var game = Add<GameCycle>();
        var team = Add<TeamInstanceAbility>(game);
        var colonist = Colonist(team);
        var marker = EngineLoop.Prefab("Marker").AddComponent<CollectResourceClickHandler>();
        Set(marker, "collectTaskPrefab", TaskPrefab());
        Set(marker, "targetTeam", team);
        var cycle = game.gameObject.AddComponent<CollectResourcesCycle>();
        cycle.toBuildMarker = marker;
        var resource = Resource();
        var collected = 0;
        resource.Collected += r => collected++;
        Frames(1);
        // cycle.pairs maps each resource to its click marker, and clicking the marker sends a team
        // member to collect.
        Click(cycle.pairs[resource]);
        Frames(2);
        Assert.True(resource.MarkedAsTarget);
        var pulse = Pulse(resource);
        Frames(1);
        // While the resource is targeted, the _IsUnder value changes from frame to frame.
        Assert.NotEqual(pulse, Pulse(resource));
        colonist.transform.position = resource.transform.position;
        Frames(2);
        // Reaching the resource collects it: it is unmarked, Collected is raised once, and its 2
        // Wood move to the colonist.
        Assert.Equal((true, false, 1, 2), (resource.IsCollected, resource.MarkedAsTarget, collected, colonist.inventory.GetCount(resource.item.item)));
        Assert.True(resource == null);
        // The collected resource is destroyed and its marker pair removed.
        Assert.Empty(cycle.pairs);
    }

    [Fact]
    public void AnIdleAutoCollectorGetsACollectTaskForTheIslandsGeneratedResource()
    {
        var host = Add<GameWorld.Islands.Islands>();
        var island = Add<Island>(host);
        // The ground part sits at x 20, and the generator spawns at most one resource, between
        // radius 1 and 2.
        Add<GroundAbility>(Part(island)).transform.position = new Vector3(20, 0, 0);
        var generator = Add<ItemsGeneratorAbility>(island);
        Set(generator, "resourcePrefab", Resource());
        Set(generator, "randomGenerationRadius", new Vector2(1, 2));
        Set(generator, "maxGeneratedResources", 1);
        // The auto-collect system uses this island as its default.
        Add<AutoCollectItemsSystem>().defaultIsland = island;
        var colonist = Colonist();
        var auto = colonist.gameObject.AddComponent<AutoCollectItems>();
        auto.taskPrefab = TaskPrefab();
        Frames(2);
        var resource = auto.currentTask.resource;
        // The generated resource is parented to the Islands host, and the current task is first in
        // the collector's list.
        Assert.Equal((host.transform, 0), (resource.transform.parent, auto.taskList.IndexOf(auto.currentTask)));
        colonist.transform.position = resource.transform.position;
        Frames(2);
        // Collection destroys the resource and puts its 2 items in the colonist's inventory.
        Assert.Equal((true, 2), (resource == null, colonist.inventory.GetCount(resource.item.item)));
    }
}

public class TutorialTests : CoreLoopTest
{
    [Fact]
    public void TheBuildTutorialBlocksInputAndFlowsDropOffs()
    {
        var island = Add<Island>();
        var inventory = island.gameObject.AddComponent<IslandInventoryAbility>();
        inventory.count = 4;
        var part = Part(island);
        var colonist = Colonist(island);
        var tutorial = Add<BuildTutorialAbility>(Add<GameCycle>());
        tutorial.gameTutorialPanel = TutorialPanel();
        var rest = (RectTransform)tutorial.gameTutorialPanel.transform;
        (rest.anchoredPosition, rest.localEulerAngles) = (new Vector2(5, 6), new Vector3(0, 0, 30));
        rest.gameObject.SetActive(false);
        tutorial.target = part;
        Frames(1);
        // Near compares the packed vector, so the panel's rest position (5,6) and z angle 30 are
        // expected to be kept.
        Near(new Vector3(5, 6, 30), (Vector3)rest.anchoredPosition + rest.localEulerAngles);
        colonist.GetAbility<TasksListAbility>().AddTask(out BuildIslandPartTask task);
        task.buildPart = part;
        Frames(1);
        // Starting the build task moves all 4 items to the drop-off and blocks scene input.
        Assert.Equal((0, 4, true), (inventory.count, inventory.GetDropOff().count, Pointer.SceneBlock));
        Frames(11);
        // After the build the part is constructed, input is unblocked, and the 4 items are back in
        // the inventory.
        Assert.Equal((true, false, 4, 0), (part.IsConstructed, Pointer.SceneBlock, inventory.count, inventory.GetDropOff().count));
    }

    [Fact]
    public void TheResourceHintPointsAtAResourceUntilClicked()
    {
        Add<Camera>().transform.position = new Vector3(0, 0, -10);
        var panel = TutorialPanel();
        panel.gameObject.SetActive(false);
        var hints = Add<ResourceTutorialAbility>(Add<GameCycle>());
        hints.gameTutorialPanel = panel;
        (hints.maxShowCount, hints.firstShowDelay, hints.showDelay) = (2, 1f, 0.5f);
        var resource = Add<CollectResourceClickHandler>();
        resource.transform.position = new Vector3(1, 2, 0);
        Set(resource, "targetTeam", Add<TeamInstanceAbility>());
        Frames(3, 0.25f);
        // At 0.25 per frame, three frames make 0.75, short of firstShowDelay 1, so nothing shows.
        Assert.Equal(0, hints.ShownCount);
        Frames(1, 0.25f);
        // The fourth frame reaches 1: the hint shows once, with its finger at the resource's
        // screen point.
        Assert.Equal((1, true), (hints.ShownCount, panel.gameObject.activeSelf));
        Assert.Equal(Camera.main.WorldToScreenPoint(resource.transform.position), panel.finger.position);
        Click(resource);
        Frames(1, 0.25f);
        // Clicking the resource hides the panel without changing the count.
        Assert.Equal((1, false), (hints.ShownCount, panel.gameObject.activeSelf));
        Frames(1, 0.25f);
        Click(resource);
        Frames(10, 0.25f);
        // Ten more frames of 0.25 would leave room for further hints every 0.5, but maxShowCount
        // caps the count at 2.
        Assert.Equal(2, hints.ShownCount);
    }
}

public class CameraTests : CoreLoopTest
{
    [Fact]
    public void CameraLookFramesActiveGroundsAndTurnsBySwipe()
    {
        var group = Add<CinemachineTargetGroup>();
        var camera = Add<CinemachineVirtualCamera>(group);
        camera.transform.localPosition = new Vector3(0, 5, -40);
        var swipe = Add<SwipeControls>();
        var look = Add<CameraLook>(Add<GameCycle>());
        (look.virtualCamera, look.targetGroup, look.swipeControls) = (camera, group, swipe);
        (look.groundRadius, look.zOffsetRange) = (3f, new Vector2(-30, -10));
        var ground = Add<GroundAbility>();
        Add<GroundAbility>().IsActive = false;
        Frames(1);
        // Only the active ground becomes a target, with groundRadius 3 as its radius.
        Assert.Equal(new[] { (ground.transform, 3f) }, group.m_Targets.Select(t => (t.target, t.radius)));
        // zOffsetRange clamps the camera's local z from -40 to -30.
        Assert.Equal(new Vector3(0, 5, -30), camera.transform.localPosition);
        ExecuteEvents.Execute(swipe.gameObject, new PointerEventData(null) { delta = new(30, -20) }, ExecuteEvents.dragHandler);
        Frames(2);
        // A drag of (30,-20) turns the group 30 around y and 20 around x, which is the vertical
        // delta with its sign reversed.
        Assert.Equal(Quaternion.Euler(20, 30, 0), group.transform.rotation);
        ground.IsActive = false;
        Frames(1);
        // Deactivating the last ground removes it from the targets.
        Assert.Empty(group.m_Targets);
    }

    [Fact]
    public void TheCameraZoomsByTheWheelAndEasesToItsTarget()
    {
        var unit = Add<CameraUnit>();
        var camera = unit.cameraComponent = unit.gameObject.AddComponent<Camera>();
        var zoom = unit.gameObject.AddComponent<PanZoomAbility>();
        (zoom.zoomSpeed, zoom.zoomOutMin, zoom.zoomOutMax) = (10f, 42f, 66f);
        var lerp = unit.gameObject.AddComponent<TargetLerpAbility>();
        lerp.camera = Add<Transform>(unit);
        lerp.targets = new List<Transform> { Add<Transform>(unit), Add<Transform>(unit) };
        lerp.targets[1].localPosition = new Vector3(0, 0, 16);
        lerp.speed = 5f;
        lerp.ChangeTarget(1);
        EngineLoop.SetAxis("Mouse ScrollWheel", 0.1f);
        Frames(2);
        // Scrolling 0.1 at zoomSpeed 10 brings the field of view to 50 after two frames.
        Assert.Equal(50f, camera.fieldOfView);
        // The lerp eases the camera toward target 1 at z 16, reaching z 12 after two frames.
        Assert.Equal(new Vector3(0, 0, 12), lerp.camera.localPosition);
        Frames(2);
        // Further scrolling in stops at zoomOutMin 42.
        Assert.Equal(42f, camera.fieldOfView);
        EngineLoop.SetAxis("Mouse ScrollWheel", -0.1f);
        Frames(5);
        // Scrolling out for five frames stops at zoomOutMax 66.
        Assert.Equal(66f, camera.fieldOfView);
    }
}
