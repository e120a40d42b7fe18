namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// An object with a lifetime: AddLifetimeDependency(other) makes this one be disposed before
    /// other is.
    /// </summary>
    public interface ILifetime
    {
        Lifetime Lifetime { get; }

        void AddLifetimeDependency(ILifetime other);

        void RemoveLifetimeDependency(ILifetime other);
    }
}
