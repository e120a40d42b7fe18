/*
 * Advances a building part by one level each time its click receiver is clicked, and only while
 * this ability is active. If no part is assigned, it is looked up from the owner at
 * initialization.
 */
using CerealDevelopment.LifetimeManagement;
using CerealDevelopment.UnitFramework;

using UnityEngine;

using GameWorld.Characters;

namespace GameWorld.Islands
{
	public class UpgradableAbility : Ability<IslandPart>, IActiveAbility
	{
		public BuildPartAbility part;
		public UI.PointerClickReceiver clickReceiver;

		protected override void Initialize()
		{
			if (part == null)
			{
				Owner.TryGetAbility(out part, false, true);
			}
		}

		protected override void Dispose()
		{
		}

		protected override void OnActivated()
		{
			if (clickReceiver)
			{
				clickReceiver.Clicked += OnClick;
			}
		}

		protected override void OnDeactivated()
		{
			if (clickReceiver)
			{
				clickReceiver.Clicked -= OnClick;
			}
		}

		private void OnClick(UI.PointerClickReceiver obj)
		{
			// Each click calls CompleteNextLevel once, with no check of the current level here.
			part.CompleteNextLevel();
		}
	}
}
