/*
 * Completes the stage once the building behind buildPart reaches maxLevel. Initialize checks the
 * level right away and otherwise subscribes to the building's Changed event.
 */
using CerealDevelopment.UnitFramework;

using UnityEngine;

using GameWorld.Characters;

namespace GameWorld.Islands
{
	public class UnlockUpgradeStageAbility : StageAbility
	{
		public BuildPartAbility buildPart;
		public int maxLevel;

		private void OnDrawGizmosSelected()
		{
		}

		protected override void Initialize()
		{
			if (IsComplete == false)
			{
				if (buildPart == null)
				{
					// If no BuildPartAbility is assigned, one is looked up from the owner.
					Owner.TryGetAbility<BuildPartAbility>(out buildPart, false, true);
				}

				if (buildPart != null)
				{
					if (buildPart.TryGetAbilityLocal<BuildingAbility>(out var ability) == true)
					{
						if (ability.GetLevel() >= maxLevel)
						{
							IsComplete = true;
							InvokeChanged();
						}
						else
						{
							ability.Changed += OnChanged;
						}
					}
				}
			}
		}

		/// <summary>
		/// Once complete there is nothing left to unsubscribe, because OnChanged removed itself and
		/// the immediate completion never subscribed.
		/// </summary>
		protected override void Dispose()
		{
			if (IsComplete == false)
			{
				if (buildPart != null)
				{
					if (buildPart.TryGetAbilityLocal<BuildingAbility>(out var ability) == true)
					{
						ability.Changed -= OnChanged;
					}
				}
			}
		}

		protected override void OnActivated()
		{
		}

		protected override void OnDeactivated()
		{
		}

		private void OnChanged(BuildingAbility buildingAbility)
		{
			if (buildingAbility.GetLevel() >= maxLevel)
			{
				// Unsubscribing first ensures the stage completes and raises Changed only once.
				buildingAbility.Changed -= OnChanged;

				IsComplete = true;
				InvokeChanged();
			}
		}
	}
}
