/*
 * Moves a character up or down to water height or ground height, then switches it to the new
 * medium. Activation starts a coroutine on the context's updator, and that coroutine reads State
 * only at its start: JumpToWater moves the owner's y to waterY, and JumpToGround moves it to
 * groundY. A water landing activates MovementImpact and SetOnIslandAbility, plays a splash and
 * sets IsInWater. A ground landing idles the nearest island part and raises Grounded.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;
using Pathfinding;
using System.Collections;
using System.Linq;
using UnityEngine;
using CerealDevelopment.TimeManagement;
namespace GameWorld.Characters
{
	public class MoveOnWaterAbility : Ability<Character>, IPassiveAbility
	{
		public enum MoveState
		{
			Grounded,
			JumpToWater,
			InWater,
			JumpToGround
		}

		public bool allowGround;

		public int waterTagIndex;

		public int nearshoreTagIndex;

		public float waterY;

		public float groundY;

		private PathMoveAbility move;

		private Coroutine actCoroutine;

		private AIPath aiPath;

		private Islands.IslandPart nearest;

		/// <summary>
		/// Set by the code that moves the character, before it activates this ability.
		/// </summary>
		public MoveState State
		{
			get;
			set;
		}

		public bool IsInWater
		{
			get;
			private set;
		}

		public event System.Action<MoveOnWaterAbility> Grounded;

		protected override void Construct()
		{
			move = Owner.GetComponent<PathMoveAbility>();
			aiPath = Owner.GetComponent<AIPath>();
		}

		protected override void OnActivated()
		{
			actCoroutine = Context.Updator.StartCoroutine(ActCoroutine());
		}

		protected override void OnDeactivated()
		{
			if (actCoroutine != null)
			{
				Context.Updator.StopCoroutine(actCoroutine);
			}
		}

		private IEnumerator ActCoroutine()
		{
			Animator animator = Owner.GetComponentInChildren<Animator>();
			IsInWater = false;
			if (State == MoveState.JumpToWater)
			{
				move.deactivatedObstacle.enabled = false;
				animator.Play("Jump");
				float waterSpeed = 8f;
				// MoveTowards never passes its target, so y ends exactly at waterY. At 8 units a
				// second and 60 frames a second each step is about 0.13, so a 2-unit drop takes
				// about 15 frames.
				while (!Mathf.Approximately(Owner.transform.position.y, waterY))
				{
					Owner.transform.position = Vector3.MoveTowards(Owner.transform.position, new Vector3(Owner.transform.position.x, waterY, Owner.transform.position.z), waterSpeed * Time.deltaTime);
					yield return new WaitForEndOfFrame();
				}
				move.deactivatedObstacle.enabled = true;
				State = MoveState.InWater;
				Owner.ActivateRestricted<MovementImpact>();
				Owner.GetComponentInChildren<ParticleAbility>().PlayParticles("SplashEffect", playOnce: true);
				DeactivateRestricted<MoveOnWaterAbility>();
				ActivateRestricted<SetOnIslandAbility>();
				// An end-reached distance of 0 makes AIPath count the destination as reached only
				// when the character arrives on it.
				aiPath.endReachedDistance = 0f;
				IsInWater = true;
				if (actCoroutine != null)
				{
					Context.Updator.StopCoroutine(actCoroutine);
				}
			}
			else
			{
				// Grounded or InWater means there is no jump to animate, so the coroutine ends
				// with IsInWater left false.
				if (State != MoveState.JumpToGround)
				{
					yield break;
				}
				move.deactivatedObstacle.enabled = false;
				animator.Play("Jump");
				float groundSpeed = 8f;
				while (!Mathf.Approximately(Owner.transform.position.y, groundY))
				{
					Owner.transform.position = Vector3.MoveTowards(Owner.transform.position, new Vector3(Owner.transform.position.x, groundY, Owner.transform.position.z), groundSpeed * Time.deltaTime);
					yield return new WaitForEndOfFrame();
				}
				move.deactivatedObstacle.enabled = true;
				State = MoveState.Grounded;
				// The character lands on the island part nearest to it.
				nearest = FindObjectsOfType<Islands.IslandPart>().OrderBy(part => Vector3.Distance(part.transform.position, Owner.transform.position)).First();
				// With no IslandPart in the scene, First throws, and neither idle nor Grounded is
				// raised.
				nearest.idle?.Invoke();
				this.Grounded?.Invoke(this);
			}
		}
	}
}
