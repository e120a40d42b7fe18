namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// Marks an ability whose work happens only while it is active.
    /// </summary>
    public interface IActiveAbility : IAbilityBase
    {
    }
}
