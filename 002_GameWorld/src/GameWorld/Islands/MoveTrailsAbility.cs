/*
 * Shows the trails object while this ability is active and hides it when it is deactivated.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;

using UnityEngine;

namespace GameWorld.Islands
{
	public class MoveTrailsAbility : Ability<IslandPart>, IActiveAbility
	{
		public GameObject trails;

		protected override void OnActivated()
		{
			trails.SetActive(true);
		}

		protected override void OnDeactivated()
		{
			trails.SetActive(false);
		}
	}
}
