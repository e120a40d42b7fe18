using System.Collections.Generic;
using CerealDevelopment.TimeManagement;
using UnityEngine;

namespace CerealDevelopment.LifetimeManagement
{
    /// <summary>
    /// Behaviour with a lifetime: Awake constructs, Start initializes and then announces it to its
    /// perceivers, OnDestroy announces its disposal, then disposes and destroys it. An updatable one
    /// is on the update loop from construction to destruction.
    /// </summary>
    public abstract class LifetimeMonoBehaviour : MonoBehaviour, ILifetime
    {
        private readonly List<LifetimeMonoBehaviour> dependents = new List<LifetimeMonoBehaviour>();
        private bool initializing;

        public Lifetime Lifetime { get; } = new Lifetime();

        public bool IsInitialized { get; private set; }

        internal bool IsDisposed { get; private set; }

        protected virtual void Construct()
        {
        }

        protected virtual void Initialize()
        {
        }

        protected virtual void Dispose()
        {
        }

        protected virtual void Destroy()
        {
        }

        protected virtual void Enable()
        {
        }

        protected virtual void Disable()
        {
        }

        /// <summary>
        /// Once disposed, the object's hooks no longer run.
        /// </summary>
        protected virtual void OnEnable()
        {
            if (!IsDisposed)
                Enable();
        }

        protected virtual void OnDisable()
        {
            if (!IsDisposed)
                Disable();
        }

        public void AddLifetimeDependency(ILifetime other)
        {
            if (other is LifetimeMonoBehaviour lifetime && !lifetime.dependents.Contains(this))
                lifetime.dependents.Add(this);
        }

        public void RemoveLifetimeDependency(ILifetime other)
        {
            if (other is LifetimeMonoBehaviour lifetime)
                lifetime.dependents.Remove(this);
        }

        private void Awake()
        {
            Context.Add(this);
            Constructing();
        }

        private void Start()
        {
            Starting();
        }

        private void OnDestroy()
        {
            DisposeLifetime();
        }

        internal virtual void Constructing()
        {
            Construct();
        }

        internal virtual void Starting()
        {
            if (BeginInitialize())
                Perception.Announce(this);
        }

        /// <summary>
        /// Runs Initialize once; false when it already ran or the object is disposed.
        /// </summary>
        internal bool BeginInitialize()
        {
            if (initializing || IsDisposed)
                return false;
            initializing = true;
            Initialize();
            IsInitialized = true;
            return true;
        }

        /// <summary>
        /// Its dependents go first; then its perceivers hear of the disposal before Dispose runs.
        /// </summary>
        internal void DisposeLifetime()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            foreach (var dependent in dependents.ToArray())
                dependent.DisposeLifetime();
            Disposing();
            if (IsInitialized)
            {
                Perception.Withdraw(this);
                Dispose();
            }
            Context.Remove(this);
            Lifetime.Decommission();
            Destroy();
        }

        internal virtual void Disposing()
        {
        }
    }
}
