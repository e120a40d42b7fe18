using System;
using System.Collections.Generic;
using System.Linq;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;

namespace CerealDevelopment.UnitFramework
{
    /// <summary>
    /// A unit and the abilities found below it. Its start initializes it and then the abilities
    /// ready at that time, announces them in that order, activates them and reports itself
    /// initialized; its abilities are disposed before it.
    /// </summary>
    public abstract class Unit<T> : LifetimeMonoBehaviour, IInitializedAbility where T : Unit<T>
    {
        private readonly List<IAbilityBase> abilities = new List<IAbilityBase>();

        public event Action<IInitializedAbility> Initialized;

        internal void AddAbility(IAbilityBase ability)
        {
            abilities.Add(ability);
            ((LifetimeMonoBehaviour)ability).AddLifetimeDependency(this);
        }

        internal void RemoveAbility(IAbilityBase ability) => abilities.Remove(ability);

        public TAbility GetAbility<TAbility>() where TAbility : class
        {
            return abilities.OfType<TAbility>().FirstOrDefault() ?? GetComponent<TAbility>();
        }

        public IEnumerable<TAbility> GetAbilities<TAbility>() where TAbility : class
        {
            return abilities.OfType<TAbility>().ToArray();
        }

        public bool TryGetAbility<TAbility>(out TAbility ability) where TAbility : class
        {
            ability = GetAbility<TAbility>();
            return ability != null;
        }

        /// <summary>
        /// With searchChildren, any TAbility below this unit counts, whichever unit owns it.
        /// </summary>
        public bool TryGetAbility<TAbility>(out TAbility ability, bool includeInactive, bool searchChildren) where TAbility : class
        {
            ability = searchChildren ? GetComponentInChildren<TAbility>(includeInactive) : GetAbility<TAbility>();
            return ability != null;
        }

        public TAbility GetOrCreateAbility<TAbility>() where TAbility : class
        {
            return TryGetAbility(out TAbility ability) ? ability : gameObject.AddComponent(typeof(TAbility)) as TAbility;
        }

        public void ActivateRestricted<TAbility>() where TAbility : class
        {
            foreach (var ability in abilities.OfType<TAbility>().Cast<IAbilityBase>().ToArray())
                ability.IsActive = true;
        }

        public void DeactivateRestricted<TAbility>() where TAbility : class
        {
            foreach (var ability in abilities.OfType<TAbility>().Cast<IAbilityBase>().ToArray())
                ability.IsActive = false;
        }

        /// <summary>
        /// The unit's object going on or off changes whether its abilities are active.
        /// </summary>
        protected override void Enable()
        {
            RefreshAbilities();
        }

        protected override void Disable()
        {
            RefreshAbilities();
        }

        private void RefreshAbilities()
        {
            foreach (var ability in abilities.Cast<Ability<T>>().ToArray())
                ability.Refresh();
        }

        internal override void Starting()
        {
            if (!BeginInitialize())
                return;
            var ready = abilities.Cast<Ability<T>>().Where(a => a.isActiveAndEnabled && a.BeginInitialize()).ToArray();
            Perception.Announce(this);
            foreach (var ability in ready)
                Perception.Announce(ability);
            RefreshAbilities();
            Initialized?.Invoke(this);
        }
    }
}
