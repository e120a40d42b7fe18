using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using Gameplay.Meta;
using UnityEngine;

namespace GameWorld.Islands
{
	[CreateAssetMenu]
	public class BuildingSetup : ScriptableObject
	{
		public UnityEngine.Sprite icon;
		/// <summary>
		/// Price lists are per level, so an index into each list matches a building level.
		/// </summary>
		public List<int> upgradePrices;
		public List<int> levelupPrices;
		public List<int> minLevelToUpgrade;
		public string buildingDescription;
		public string buildingName;
		/// <summary>
		/// Upgrades bought at run time; the price lists are read at this index.
		/// </summary>
		[NonSerialized]
		private int level;

		/// <summary>
		/// The level the next upgrade gives, or null once the prices run out.
		/// </summary>
		public Level EnabledLevel => level < upgradePrices.Count ? new Level { price = upgradePrices[level], description = buildingDescription, icon = icon } : null;

		/// <summary>
		/// A next level exists and the badges cover its price.
		/// </summary>
		public bool CanUpgrade
		{
			get
			{
				var canUpgrade = false;
				UnitComponent<MetaGameplay>.First<BadgesAbility>(badges => canUpgrade = EnabledLevel != null && badges.BadgesCount >= EnabledLevel.price);
				return canUpgrade;
			}
		}

		/// <summary>
		/// Pays the next level's price in badges and moves to it.
		/// </summary>
		public void Upgrade()
		{
			var price = EnabledLevel.price;
			UnitComponent<MetaGameplay>.First<BadgesAbility>(badges => badges.BadgesCount -= price);
			level++;
		}

		public class Level
		{
			public int price;
			public string description;
			public Sprite icon;
		}
	}
}
