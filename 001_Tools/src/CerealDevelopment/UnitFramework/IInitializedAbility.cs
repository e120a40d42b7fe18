using System;

namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// A unit's report that it is initialized: Initialized is raised once its abilities present at
    /// that time are initialized and activated.
    /// </summary>
    public interface IInitializedAbility
    {
        bool IsInitialized { get; }

        event Action<IInitializedAbility> Initialized;
    }
}
