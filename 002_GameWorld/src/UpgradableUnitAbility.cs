using CerealDevelopment.UnitFramework;
using GameWorld.Characters;

/// <summary>
/// Lets a building upgrade its unit: the level goes to the unit's LevelAbility.
/// </summary>
public class UpgradableUnitAbility : Ability<Character>
{
    public void SetLevel(int level)
    {
        GetAbility<LevelAbility>().Level = level;
    }
}
