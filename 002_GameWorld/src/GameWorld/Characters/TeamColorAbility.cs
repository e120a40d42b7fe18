/*
 * A character ability with no members of its own.
 */
using CerealDevelopment.UnitFramework;

namespace GameWorld.Characters
{
    public class TeamColorAbility : Ability<Character>
    {
    }

}
