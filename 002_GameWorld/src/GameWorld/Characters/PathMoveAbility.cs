/*
 * Drives the character's AIPath toward either a fixed point or a followed Transform. SetTarget
 * stores the target and flags a repath. Each passive update copies maxSpeed into AIPath, searches
 * a path when flagged or when following a Transform, and records the current speed. Deactivation
 * stops the path and flags a repath, so the next activation searches again.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using Pathfinding;
using UnityEngine;
namespace GameWorld.Characters
{
	public class PathMoveAbility : Ability<Character>, IPassiveAbility
	{
		private Transform target;

		private bool hasTransformTarget;

		private Vector3 targetPosition;

		[SerializeField]
		private float maxSpeed = 6f;

		public DynamicGridObstacle deactivatedObstacle;

		private bool needsRepath;

		private AIPath path;

		private AnimatorAbility animator;

		/// <summary>
		/// If a followed Transform is cleared or destroyed, the position it had when SetTarget was
		/// called is used instead.
		/// </summary>
		public Vector3 TargetPosition => hasTransformTarget && target != null ? target.position : targetPosition;

		public float MaxSpeed
		{
			get
			{
				return maxSpeed;
			}
			set
			{
				maxSpeed = value;
			}
		}

		public float CurrentSpeed
		{
			get;
			private set;
		}

		protected override void Construct()
		{
			base.Construct();
			path = GetComponent<AIPath>();
		}

		protected override void Initialize()
		{
			base.Initialize();
			animator = Owner.GetComponent<AnimatorAbility>() ?? Owner.GetComponentInChildren<AnimatorAbility>(includeInactive: true);
		}

		protected override void OnActivated()
		{
			base.OnActivated();
			path.isStopped = false;
		}

		/// <summary>
		/// A new target, or a live transform target, sends the AIPath there again.
		/// </summary>
		void IPassiveAbility.PassiveUpdate()
		{
			// Copied on every update, so a MaxSpeed change, such as the 0 set during an attack,
			// reaches AIPath on the next update.
			path.maxSpeed = maxSpeed;
			if (needsRepath || hasTransformTarget)
			{
				path.destination = TargetPosition;
				path.SearchPath();
				needsRepath = false;
			}
			CurrentSpeed = path.velocity.magnitude;
		}

		protected override void OnDeactivated()
		{
			deactivatedObstacle.CollidedWith.Clear();
			target = null;
			needsRepath = true;
			path.isStopped = true;
			CurrentSpeed = 0f;
			base.OnDeactivated();
		}

		public void SetTarget(Vector3 position)
		{
			hasTransformTarget = false;
			targetPosition = position;
			needsRepath = true;
		}

		public void SetTarget(Transform target)
		{
			this.target = target;
			hasTransformTarget = true;
			targetPosition = target.transform.position;
			needsRepath = true;
		}
	}
}
