namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// A component seen through an interface; the engine's instance id identifies it.
    /// </summary>
    public interface IUnityComponent
    {
        int GetInstanceID();
    }
}
