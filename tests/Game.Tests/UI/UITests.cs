/*
 * Drives the game's UI end to end in the scene harness: the state controller, build and progress
 * panels, upgrades, counters, the level-end panel, panel animations, the tutorial frame,
 * collection icons and end-game loading. UITest adds two helpers. Prefab puts a component on a
 * named EngineLoop prefab. Raise fires a private event field through reflection, so a test can
 * simulate an event that another area owns. Tests build object graphs with Add, set private fields
 * through Set, step frames so that Start, animations and timed delays can run, and assert on text,
 * activity, positions and counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CerealDevelopment.LifetimeManagement;
using Gameplay;
using Gameplay.Meta;
using GameWorld.Characters;
using GameWorld.Islands;
using GameWorld.Items;
using Packages.UIController;
using Per.Opening;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using State = Packages.UIController.UIStateController.State;

namespace Game.Tests.UI;

public abstract class UITest : SceneTest
{
    /// <summary>
    /// Returns a new component added to the GameObject that EngineLoop.Prefab gives for that name.
    /// </summary>
    protected static T Prefab<T>(string name) where T : Component => EngineLoop.Prefab(name).AddComponent<T>();

    /// <summary>Raises an event whose source's own work is another area's.</summary>
    protected static void Raise(object source, string name) =>
        ((Delegate)source.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(source)).DynamicInvoke(source);
}

public class UIStateControllerTests : UITest
{
    /// <summary>
    /// Each panel gets an Animator and the trigger "open" with a 0.3 s animation time; Open then
    /// checks that trigger through the animator's base-layer state name.
    /// </summary>
    static UIPanel Panel(Component canvas)
    {
        var panel = Add<UIPanel>(canvas);
        panel.gameObject.AddComponent<Animator>();
        (panel.triggerName, panel.animationTime) = ("open", 0.3f);
        return panel;
    }

    static State S(string name, params UIPanel[] panels) => new State { name = name, uiPanels = panels.ToList() };

    static bool Open(UIPanel panel) => panel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("open");

    [Fact]
    public void StatesShowStackTriggerAndClosePanels()
    {
        var ui = Add<UIStateController>();
        UIPanel b = Panel(ui), a = Panel(ui), c = Panel(ui);
        // The panels are made in the order b, a, c. B is additive, so it stacks over A, and C
        // hides the previous state.
        var states = new List<State> { S("A", a), S("B", b), S("C", c), S("D") };
        (states[1].isAdditive, states[2].hidePrevious) = (true, true);
        Set(ui, "states", states);
        var trigger = ScriptableObject.CreateInstance<UITriggerParameter>();
        trigger.parameterName = "open";
        Frames(1);

        ui.SetState("A");
        Assert.Equal((true, false), (a.gameObject.activeSelf, b.gameObject.activeSelf));
        ui.SetState("B");
        // Showing the additive B keeps A shown and makes a and b the first two children, in that
        // order.
        Assert.Equal(new[] { a.transform, b.transform }, new[] { ui.transform.GetChild(0), ui.transform.GetChild(1) });
        // The "open" trigger parameter reaches only b, the current state's panel.
        trigger.Trigger();
        Assert.Equal((false, true), (Open(a), Open(b)));
        // Closing B returns to A, and SetTrigger then opens a.
        ui.CloseCurrentState();
        ui.SetTrigger("open");
        Assert.True(Open(a));

        var events = new List<string>();
        a.Closed += _ => events.Add("closed");
        states[0].Deactivated += _ => events.Add("deactivated");
        // With a 0.5 delay, the global switch to C is not visible after four frames but is after
        // seven, and by then C's hidePrevious has hidden b.
        Set(ui, "delay", 0.5f);
        UIStateController.SetGlobalState("C");
        Frames(4);
        Assert.False(c.gameObject.activeSelf);
        Frames(3);
        Assert.Equal((true, false), (c.gameObject.activeSelf, b.gameObject.activeSelf));
        Assert.Empty(events);
        // Closing a and deactivating A are reported later still, after ten frames, with the panel
        // event before the state event.
        Frames(3);
        Assert.Equal(new[] { "closed", "deactivated" }, events);
        Set(ui, "delay", 0f);
        // With the delay back at zero, D applies at once and the stack reads D then A.
        ui.SetState("D");
        Assert.Equal("DA", string.Concat(ui.statesStack.Select(state => state.name)));
    }
}

public class BuildPanelTests : UITest
{
    [Fact]
    public void AClickTasksTheBuildersClosesAndLaterRetargets()
    {
        // The prefab's name, Plank, differs from its title, Wood, so the two texts can be told
        // apart below.
        var wood = Prefab<ItemObject>("Plank");
        (wood.title, wood.description) = ("Wood", "Logs");
        var island = Add<Island>();
        // Each part takes three wood as input, needs two to build and is placed at the given x.
        BuildPartAbility Build(float x)
        {
            var part = Add<BuildPartAbility>(Add<IslandPart>(island));
            (part.Owner.inputItem, part.Owner.inputItemCount, part.transform.position) = (wood, 3, new Vector3(x, 0, 0));
            part.requiredItems.Add(new ItemContainer { item = wood, count = 2 });
            return part;
        }
        var build = Build(20);
        var team = Add<TeamInstanceAbility>(Add<GameCycle>(island));
        // builder is a colonist holding two wood; idle is a plain character that must not get the
        // task.
        Character builder = Colonist(team), idle = Add<Character>(team);
        builder.inventory.items.AddRange(new[] { wood, wood });
        var view = Prefab<BuildTargetView>("View");
        (view.buildButton, view.icon, view.tokenSlot, view.token) = (Add<Button>(view), Add<Image>(view), Add<InventoryAbility>(view), Add<InventoryAbility>(view));
        (view.titleText, view.descriptionText, view.priceText) = (Add<Text>(view), Add<Text>(view), Add<Text>(view));
        view.token.items.AddRange(new[] { wood, wood });
        var panel = Add<UIPanel>();
        var buildPanel = panel.gameObject.AddComponent<BuildPanel>();
        (panel.contents, buildPanel.buildViewPrefab) = (panel.transform, view);
        Set(buildPanel, "buildTaskPrefab", Prefab<BuildIslandPartTask>("Task"));
        Set(buildPanel, "targetTeam", team);
        Frames(1);

        buildPanel.AddView(build);
        view = panel.GetComponentInChildren<BuildTargetView>();
        // AddView fills the view from the part's input item: the title Wood and a token filter of
        // wood × 3.
        Assert.Equal(("Wood", wood, 3), (view.titleText.text, view.tokenSlot.filter.item, view.tokenSlot.filter.count));
        view.SetBuilding(build);
        // SetBuilding shows the item's object name, its description and the required count 2 as
        // the price.
        Assert.Equal(("Plank", "Logs", "2"), (view.titleText.text, view.descriptionText.text, view.priceText.text));
        // With only one token left, the click hands out no task.
        view.token.items.Remove(wood);
        Frames(1);
        Click(view.buildButton);
        Assert.Null(builder.currentTask);
        view.token.items.Add(wood);
        Frames(1);
        Click(view.buildButton);
        // With two tokens, the click gives the builder a build task for this part, idle stays
        // free, and the token slot holds the two wood.
        var task = Assert.IsType<BuildIslandPartTask>(builder.currentTask);
        Assert.Equal((build, null, 2), (task.buildPart, idle.currentTask, view.tokenSlot.items.Count));
        Frames(1);
        // A frame later, the view is destroyed and the panel is hidden.
        Assert.True(view == null && !panel.gameObject.activeSelf);

        panel.Show();
        var other = Build(-20);
        buildPanel.AddView(other);
        // With currentTask cleared, the next click reuses the same task object, now aimed at the
        // second part, and the builder's path heads to that part's position.
        builder.currentTask = null;
        Frames(1);
        Click(panel.GetComponentInChildren<BuildTargetView>().buildButton);
        Assert.Same(task, builder.currentTask);
        Assert.Equal((other, other.transform.position), (task.buildPart, builder.GetAbility<PathMoveAbility>().TargetPosition));
        builder.transform.position = other.transform.position;
        // Once the builder stands at the part, fifteen frames are enough to build it, while the
        // first part stays unbuilt.
        Frames(15);
        Assert.Equal((true, false), (other.IsConstructed, build.IsConstructed));
    }
}

public class BuildProgressPanelTests : UITest
{
    /// <summary>
    /// Each builder stands at (2,0,10) and starts inactive, on a character placed under the given
    /// shelter.
    /// </summary>
    static BuildAbility Builder(Component shelter)
    {
        var builder = Add<BuildAbility>(Add<Character>(shelter));
        builder.transform.position = new Vector3(2, 0, 10);
        builder.IsActive = false;
        return builder;
    }

    [Fact]
    public void AFocusIslandBuilderHasABarUntilItsBuildEnds()
    {
        var camera = Add<Camera>();
        // Only builder's island is the tutorial focus island.
        BuildAbility builder = Builder(tutorial.focusIsland = Add<Island>()), elsewhere = Builder(Add<Island>());
        var panel = Add<BuildProgressPanel>();
        panel.barPrefab = Prefab<BuildProgressView>("Bar");
        panel.barPrefab.fillImage = Add<Image>(panel.barPrefab);
        Frames(1);

        Raise(builder, "BuildStarted");
        Raise(elsewhere, "BuildStarted");
        // Both builds start, but only the focus-island builder gets a bar.
        var bar = Assert.Single(panel.GetComponentsInChildren<BuildProgressView>());
        var progress = typeof(BuildAbility).GetProperty("BuildProgress");
        // BuildProgress is set through reflection, and the bar's fill follows it on the next
        // frame.
        progress.SetValue(builder, 0.5f);
        Frames(1);
        Assert.Equal(0.5f, bar.fillImage.fillAmount);
        // The bar sits at the screen point of the builder's position raised 8 units, then 130
        // pixels higher.
        Near(camera.WorldToScreenPoint(new Vector3(2, 8, 10)) + Vector3.up * 130, bar.transform.position);
        progress.SetValue(builder, 1f);
        Frames(1);
        // At full progress the bar is hidden, and BuildEnded then destroys it.
        Assert.False(bar.gameObject.activeSelf);
        Raise(builder, "BuildEnded");
        Frames(1);
        Assert.True(bar == null);
    }
}

public class BuildingUpgradePanelTests : UITest
{
    [Fact]
    public void UpgradeOnlyWhileTheBadgesCoverThePrice()
    {
        // The upgrade prices are 5 and then 50, and the player starts with 3 badges.
        var badges = Add<BadgesAbility>(Add<MetaGameplay>());
        var setup = ScriptableObject.CreateInstance<BuildingSetup>();
        (setup.name, setup.upgradePrices) = ("Mill", new List<int> { 5, 50 });
        var panel = Prefab<BuildingUpgradePanel>("Panel");
        (panel.nameText, panel.descriptionText, panel.priceText, panel.iconImage) = (Add<Text>(panel), Add<Text>(panel), Add<Text>(panel), Add<Image>(panel));
        (panel.activeButton, panel.unactiveButton) = (Add<Image>(panel).gameObject, Add<Image>(panel).gameObject);
        panel.upgradeButton = Add<Button>(panel.activeButton.transform);
        // From here on, the test uses the instantiated copy of the prefab panel.
        panel = UnityEngine.Object.Instantiate(panel);
        (bool, bool) Buttons() => (panel.activeButton.activeSelf, panel.unactiveButton.activeSelf);
        badges.BadgesCount = 3;
        Frames(1);

        panel.SetBuilding(setup);
        // With 3 badges the price of 5 is not covered, so the inactive button shows.
        Assert.Equal(("Mill", "5", (false, true)), (panel.nameText.text, panel.priceText.text, Buttons()));
        badges.BadgesCount = 6;
        Frames(1);
        // Six badges cover the price after a frame.
        Assert.Equal((true, false), Buttons());
        badges.BadgesCount = 4;
        // At 4 badges the click spends nothing, even though the active button still shows from the
        // last frame.
        Click(panel.upgradeButton);
        Assert.Equal(4, badges.BadgesCount);
        badges.BadgesCount = 6;
        // At 6 badges the click spends 5, leaving 1, and the next price becomes 50, which 1 cannot
        // cover.
        Click(panel.upgradeButton);
        Assert.Equal((1, 50), (badges.BadgesCount, setup.EnabledLevel.price));
        Frames(1);
        Assert.Equal((false, true), Buttons());
    }
}

public class CountersTests : UITest
{
    [Fact]
    public void CountersFollowEveryChange()
    {
        var wood = Prefab<ItemObject>("Wood");
        InventoryAbility stock = Add<InventoryAbility>(), bag = Add<InventoryAbility>();
        (stock.items, bag.items) = (new List<ItemObject> { wood }, new List<ItemObject> { wood });
        var items = Add<ItemCounter>();
        (items.item, items.inventory, items.text) = (wood, bag, Add<Text>(items));
        var badges = Add<BadgesAbility>(Add<MetaGameplay>());
        var badgesCounter = Add<BadgesCounter>();
        (badgesCounter.badges, badgesCounter.text, badges.BadgesCount) = (badges, Add<Text>(badgesCounter), 5);
        Frames(1);

        // bag holds one wood and the badge count is 5.
        Assert.Equal(("1", "5"), (items.text.text, badgesCounter.text.text));
        // Moves update the text at once, without a frame: two wood after the first move and one
        // after the move back.
        stock.Move(wood, bag.items);
        Assert.Equal("2", items.text.text);
        bag.Move(wood, stock.items);
        // The cheat raises the badges from 5 to 15, and the counter follows immediately.
        BadgesAbility.AddBadgesCheat();
        Assert.Equal(("1", "15"), (items.text.text, badgesCounter.text.text));
    }
}

public class LevelEndPanelTests : UITest
{
    [Fact]
    public void ShowRevealsOutcomeThenRewardAndRestarts()
    {
        var panel = Add<LevelEndPanel>();
        var group = panel.gameObject.AddComponent<CanvasGroup>();
        GameObject win = Add<Image>(panel).gameObject, lose = Add<Image>(panel).gameObject;
        (panel.winObjects, panel.loseObjects, panel.rewardText) = (new List<GameObject> { win }, new List<GameObject> { lose }, Add<Text>(panel));
        Frames(1);
        // The panel hides itself once it starts.
        Assert.False(panel.gameObject.activeSelf);

        // A win shows only the win objects.
        panel.Show(true, 5);
        Assert.Equal((true, true, false), (panel.gameObject.activeSelf, win.activeSelf, lose.activeSelf));
        Frames(3);
        panel.rewardText.text = "3";
        // Showing a loss over a stale reward first clears the text while the group fades in. Three
        // frames later it writes 7 and reaches full alpha.
        panel.Show(false, 7);
        Frames(3);
        Assert.Equal((false, true, "", true), (win.activeSelf, lose.activeSelf, panel.rewardText.text, group.alpha < 1));
        Frames(3);
        Assert.Equal(("7", 1f), (panel.rewardText.text, group.alpha));
    }
}

public class PanelAnimationTests : UITest
{
    [Fact]
    public void PanelSlidesInAndOutAndMovePlacesIt()
    {
        // The panel is 100 wide and 50 tall, shown at (10,0) with a 15 degree tilt; it opens from
        // the left and closes downward.
        var rect = Add<RectTransform>();
        (rect.sizeDelta, rect.anchoredPosition, rect.localEulerAngles) = (new Vector2(100, 50), new Vector2(10, 0), new Vector3(0, 0, 15));
        var panel = rect.gameObject.AddComponent<UIPanel>();
        (panel.onOpen, panel.onClose, panel.animationTime) = (UIPanel.AnimationType.Left, UIPanel.AnimationType.Down, 0.5f);
        var animation = rect.gameObject.AddComponent<PanelAnimation>();
        Frames(1);
        // Opening starts one width to the left, at 10 − 100 = −90; after one frame it is at −70, a
        // fifth of the way.
        Near(new Vector3(-70, 0), rect.anchoredPosition);
        Frames(4);
        panel.Close();
        Frames(2);
        // Reopening in the middle of a close brings the panel back to (10,0) within one frame.
        panel.Show();
        Frames(1);
        Near(new Vector3(10, 0), rect.anchoredPosition);
        panel.Close();
        Frames(2);
        // Closing moves the panel down: after two frames y = −20, two fifths of the 50 height.
        Near(new Vector3(10, -20), rect.anchoredPosition);
        Frames(4);
        // Once closed, the object is inactive and its position is reset to the shown one.
        Assert.False(panel.gameObject.activeSelf);
        Near(new Vector3(10, 0), rect.anchoredPosition);

        panel.Show();
        // Show places the panel at the off-screen start immediately.
        Near(new Vector3(-90, 0), rect.anchoredPosition);
        rect.localRotation = Quaternion.identity;
        // Move with the stored show pose restores both the position (10,0) and the 15 degree tilt
        // that was cleared above.
        animation.Move(animation.ShowPosition, animation.ShowRotation);
        Near(new Vector3(10, 0, 15), (Vector3)rect.anchoredPosition + rect.localEulerAngles);
    }

    [Fact]
    public void TutorialFrameSurroundsTheFinger()
    {
        var panel = Add<GameTutorialPanel>();
        panel.transform.position = new Vector3(50, 0, 0);
        // The frame pieces are a 100x100 centre, side bars 200 and 300 wide, top and bottom bars
        // 40 and 60 tall, and a 10x10 finger.
        RectTransform Rect(float width, float height)
        {
            var rect = Add<RectTransform>(panel);
            rect.sizeDelta = new Vector2(width, height);
            return rect;
        }
        (panel.center, panel.left, panel.right, panel.top, panel.bottom, panel.finger) = (Rect(100, 100), Rect(200, 1), Rect(300, 1), Rect(1, 40), Rect(1, 60), Rect(10, 10));

        panel.SetPosition(new Vector3(300, 200, 0));
        Frames(1);
        Near(new Vector3(300, 200, 0), panel.center.position);
        var middle = panel.center.localPosition;
        // Each bar sits half the centre's size plus half its own size away: left at −(50+100) =
        // −150 and top at 50+20 = 70.
        Near(new Vector3(-150, 70), panel.left.localPosition + panel.top.localPosition - 2 * middle);
        // Likewise, right is at 50+150 = 200 and bottom at −(50+30) = −80.
        Near(new Vector3(200, -80), panel.right.localPosition + panel.bottom.localPosition - 2 * middle);
    }
}

public class AddItemsPanelTests : UITest
{
    /// <summary>
    /// A minimal ICollectAbility whose Collect only raises Collected.
    /// </summary>
    public class Collector : LifetimeMonoBehaviour, ICollectAbility
    {
        public event Action<ICollectAbility, ItemContainer> Collected;

        public void Collect(ItemContainer items) => Collected?.Invoke(this, items);
    }

    [Fact]
    public void EachCollectionFliesAnIconToTheMenu()
    {
        var camera = Add<Camera>();
        camera.transform.position = new Vector3(0, 0, -10);
        // The menu's screen target sits at (800,900) in screen space.
        var screen = Add<RectTransform>(Add<MenuFactory>());
        (screen.GetComponentInParent<MenuFactory>().screen, screen.position) = (screen.gameObject, new Vector3(800, 900, 0));
        var panel = Add<AddItemsPanel>();
        (panel.iconPrefab, panel.badgePrefab) = (Prefab<CanvasGroup>("Icon"), Prefab<CanvasGroup>("Badge"));
        var collector = Add<Collector>();
        var crate = Add<CrateAbility>();
        var source = Add<Transform>();
        source.position = new Vector3(3, 2, 10);
        Frames(1);

        collector.Collect(new ItemContainer { sourcePoint = source });
        // The crate's private Collected is fired through reflection; together with the collector's
        // event, this yields one item icon and then one badge icon.
        Raise(crate, "Collected");
        var icons = panel.GetComponentsInChildren<CanvasGroup>();
        Assert.Equal("Icon(Clone) Badge(Clone)", string.Join(" ", icons.Select(icon => icon.name)));
        var start = camera.WorldToScreenPoint(source.position);
        // Icons start at the source's screen projection and, after four frames, are 64% of the way
        // to the screen target.
        Near(start, icons[0].transform.position);
        Frames(4);
        Near(start + 0.64f * (screen.position - start), icons[0].transform.position);
        Frames(2);
        // Two frames later, both icons are gone.
        Assert.Empty(panel.GetComponentsInChildren<CanvasGroup>());
    }
}

public class EndGameTests : UITest
{
    [Fact]
    public void EndGameAndSceneLoaderEachLoadTheGameOnceAfterAboutASecond()
    {
        var endGame = Add<EndGameAbility>(Add<MetaGameplay>());
        var upgrades = endGame.upgradesCanvas = Add<CanvasGroup>(endGame);
        // A SceneLoader is also present, and loads counts every scene load.
        Add<SceneLoader>();
        int loads = 0;
        SceneManager.sceneLoaded += (scene, mode) => loads++;
        Frames(1);

        endGame.EndGame();
        endGame.EndGame();
        // After eight frames, the upgrades canvas is fading and nothing has loaded yet.
        Frames(8);
        Assert.Equal((true, 0), (upgrades.alpha < 1, loads));
        Frames(5);
        endGame.NextLevel();
        Frames(2);
        // In all, exactly two loads occur, and the active scene is Game.
        Assert.Equal((2, "Game"), (loads, SceneManager.GetActiveScene().name));
    }
}
