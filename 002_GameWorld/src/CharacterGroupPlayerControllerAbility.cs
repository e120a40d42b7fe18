using CerealDevelopment.UnitFramework;
using GameWorld.Islands;

/// <summary>
/// The player's control of an island's characters group: the group is active while this is.
/// </summary>
public class CharacterGroupPlayerControllerAbility : Ability<Island>
{
    protected override void OnActivated()
    {
        if (Owner.TryGetGroup(out var group))
            group.IsActive = true;
    }

    protected override void OnDeactivated()
    {
        if (Owner.TryGetGroup(out var group))
            group.IsActive = false;
    }
}
