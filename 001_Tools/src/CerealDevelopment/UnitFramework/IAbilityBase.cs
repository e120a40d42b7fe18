using CerealDevelopment.LifetimeManagement;

namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// Any ability, seen apart from the type of its unit.
    /// </summary>
    public interface IAbilityBase
    {
        LifetimeMonoBehaviour Owner { get; }

        bool IsActive { get; set; }
    }
}
