using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;

/// <summary>
/// A team of the game cycle: its units are the characters below it.
/// </summary>
public class TeamInstanceAbility : Ability<GameCycle>
{
    public IEnumerable<Character> units => GetComponentsInChildren<Character>();
}
