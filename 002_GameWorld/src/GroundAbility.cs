using CerealDevelopment.UnitFramework;
using GameWorld.Islands;
using UnityEngine;

/// <summary>
/// Ground of an island part: the hex it stands on.
/// </summary>
public class GroundAbility : Ability<IslandPart>
{
    [SerializeField] private Mesh model;

    /// <summary>
    /// The hex's mesh, at this ground's position.
    /// </summary>
    public HexShape Hex => new HexShape { Model = model, Position = transform.position };

    public struct HexShape
    {
        public Mesh Model;
        public Vector3 Position;
    }
}
