using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

namespace GameWorld.Characters
{

    public class MeleeAttackAbility : Ability<Character>, IAgressiveAbility
    {
        [SerializeField]
        private float damage;
        
        [SerializeField]
        private float attackRate;
        
        public AudioClipsGroup attackClip;
        public float attackRange;
        public float preAttackDelay;
        public float postAttackDelay;
        public AbilityState state;
        private float stateEndTime;
        [SerializeField]
        private List<CharactersGroup> agressableCharacters;

        /// <summary>
        /// Raised with the ability when it is activated, and when it is disposed.
        /// </summary>
        public static event System.Action<MeleeAttackAbility> added;
        public static event System.Action<MeleeAttackAbility> disposed;

        public float Damage { get => damage; set => damage = value; }
        public float AttackRate { get => attackRate; set => attackRate = value; }

        List<CharactersGroup> IAgressiveAbility.agressableCharacters => this.agressableCharacters;

        public bool HasNavigationTarget { get; private set; }
        Character IAgressiveAbility.NavigationTarget { get => this.target; set { this.target = value; this.HasNavigationTarget = value != null; } }
        bool IAgressiveAbility.HasNavigationTarget => this.HasNavigationTarget;

        private Character target;
        

        public CharacterAnimationType attackAnimation;

        private NavMeshAgent navMeshAgent;
        private AnimatorAbility animatorAbility;
        private float initialNavMeshAgentSpeed;

        /// <summary>
        /// Assumes a target is set; with no target this dereferences null.
        /// </summary>
        Vector3 INavigationTargeter.CalculateNavigationTarget()
        {
            return this.target.transform.position;
        }

        protected override void Construct()
        {
            // Cached once at construction, so components added to the owner later are not picked
            // up.
            this.navMeshAgent = this.Owner.GetAbility<NavMeshAgent>();
            this.animatorAbility = this.Owner.GetAbility<AnimatorAbility>();
            this.HasNavigationTarget = false;
        }

        protected override void Dispose()
        {
            base.Dispose();
            disposed?.Invoke(this);
            IAgressiveAbility.RaiseDisposed(this);
        }

        protected override void OnActivated()
        {
            added?.Invoke(this);
            IAgressiveAbility.RaiseAdded(this);
        }

        protected override void OnDeactivated()
        {
            this.state = AbilityState.None;
            IAgressiveAbility.RaiseRemoved(this);
        }

        /// <summary>
        /// The attack steps through a wind-up before the hit and a recovery after it, timed by
        /// preAttackDelay and postAttackDelay.
        /// </summary>
        public enum AbilityState
        {
            None = 0,
            PreAttack = 1,
            PostAttack = 2,
        }
    }
}
