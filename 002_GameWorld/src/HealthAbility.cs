using System;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using UnityEngine;

/// <summary>
/// Health of a character: each hit takes its value from hp and raises Damaged; the character is
/// killed once, when hp reaches zero or Kill is called, which raises Killed and deactivates this
/// ability and the character's attacks.
/// </summary>
public class HealthAbility : Ability<Character>
{
    public static event Action<IAbilityBase> added;
    public static event Action<IAbilityBase> removed;
    public static event Action<HealthAbility> disposed;

    [SerializeField]
    private float hp;
    private bool killed;

    public event Action<HealthAbility, Damage> Damaged;
    public event Action<HealthAbility, Damage> Killed;

    public void SetHp(float hp)
    {
        this.hp = hp;
    }

    public void TakeDamage(Damage damage)
    {
        if (killed)
            return;
        hp -= damage.value;
        Damaged?.Invoke(this, damage);
        if (hp <= 0f)
            Kill(damage.source, damage);
    }

    /// <summary>
    /// Kills whatever hp is left; Killed gets the damage with source as its source.
    /// </summary>
    public void Kill(UnityEngine.Object source, Damage damage)
    {
        if (killed)
            return;
        killed = true;
        hp = 0f;
        damage.source = source;
        Killed?.Invoke(this, damage);
        IsActive = false;
        DeactivateRestricted<IAgressiveAbility>();
    }

    protected override void OnActivated()
    {
        added?.Invoke(this);
    }

    protected override void OnDeactivated()
    {
        removed?.Invoke(this);
    }

    protected override void Dispose()
    {
        disposed?.Invoke(this);
    }
}
