namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// PassiveUpdate is called each frame while the ability is active.
    /// </summary>
    public interface IPassiveAbility
    {
        void PassiveUpdate()
        {
        }
    }
}
