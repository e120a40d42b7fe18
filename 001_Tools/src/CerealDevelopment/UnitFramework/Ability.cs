using System;
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.TimeManagement;

namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// Ability of the unit found in its parents. It is active while it and its unit are
    /// initialized, its component is enabled and IsActive was not set false; OnActivated and
    /// OnDeactivated run on each change, then Activated or Deactivated. A passive ability is
    /// updated each frame while active.
    /// </summary>
    public abstract class Ability<TUnit> : LifetimeMonoBehaviour, IAbility<TUnit> where TUnit : Unit<TUnit>
    {
        private bool active;
        private bool restricted;
        private Action frameAction;

        public TUnit Owner { get; private set; }

        LifetimeMonoBehaviour IAbilityBase.Owner => Owner;

        public event Action<IAbilityBase> Activated;

        public event Action<IAbilityBase> Deactivated;

        /// <summary>
        /// Setting it true also turns on a component the scene holds off.
        /// </summary>
        public bool IsActive
        {
            get => active;
            set
            {
                restricted = !value;
                if (value)
                    enabled = true;
                Refresh();
            }
        }

        protected virtual void OnActivated()
        {
        }

        protected virtual void OnDeactivated()
        {
        }

        public TAbility GetAbility<TAbility>() where TAbility : class => Owner.GetAbility<TAbility>();

        public bool TryGetAbilityLocal<TAbility>(out TAbility ability) where TAbility : class
        {
            ability = GetComponent<TAbility>();
            return ability != null;
        }

        public void ActivateRestricted<TAbility>() where TAbility : class => Owner.ActivateRestricted<TAbility>();

        public void DeactivateRestricted<TAbility>() where TAbility : class => Owner.DeactivateRestricted<TAbility>();

        internal override void Constructing()
        {
            Owner = GetComponentInParent<TUnit>(true);
            Owner?.AddAbility(this);
            frameAction = OnFrame;
            Context.Updator.AddFrameAction(frameAction);
            Construct();
        }

        /// <summary>
        /// An ability of a unit not yet initialized waits: the unit initializes it.
        /// </summary>
        internal override void Starting()
        {
            if (Owner != null && !Owner.IsInitialized)
                return;
            base.Starting();
            Refresh();
        }

        protected override void Enable()
        {
            Refresh();
        }

        protected override void Disable()
        {
            Refresh();
        }

        internal override void Disposing()
        {
            Refresh();
            Owner?.RemoveAbility(this);
            Context.Updator.RemoveFrameAction(frameAction);
        }

        internal void Refresh()
        {
            bool shouldBeActive = IsInitialized && !IsDisposed && (Owner == null || Owner.IsInitialized) && !restricted && this && isActiveAndEnabled;
            if (shouldBeActive == active)
                return;
            active = shouldBeActive;
            if (active)
            {
                OnActivated();
                Activated?.Invoke(this);
            }
            else
            {
                OnDeactivated();
                Deactivated?.Invoke(this);
            }
        }

        /// <summary>
        /// Catches enable changes that no message reported, then runs the passive update.
        /// </summary>
        private void OnFrame()
        {
            Refresh();
            if (active && this is IPassiveAbility passive)
                passive.PassiveUpdate();
        }
    }
}
