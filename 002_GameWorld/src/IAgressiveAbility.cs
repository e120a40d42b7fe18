using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;

/// <summary>
/// Ability of a character that attacks a navigation target, which AgressiveSystem picks. Its
/// implementations raise the static events through RaiseAdded, RaiseRemoved and RaiseDisposed on
/// activation, deactivation and disposal.
/// </summary>
public interface IAgressiveAbility : IAbility<Character>, INavigationTargeter
{
    static event Action<IAbilityBase> added;
    static event Action<IAbilityBase> removed;
    static event Action<IAgressiveAbility> disposed;

    List<CharactersGroup> agressableCharacters { get; }

    Character NavigationTarget { get; set; }

    bool HasNavigationTarget { get; }

    static void RaiseAdded(IAgressiveAbility ability) => added?.Invoke(ability);

    static void RaiseRemoved(IAgressiveAbility ability) => removed?.Invoke(ability);

    static void RaiseDisposed(IAgressiveAbility ability) => disposed?.Invoke(ability);
}
