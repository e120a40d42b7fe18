using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Characters;
using GameWorld.Items;
using UnityEngine;

namespace GameWorld.Islands
{
	/// <summary>
	/// Island part that gets built by paying the listed required items; Built and Changed report
	/// progress.
	/// </summary>
	public class BuildPartAbility : Ability<IslandPart>
	{
		public event Action<BuildPartAbility> Changed;
		public event Action<BuildPartAbility> Built;
		public UnityEngine.Sprite icon;
		public List<ItemContainer> requiredItems;
		public BuildingSetup buildingSetup;
		/// <summary>
		/// Serialized so that the built state is kept with the scene or prefab data.
		/// </summary>
		[SerializeField]
		private bool isBuilt;
		public BuildingAbility target;
	}
}
