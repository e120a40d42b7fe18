using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Islands;
using Pathfinding;

/// <summary>
/// Group of an island part, which its characters belong to. Index is the group's slot in a
/// registry of live groups; a freed slot is reused.
/// </summary>
public class CharactersGroup : Ability<IslandPart>
{
    private static readonly List<CharactersGroup> registry = new List<CharactersGroup>();

    /// <summary>
    /// Graphs that pathfinding updates for this group's ground, bridges included.
    /// </summary>
    public List<GraphUpdateScene> AStarSceneGraphs = new List<GraphUpdateScene>();

    public int Index { get; private set; } = -1;

    public GroundAbility.HexShape Hex => GetAbility<GroundAbility>().Hex;

    public bool TryGetIsland(out Island island)
    {
        island = GetComponentInParent<Island>();
        return island != null;
    }

    protected override void Construct()
    {
        Index = registry.IndexOf(null);
        if (Index < 0)
        {
            Index = registry.Count;
            registry.Add(null);
        }
        registry[Index] = this;
    }

    protected override void Destroy()
    {
        registry[Index] = null;
    }
}
