using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using Pathfinding;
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
		/// <summary>
		/// The values of the levels as the scene gives them, one a row.
		/// </summary>
		public List<LevelValue> levelValues = new List<LevelValue>();
		private Dictionary<int, LevelValues> levelsByLevel;

		/// <summary>
		/// Values of each level, by level, filled from levelValues when first read.
		/// </summary>
		public Dictionary<int, LevelValues> levels
		{
			get
			{
				if (levelsByLevel == null)
				{
					levelsByLevel = new Dictionary<int, LevelValues>();
					foreach (var row in levelValues)
					{
						if (!levelsByLevel.TryGetValue(row.level, out var values))
							levelsByLevel[row.level] = values = new LevelValues();
						if (!values.abilities.TryGetValue(row.ability, out var named))
							values.abilities[row.ability] = named = new Dictionary<string, float>();
						named[row.valueName] = row.value;
					}
				}
				return levelsByLevel;
			}
		}
		/// <summary>
		/// Named as the source when a unit of this building is killed.
		/// </summary>
		public UnityEngine.Object gameState;

		/// <summary>
		/// True once the building shows its last model.
		/// </summary>
		public bool Initialized => models.Count > 0 && level >= models.Count - 1;

		public int GetLevel() => level;

		/// <summary>
		/// Shows the level's model alone and reports the change; with modifyWalkability, each
		/// model's area is walkable as walkableIfActive says while shown, the other way while hidden.
		/// </summary>
		internal void SetLevel(int level)
		{
			this.level = level;
			for (var i = 0; i < models.Count; i++)
			{
				models[i].SetActive(i == level);
				if (modifyWalkability && models[i].GetComponent<GraphUpdateScene>() is GraphUpdateScene area)
					area.setWalkability = (i == level) == walkableIfActive;
			}
			Changed?.Invoke(this);
		}

		/// <summary>
		/// One value of a level: the value named valueName of the ability named ability.
		/// </summary>
		[Serializable]
		public class LevelValue
		{
			public int level;
			public string ability;
			public string valueName;
			public float value;
		}

		/// <summary>
		/// What a level gives the units it makes: for each ability name, its values by name.
		/// </summary>
		public class LevelValues
		{
			public Dictionary<string, Dictionary<string, float>> abilities = new Dictionary<string, Dictionary<string, float>>();

			/// <summary>
			/// The ability's values, or null when the level sets none for it.
			/// </summary>
			public Dictionary<string, float> GetAbilityValues(string ability) => abilities.TryGetValue(ability, out var values) ? values : null;
		}
	}
}
