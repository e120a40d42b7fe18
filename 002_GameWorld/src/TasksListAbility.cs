using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using UnityEngine;

/// <summary>
/// The tasks of a character in the order they were added; a task leaves the list when its object
/// is gone.
/// </summary>
public class TasksListAbility : Ability<Character>
{
    private readonly List<TaskAbility> tasks = new List<TaskAbility>();

    /// <summary>
    /// Sends the character there through its PathMoveAbility.
    /// </summary>
    public Vector3 Target
    {
        set => GetAbility<PathMoveAbility>().SetTarget(value);
    }

    public int IndexOf(TaskAbility task) => tasks.IndexOf(task);

    public void Add(TaskAbility task)
    {
        tasks.Add(task);
        task.Lifetime.Decommissioned += () => tasks.Remove(task);
    }

    /// <summary>
    /// Puts a new task on the character, on its own child object; disposing the result ends it.
    /// </summary>
    public IDisposable AddTask<T>(out T task) where T : TaskAbility
    {
        var holder = new GameObject(nameof(TaskAbility));
        holder.transform.SetParent(transform, false);
        task = holder.AddComponent<T>();
        return task;
    }
}
