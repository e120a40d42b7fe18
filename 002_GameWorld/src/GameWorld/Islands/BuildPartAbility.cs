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
		/// <summary>
		/// Island whose shelter builds this part; the part's own island when none is set.
		/// </summary>
		public Island sourceIsland;
		private int level;
		private BuildableState buildable;

		public bool IsConstructed => isBuilt;

		public Island Island => GetComponentInParent<Island>();

		public BuildableState Buildable => buildable ??= new BuildableState { part = this };

		/// <summary>
		/// The next level to complete: its piece in requiredItems and the count of it it costs.
		/// </summary>
		public LevelCost currentLevel => new LevelCost { buildingPieceToPurchase = level, price = level < requiredItems.Count ? requiredItems[level].count : 0 };

		/// <summary>
		/// The piece of the required items at index, or null past their end.
		/// </summary>
		public ItemObject this[int index] => index < requiredItems.Count ? requiredItems[index].item : null;

		protected override void Construct()
		{
			if (sourceIsland == null)
				sourceIsland = Island;
		}

		/// <summary>
		/// The first level completed builds the part; the target building follows each level.
		/// </summary>
		public void CompleteNextLevel()
		{
			level++;
			if (target != null)
				target.SetLevel(level);
			if (!isBuilt)
			{
				isBuilt = true;
				Built?.Invoke(this);
			}
			Changed?.Invoke(this);
		}

		public struct LevelCost
		{
			public int buildingPieceToPurchase;
			public int price;
		}

		/// <summary>
		/// Whether the part is open to building; MarkUnlocked opens it and reports the change.
		/// </summary>
		public class BuildableState
		{
			internal BuildPartAbility part;

			public bool IsUnlocked { get; private set; }

			public void MarkUnlocked()
			{
				IsUnlocked = true;
				part.Changed?.Invoke(part);
			}
		}
	}
}
