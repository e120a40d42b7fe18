using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace CerealDevelopment.TimeManagement
{
    /// <summary>
    /// Reaches the shared update loop, which is also the coroutine host for objects without one.
    /// </summary>
    public static class Context
    {
        private static Updator updator;

        /// <summary>
        /// Made on first use, and made again when the scene it lived in is gone.
        /// </summary>
        public static Updator Updator
        {
            get
            {
                if (updator == null)
                    updator = new GameObject("Updator").AddComponent<Updator>();
                return updator;
            }
        }

        internal static void Add(LifetimeMonoBehaviour lifetime)
        {
            if (lifetime is IUpdatable || lifetime is ILateUpdatable)
                Updator.AddUpdatable(lifetime);
        }

        internal static void Remove(LifetimeMonoBehaviour lifetime)
        {
            if (updator != null)
                updator.RemoveUpdatable(lifetime);
        }
    }
}
