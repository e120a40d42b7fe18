namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// An ability of a unit of type TUnit.
    /// </summary>
    public interface IAbility<TUnit> : IAbilityBase where TUnit : Unit<TUnit>
    {
        new TUnit Owner { get; }
    }
}
