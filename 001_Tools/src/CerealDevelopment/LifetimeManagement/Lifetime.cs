using System;

namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// Ends with its object: Decommissioned is raised once, when the object is disposed, and every
    /// added disposable is disposed with it.
    /// </summary>
    public sealed class Lifetime
    {
        private bool decommissioned;

        public event Action Decommissioned;

        /// <summary>
        /// What is added after the end is disposed at once.
        /// </summary>
        public void Add(IDisposable disposable)
        {
            if (decommissioned)
                disposable.Dispose();
            else
                Decommissioned += disposable.Dispose;
        }

        internal void Decommission()
        {
            if (decommissioned)
                return;
            decommissioned = true;
            Decommissioned?.Invoke();
            Decommissioned = null;
        }
    }
}
