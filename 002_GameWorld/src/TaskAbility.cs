using System;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using UnityEngine;

/// <summary>
/// A task of a character, listed in its TasksListAbility. The first task of the list is done when
/// the character stands at its path target; it ends once, with a status, and removes its object.
/// Disposing it ends a running task as failed.
/// </summary>
public class TaskAbility : Ability<Character>, IPassiveAbility, IDisposable
{
    public enum Status
    {
        Running,
        Done,
        Failed
    }

    /// <summary>
    /// How near the path target the character counts as arrived.
    /// </summary>
    public float reachDistance = 1f;

    public Status status { get; private set; }

    public event Action<TaskAbility> Completed;

    protected override void Initialize()
    {
        GetAbility<TasksListAbility>().Add(this);
    }

    public void Complete(Status status)
    {
        if (this.status != Status.Running)
            return;
        this.status = status;
        Completed?.Invoke(this);
        Destroy(gameObject);
    }

    void IPassiveAbility.PassiveUpdate()
    {
        if (GetAbility<TasksListAbility>().IndexOf(this) == 0
            && Vector3.Distance(Owner.transform.position, GetAbility<PathMoveAbility>().TargetPosition) <= reachDistance)
            OnArrived();
    }

    protected virtual void OnArrived()
    {
        Complete(Status.Done);
    }

    void IDisposable.Dispose()
    {
        Complete(Status.Failed);
    }
}
