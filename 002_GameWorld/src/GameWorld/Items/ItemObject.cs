using System;
using System.Collections.Generic;
using UnityEngine;
using GameWorld.Characters;
using CerealDevelopment.UnitFramework;

namespace GameWorld.Items
{
	/// <summary>
	/// Item that a character can own and use; the owner and inventory stay private to the item.
	/// </summary>
	public class ItemObject : Unit<ItemObject>
	{
		public List<UnityEngine.Object> Lockers;
		private Character _owner;
		private InventoryAbility _inventory;
		public UnityEngine.Sprite icon;
		public event Action OnUsed;
		public string title;
		public string description;

		/// <summary>
		/// The first T on this item's object or below it.
		/// </summary>
		public T Find<T>() => GetComponentInChildren<T>();
	}
}
