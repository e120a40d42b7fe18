using System.Linq;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Islands;
using UnityEngine;

/// <summary>
/// On activation, sends the character along its path to the nearest island part, to set it on
/// that island.
/// </summary>
public class SetOnIslandAbility : Ability<Character>
{
    protected override void OnActivated()
    {
        var nearest = FindObjectsOfType<IslandPart>().OrderBy(part => Vector3.Distance(part.transform.position, transform.position)).First();
        GetAbility<PathMoveAbility>().SetTarget(nearest.transform);
    }
}
