using CerealDevelopment.UnitFramework;
using GameWorld.Characters;

/// <summary>
/// While active, scales the character's path move speed by speedFactor.
/// </summary>
public class MovementImpact : Ability<Character>
{
    public float speedFactor = 1f;

    protected override void OnActivated()
    {
        GetAbility<PathMoveAbility>().MaxSpeed *= speedFactor;
    }

    protected override void OnDeactivated()
    {
        GetAbility<PathMoveAbility>().MaxSpeed /= speedFactor;
    }
}
