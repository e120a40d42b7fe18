/*
 * Main builds the scene in order: camera and canvas tools, the systems object, and an island whose
 * two shore parts each carry a characters group. It adds two fighters per group facing each other,
 * a timed stage, an arrow, the game cycle, a UI panel and a locally served cloud time source. It
 * then steps 0.1 s frames, printing each simulated second until a group is down, and then steps
 * short frames until the cloud time loads. Make, Set and Get write private serialized fields by
 * reflection, so each object is configured before it wakes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using GameWorld.Characters;
using GameWorld.Islands;
using GameWorld.NPCs;
using Packages.Tools;
using Packages.UIController;
using UI;
using UnityEngine;

/// <summary>
/// The host's part: builds a small scene in code, as a scene file would (objects are built
/// inactive, their serialized fields set, then switched on), runs frames on the stand-in loop and
/// prints what the game's code did.
/// </summary>
public static class Program
{
    public static void Main()
    {
        var camera = Make<Camera>("Main Camera", null, _ => { });
        camera.gameObject.AddComponent<CanvasCamera>();
        var canvas = Make<AdaptiveCanvas>("Canvas", null, _ => { });
        var box = Make<ScaleModifiersController>("Box", null, _ => { });
        box.SetModifier(canvas, 2f);

        var systems = new GameObject("Systems");
        systems.AddComponent<CharacterSystem>();
        var areaDamage = systems.AddComponent<AreaDamageSystem>();
        systems.AddComponent<BallisticSystem>();

        var island = Make<Island>("Island 0", Make<Islands>("Islands", null, _ => { }).transform, _ => { });
        // Each shore part gets its own CharactersGroup in its private group field while still
        // inactive.
        var red = Make<IslandPart>("Red shore", island.transform, part => Set(part, "group", part.gameObject.AddComponent<CharactersGroup>())).Group;
        var blue = Make<IslandPart>("Blue shore", island.transform, part => Set(part, "group", part.gameObject.AddComponent<CharactersGroup>())).Group;
        // The aggression system starts with both shore groups as its default groups.
        Make<AgressiveSystem>("Aggression", systems.transform, system => Set(system, "defaultAgressableGroups", new List<CharactersGroup> { red, blue }));
        // Red fighters stand at x -2 and -3 and blue ones at x 2 and 3, each side attacking the
        // other.
        var fighters = new[] { Fighter(red, blue, -2), Fighter(red, blue, -3), Fighter(blue, red, 2), Fighter(blue, red, 3) };
        var stage = Make<LevelStage>("Stage 1", island.transform, s => s.gameObject.AddComponent<TimerStage>().duration = 2f);
        // With these values, MathTween.EvaluateBallistic at t 0.5 gives x 0.5 lifted by 4 * 2 *
        // 0.5 * 0.5 = 2.
        var arrow = Make<Ballistic>("Arrow", null, a =>
        {
            (a.startPosition, a.targetPosition, a.animationDuration, a.maxBallisticUp) = (new Vector3(-2, 0, 0), new Vector3(3, 0, 0), 1f, 2f);
            a.transform.position = a.startPosition;
        });
        new GameObject("Game Cycle").AddComponent<GameCycle>();
        var panel = Make<UIPanel>("Battle panel", canvas.transform, p => p.animationTime = 0.2f);
        // The started server's Url is both the name and the url of the only cloud time format.
        var timeServer = TimeServer.CloudTimeServer.Start();
        var cloudTime = Make<CloudTimeManager>("Cloud time", null, m => m.cloudTimeFormats = new[] { new CloudTimeManager.CloudTime { name = timeServer.Url, url = timeServer.Url, timeFormat = "yyyy-MM-ddTHH:mm:ssZ" } });
        var ui = Make<UIStateController>("UI", canvas.transform, c => Set(c, "states", new List<UIStateController.State> { new UIStateController.State { name = "Battle", uiPanels = new List<UIPanel> { panel } } }));

        EngineLoop.Frame(0.1f);
        // When the canvas has no world camera, the printout says "no camera".
        Console.WriteLine($"Tools: the camera renders into {camera.targetTexture.width}x{camera.targetTexture.height}, box scale {box.transform.localScale}, the canvas is drawn by {canvas.GetComponent<Canvas>().worldCamera?.name ?? "no camera"}");
        ui.SetState("Battle");
        // The area hit is centred at x 2.5 and dealt by the first red fighter for the red group;
        // the blue fighters at x 2 and 3 are each 0.5 away from that centre.
        areaDamage.AddDamage(4f, 1.5f, new Vector3(2.5f, 0, 0), fighters[0], red);
        // The battle runs until one side is down.
        bool Down(CharactersGroup group) => fighters.All(f => f.Group != group || (float)Get(f.GetComponent<HealthAbility>(), "hp") <= 0f);
        // Because && binds tighter than ||, the loop also runs on until frame % 10 is 1, so the
        // second in progress is still printed. For example, if red is down at frame 57, frames 58
        // to 60 still run, frame 60 prints, and the loop stops at 61. Frame 300 is the last frame
        // that can run.
        for (int frame = 1; frame <= 300 && !Down(red) && !Down(blue) || frame % 10 != 1; frame++)
        {
            EngineLoop.Frame(0.1f);
            // At 0.1 s a frame, every tenth frame closes a simulated second.
            if (frame % 10 != 0)
                continue;
            // Integer division turns the frame count into whole seconds.
            Console.WriteLine($"t={frame / 10}s: arrow {(arrow.IsDone ? "landed" : "at " + arrow.transform.position)}, stage complete {stage.IsComplete}, UI state {ui.CurrentState?.name} (panel shown {panel.gameObject.activeSelf})");
            foreach (var fighter in fighters)
                Console.WriteLine($"  {fighter.name} (slot {fighter.Index}) at x {fighter.transform.position.x:0.0} hp {Get(fighter.GetComponent<HealthAbility>(), "hp")}, {fighter.GetComponent<MeleeAttackAbility>().state}, targets {((IAgressiveAbility)fighter.GetComponent<MeleeAttackAbility>()).NavigationTarget?.name ?? "nobody"}");
        }
        // The time server answers in real time, so frames wait for it.
        for (int i = 0; i < 300 && !cloudTime.IsLoaded; i++)
        {
            // At most 300 waits of 10 ms, about 3 s of real time, while each frame advances only
            // 0.01 s.
            Thread.Sleep(10);
            EngineLoop.Frame(0.01f);
        }
        // This line prints whether or not the time loaded.
        Console.WriteLine($"Cloud time from {timeServer.Url}: {CloudTimeManager.currentState}, {CloudTimeManager.cloudTimeDate:u}");
        EngineLoop.Reset();
    }

    /// <summary>
    /// A melee fighter of group that attacks enemies, with 10 hp, at x: it walks to its target at 1
    /// unit a second and hits it for 1 once a second.
    /// </summary>
    private static Character Fighter(CharactersGroup group, CharactersGroup enemies, float x)
    {
        return Make<Character>($"{group.name} fighter at {x}", null, character =>
        {
            // The group and the hp of 10 go into private fields before the character wakes.
            Set(character, "group", group);
            character.transform.position = new Vector3(x, 0, 0);
            Set(character.gameObject.AddComponent<HealthAbility>(), "hp", 10f);
            character.gameObject.AddComponent<Pathfinding.AIPath>();
            var move = character.gameObject.AddComponent<PathMoveAbility>();
            (move.MaxSpeed, move.deactivatedObstacle) = (1f, character.gameObject.AddComponent<Pathfinding.DynamicGridObstacle>());
            var melee = character.gameObject.AddComponent<MeleeAttackAbility>();
            // Only the enemy group is aggressable; hits deal 1 at 1 per second within range 1,
            // with 0.3 s before and after each hit.
            Set(melee, "agressableCharacters", new List<CharactersGroup> { enemies });
            (melee.Damage, melee.AttackRate, melee.attackRange, melee.preAttackDelay, melee.postAttackDelay) = (1f, 1f, 1f, 0.3f, 0.3f);
        });
    }

    /// <summary>
    /// An object holding a T under parent, its serialized data set by setup before it wakes.
    /// </summary>
    private static T Make<T>(string name, Transform parent, Action<T> setup) where T : Component
    {
        var go = new GameObject(name);
        // An inactive object does not wake a component added to it, so Awake sees the fields setup
        // wrote once the object is switched on again.
        go.SetActive(false);
        // Passing false keeps local values, and a null parent leaves the object at the scene root.
        go.transform.SetParent(parent, false);
        var component = go.AddComponent<T>();
        setup(component);
        go.SetActive(true);
        return component;
    }

    /// <summary>
    /// DeclaredOnly plus the hierarchy walk finds private fields of base classes, the most derived
    /// declaration first; First throws when no type declares the name.
    /// </summary>
    private static FieldInfo Field(object target, string name) => target.GetType().GetHierarchy().Select(t => t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)).First(f => f != null);

    /// <summary>
    /// Yields the type itself, then each base type up to object.
    /// </summary>
    private static IEnumerable<Type> GetHierarchy(this Type type)
    {
        for (; type != null; type = type.BaseType)
            yield return type;
    }

    private static void Set(object target, string name, object value) => Field(target, name).SetValue(target, value);

    private static object Get(object target, string name) => Field(target, name).GetValue(target);
}
