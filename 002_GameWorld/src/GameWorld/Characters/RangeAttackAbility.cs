/*
 * Gives a character a ranged attack that walks into range, fires a Ballistic arrow and repeats on
 * a timer. Other code picks the victim through NavigationTarget. Each passive update then either
 * steers PathMoveAbility toward it or runs the None, PreAttack, PostAttack cycle timed by
 * stateEndTime. While attacking it sets the mover's MaxSpeed to 0, and EndAttack restores the
 * walking speed saved in Construct. Activation, deactivation and disposal are reported through
 * IAgressiveAbility.RaiseAdded, RaiseRemoved and RaiseDisposed.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using System.Collections.Generic;
using UnityEngine;
namespace GameWorld.Characters
{
	public class RangeAttackAbility : Ability<Character>, IAgressiveAbility, IPassiveAbility, IUnityObject, IAttackAbility
	{
		public enum AbilityState
		{
			None,
			PreAttack,
			PostAttack
		}

		[SerializeField]
		private float damage;

		[SerializeField]
		private float attackRate;

		public AudioClipsGroup attackClip;

		public float attackRange;

		public float preAttackDelay;

		public float postAttackDelay;

		public Transform arrowSpawnPosition;

		public Ballistic arrowPrefab;

		public GameObject effectPrefab;

		public AbilityState state;

		/// <summary>
		/// The Time.time at which the current PreAttack or PostAttack wait ends.
		/// </summary>
		private float stateEndTime;

		[SerializeField]
		private List<CharactersGroup> agressableCharacters;

		private Character target;

		public CharacterAnimationType attackAnimation;

		/// <summary>
		/// Read once in Construct, so EndAttack overwrites any later MaxSpeed change made
		/// elsewhere.
		/// </summary>
		private float navigationSpeed;

		private PathMoveAbility moveAbility;

		private AnimatorAbility animatorAbility;

		public float Damage
		{
			get
			{
				return damage;
			}
			set
			{
				damage = value;
			}
		}

		public float AttackRate
		{
			get
			{
				return attackRate;
			}
			set
			{
				attackRate = value;
			}
		}

		List<CharactersGroup> IAgressiveAbility.agressableCharacters => agressableCharacters;

		public bool HasNavigationTarget
		{
			get;
			private set;
		}

		public Character NavigationTarget
		{
			get
			{
				return target;
			}
			set
			{
				target = value;
				HasNavigationTarget = value != null;
			}
		}

		private bool NavigationHasValidTarget => NavigationTarget != null;

		/// <summary>
		/// Throws if target is null; both callers reach it only after NavigationHasValidTarget has
		/// passed in the same update.
		/// </summary>
		Vector3 INavigationTargeter.CalculateNavigationTarget()
		{
			return target.transform.position;
		}

		/// <summary>
		/// The unit walks at its PathMoveAbility's speed, kept here while an attack holds it still.
		/// </summary>
		protected override void Construct()
		{
			base.Construct();
			moveAbility = Owner.GetAbility<PathMoveAbility>();
			animatorAbility = Owner.GetAbility<AnimatorAbility>();
			if (moveAbility != null)
			{
				navigationSpeed = moveAbility.MaxSpeed;
			}
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		protected override void Dispose()
		{
			target = null;
			base.Dispose();
			IAgressiveAbility.RaiseDisposed(this);
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			IAgressiveAbility.RaiseAdded(this);
		}

		/// <summary>
		/// An inactive attack neither walks nor shoots.
		/// </summary>
		protected override void OnDeactivated()
		{
			EndAttack();
			if (moveAbility != null)
			{
				moveAbility.IsActive = false;
			}
			base.OnDeactivated();
			IAgressiveAbility.RaiseRemoved(this);
		}

		/// <summary>
		/// Walks to the target until it is within attackRange, then attacks: the wind-up, an arrow
		/// launched at the target, the recovery, the next attack no sooner than attackRate (attacks
		/// a second) allows. A target that is gone or released ends the attack.
		/// </summary>
		void IPassiveAbility.PassiveUpdate()
		{
			if (!NavigationHasValidTarget)
			{
				EndAttack();
				return;
			}
			if (state != AbilityState.None)
			{
				if (Time.time < stateEndTime)
				{
					return;
				}
				if (state == AbilityState.PreAttack)
				{
					Launch();
					state = AbilityState.PostAttack;
					// The recovery lasts long enough for one full cycle to take 1/attackRate. With
					// attackRate 2, preAttackDelay 0.2 and postAttackDelay 0.1 it is max(0.1, 0.3)
					// = 0.3, giving a 0.5 s cycle. A wind-up longer than 1/attackRate stretches
					// the cycle past that. An attackRate of 0 gives an infinite wait that lasts
					// until the target is released.
					stateEndTime = Time.time + Mathf.Max(postAttackDelay, 1f / attackRate - preAttackDelay);
					return;
				}
				// There is no return here: after the recovery, the range check below runs in the
				// same update, so the next wind-up can start at once.
				EndAttack();
			}
			Vector3 destination = ((INavigationTargeter)this).CalculateNavigationTarget();
			// The distance is measured in 3D, height included. While the victim is out of range,
			// the mover's target is refreshed on every update to follow it.
			if (Vector3.Distance(Owner.transform.position, destination) > attackRange)
			{
				if (moveAbility != null)
				{
					moveAbility.IsActive = true;
					moveAbility.SetTarget(destination);
				}
				return;
			}
			if (moveAbility != null)
			{
				moveAbility.MaxSpeed = 0f;
			}
			state = AbilityState.PreAttack;
			stateEndTime = Time.time + preAttackDelay;
			if (animatorAbility != null)
			{
				// The animation is asked to span both the wind-up and the recovery.
				animatorAbility.SetAnimation(this, attackAnimation, 1f, preAttackDelay + postAttackDelay);
			}
			// Played only when a clip is set and an AudioManager exists, from the owner's current
			// position.
			if (attackClip.sound != null && AudioManager.Instance != null)
			{
				attackClip.position = Owner.transform.position;
				AudioManager.Instance.PlaySFX(attackClip);
			}
		}

		/// <summary>
		/// The arrow flies from the spawn point to where the target stands; BallisticSystem lands it.
		/// </summary>
		private void Launch()
		{
			Ballistic arrow = Instantiate(arrowPrefab, arrowSpawnPosition.position, arrowSpawnPosition.rotation);
			arrow.startPosition = arrowSpawnPosition.position;
			arrow.targetPosition = ((INavigationTargeter)this).CalculateNavigationTarget();
			arrow.sourceCharacter = Owner;
			arrow.targetCharacter = target;
			if (effectPrefab != null)
			{
				Instantiate(effectPrefab, arrowSpawnPosition.position, arrowSpawnPosition.rotation);
			}
		}

		private void EndAttack()
		{
			// Runs on every update without a target. It only resets the state and puts back the
			// speed saved in Construct.
			state = AbilityState.None;
			if (moveAbility != null)
			{
				moveAbility.MaxSpeed = navigationSpeed;
			}
		}
	}
}
