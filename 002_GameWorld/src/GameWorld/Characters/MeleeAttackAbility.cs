/*
 * A melee attacker that announces itself through its static events and through IAgressiveAbility
 * when it is activated, deactivated or disposed. It gets its target only through the
 * IAgressiveAbility.NavigationTarget setter. PassiveUpdate runs a per-frame state machine that
 * goes None, then PreAttack, then PostAttack, then back to None. In None it walks through
 * PathMoveAbility until the target is in range. It then zeroes the NavMeshAgent's speed, winds up,
 * deals damage and recovers. EndAttack restores the agent's speed.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

namespace GameWorld.Characters
{

    public class MeleeAttackAbility : Ability<Character>, IAgressiveAbility, IPassiveAbility
    {
        /// <summary>
        /// The full amount is dealt by a single TakeDamage call when each wind-up ends.
        /// </summary>
        [SerializeField]
        private float damage;
        
        /// <summary>
        /// Attacks per second, whose reciprocal sets the shortest time between wind-up starts. At
        /// zero, 1f / attackRate is infinite and the recovery never ends.
        /// </summary>
        [SerializeField]
        private float attackRate;
        
        public AudioClipsGroup attackClip;
        /// <summary>
        /// This is compared with the straight-line distance to the target's position, not with the
        /// length of the path.
        /// </summary>
        public float attackRange;
        /// <summary>
        /// Seconds from starting an attack in range until the hit lands.
        /// </summary>
        public float preAttackDelay;
        /// <summary>
        /// The shortest recovery after the hit; it is stretched when needed so that a full cycle
        /// lasts at least 1 / attackRate.
        /// </summary>
        public float postAttackDelay;
        public AbilityState state;
        /// <summary>
        /// The Time.time at which the current PreAttack or PostAttack phase ends.
        /// </summary>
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
        /// <summary>
        /// Assigning null clears HasNavigationTarget, and the next PassiveUpdate then ends any
        /// attack in progress.
        /// </summary>
        Character IAgressiveAbility.NavigationTarget { get => this.target; set { this.target = value; this.HasNavigationTarget = value != null; } }
        bool IAgressiveAbility.HasNavigationTarget => this.HasNavigationTarget;

        private Character target;
        

        public CharacterAnimationType attackAnimation;

        private NavMeshAgent navMeshAgent;
        private AnimatorAbility animatorAbility;
        private float initialNavMeshAgentSpeed;

        /// <summary>
        /// This needs a target; PassiveUpdate calls it only after its null check.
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
            // The speed is saved so that EndAttack can restore it after an attack has set it to
            // zero.
            if (this.navMeshAgent != null)
                this.initialNavMeshAgentSpeed = this.navMeshAgent.speed;
        }

        protected override void Dispose()
        {
            base.Dispose();
            // Both this class's static event and the interface-wide notification fire, so
            // listeners of either one hear about every instance.
            disposed?.Invoke(this);
            IAgressiveAbility.RaiseDisposed(this);
        }

        protected override void OnActivated()
        {
            added?.Invoke(this);
            IAgressiveAbility.RaiseAdded(this);
        }

        /// <summary>
        /// An inactive attack neither walks nor hits.
        /// </summary>
        protected override void OnDeactivated()
        {
            this.EndAttack();
            this.Walk(false);
            // Deactivation reports through RaiseRemoved, while Dispose reports through
            // RaiseDisposed.
            IAgressiveAbility.RaiseRemoved(this);
        }

        /// <summary>
        /// Walks to the target until it is within attackRange, then attacks: the wind-up, the hit,
        /// the recovery, the next attack no sooner than attackRate (attacks a second) allows. A
        /// target that is gone or released ends the attack.
        /// </summary>
        void IPassiveAbility.PassiveUpdate()
        {
            if (this.target == null)
            {
                this.EndAttack();
                return;
            }
            if (this.state != AbilityState.None)
            {
                // While a phase is still running, nothing else happens this frame, and the unit
                // does not move.
                if (Time.time < this.stateEndTime)
                    return;
                if (this.state == AbilityState.PreAttack)
                {
                    this.target.TakeDamage(this.damage);
                    this.state = AbilityState.PostAttack;
                    // Example: with attackRate 0.5, preAttackDelay 0.5 and postAttackDelay 0.2,
                    // the recovery is max(0.2, 2 - 0.5) = 1.5 s, so hits land 2 s apart.
                    this.stateEndTime = Time.time + Mathf.Max(this.postAttackDelay, 1f / this.attackRate - this.preAttackDelay);
                    return;
                }
                // Once PostAttack is over, the state is reset and the code falls through, so a new
                // attack or a walk can start in this same frame.
                this.EndAttack();
            }
            var position = this.Owner.transform.position;
            var destination = ((INavigationTargeter)this).CalculateNavigationTarget();
            // When out of range, the state stays None and the current target position is sent to
            // the mover again every frame.
            if (Vector3.Distance(position, destination) > this.attackRange)
            {
                this.Walk(true, destination);
                return;
            }
            this.Walk(false);
            // A speed of zero holds the agent in place during the attack until EndAttack restores
            // it.
            if (this.navMeshAgent != null)
                this.navMeshAgent.speed = 0f;
            this.state = AbilityState.PreAttack;
            this.stateEndTime = Time.time + this.preAttackDelay;
            if (this.animatorAbility != null)
                this.animatorAbility.SetAnimation(this, this.attackAnimation, 1f, this.preAttackDelay + this.postAttackDelay);
            // A sound plays only when a clip is assigned and an AudioManager instance exists; the
            // clip is placed at the attacker's position.
            if (this.attackClip.sound != null && AudioManager.Instance != null)
            {
                this.attackClip.position = position;
                AudioManager.Instance.PlaySFX(this.attackClip);
            }
        }

        /// <summary>
        /// The unit walks through its PathMoveAbility, which stops at once when it is turned off.
        /// </summary>
        private void Walk(bool walks, Vector3 destination = default)
        {
            // This is looked up on every call, unlike the agent and animator, which are cached in
            // Construct.
            var move = this.GetAbility<PathMoveAbility>();
            if (move == null)
                return;
            // Walk(false) stops movement by turning the mover off; a destination is sent only when
            // walking.
            move.IsActive = walks;
            if (walks)
                move.SetTarget(destination);
        }

        private void EndAttack()
        {
            this.state = AbilityState.None;
            if (this.navMeshAgent != null)
                this.navMeshAgent.speed = this.initialNavMeshAgentSpeed;
        }

        /// <summary>
        /// None means idle or walking, PreAttack ends with the hit, and PostAttack ends when the
        /// next attack may begin.
        /// </summary>
        public enum AbilityState
        {
            None = 0,
            PreAttack = 1,
            PostAttack = 2,
        }
    }
}
