namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// Told of every live lifetime object that is a T once it is initialized, and again when it
    /// is disposed; each object once.
    /// </summary>
    public interface ILifetimePerceiver<T>
    {
        void OnInitialized(T initialized);

        void OnDisposed(T disposed);
    }
}
