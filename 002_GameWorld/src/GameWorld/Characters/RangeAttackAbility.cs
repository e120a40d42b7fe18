using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using System.Collections.Generic;
using UnityEngine;
namespace GameWorld.Characters
{
	public class RangeAttackAbility : Ability<Character>, IAgressiveAbility, IAbility<Character>, IAbilityBase, ILifetime, IPassiveAbility, INavigationTargeter, IUnityObject, IAttackAbility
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

		/// <summary>
		/// PreAttack and PostAttack are timed by stateEndTime; deactivation resets this to None so
		/// a half-finished attack does not resume.
		/// </summary>
		public AbilityState state;

		private float stateEndTime;

		/// <summary>
		/// Only characters in these groups may be chosen as targets.
		/// </summary>
		[SerializeField]
		private List<CharactersGroup> agressableCharacters;

		private Character target;

		public CharacterAnimationType attackAnimation;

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
			// Keeps HasNavigationTarget in step with the target; assign through here rather than
			// to target.
			set
			{
				target = value;
				HasNavigationTarget = value != null;
			}
		}

		private bool NavigationHasValidTarget => NavigationTarget != null;

		/// <summary>
		/// Assumes a target is set; with no target this dereferences null.
		/// </summary>
		Vector3 INavigationTargeter.CalculateNavigationTarget()
		{
			return target.transform.position;
		}

		protected override void Construct()
		{
			base.Construct();
		}

		protected override void Initialize()
		{
			base.Initialize();
		}

		/// <summary>
		/// Drops the target reference on dispose; HasNavigationTarget is not cleared here.
		/// </summary>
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

		protected override void OnDeactivated()
		{
			state = AbilityState.None;
			base.OnDeactivated();
			IAgressiveAbility.RaiseRemoved(this);
		}
	}
}
