using System.Collections.Generic;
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
	}
}
