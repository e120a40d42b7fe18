using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using UnityEngine;

namespace GameWorld.Islands
{
	/// <summary>
	/// Base class for a building on an island part; level selects its model from the models list.
	/// </summary>
	public abstract class BuildingAbility : Ability<IslandPart>
	{
		public event Action<BuildingAbility> Changed;
		private int level;
		public List<GameObject> models;
		/// <summary>
		/// When set, activating the model also changes walkability, according to walkableIfActive.
		/// </summary>
		public bool modifyWalkability;
		public bool walkableIfActive;
	}
}
