using System;
using CerealDevelopment.UnitFramework;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;
using UI;
using Gameplay.Meta;

namespace GameWorld.Islands
{
	/// <summary>
	/// Crate on an island part that gives its reward once, when it is collected.
	/// </summary>
	public class CrateAbility : Ability<IslandPart>, IActiveAbility, IPassiveAbility
	{
		public event Action<CrateAbility> Collected;
		/// <summary>
		/// NonSerialized, so the collected state always starts false and is never saved with the
		/// asset.
		/// </summary>
		[NonSerialized]
		public bool isCollected;
		public int reward;
		public PointerClickReceiver pointerClickReceiver;
		[SerializeField]
		private Transform top;
		[SerializeField]
		private AnimationCurve topXRotationCurve;
		private float progress;
		/// <summary>
		/// Point the reward starts from; without one it starts at the panel.
		/// </summary>
		public Transform sourcePoint;

		protected override void OnActivated()
		{
			pointerClickReceiver.Clicked += OnClicked;
		}

		protected override void OnDeactivated()
		{
			pointerClickReceiver.Clicked -= OnClicked;
		}

		/// <summary>
		/// The first click collects the crate: its reward goes to the badges.
		/// </summary>
		private void OnClicked(PointerClickReceiver receiver)
		{
			if (isCollected)
				return;

			isCollected = true;
			UnitComponent<MetaGameplay>.First<BadgesAbility>(badges => badges.BadgesCount += reward);
			Collected?.Invoke(this);
		}

		/// <summary>
		/// Once collected, the lid turns about x as topXRotationCurve gives over the seconds since.
		/// </summary>
		void IPassiveAbility.PassiveUpdate()
		{
			if (!isCollected)
				return;

			progress += Time.deltaTime;
			var angles = top.localEulerAngles;
			angles.x = topXRotationCurve.Evaluate(progress);
			top.localEulerAngles = angles;
		}
	}
}
