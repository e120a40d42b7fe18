using System;
using CerealDevelopment.UnitFramework;
using CerealDevelopment.LifetimeManagement;
using UnityEngine;
using UI;

namespace GameWorld.Islands
{
	/// <summary>
	/// Crate on an island part that gives its reward once, when it is collected.
	/// </summary>
	public class CrateAbility : Ability<IslandPart>, IActiveAbility, IAbilityBase, ILifetime, IPassiveAbility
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
	}
}
