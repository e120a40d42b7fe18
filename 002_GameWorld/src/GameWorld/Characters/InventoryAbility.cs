using System;
using System.Collections.Generic;
using CerealDevelopment.UnitFramework;
using GameWorld.Items;

namespace GameWorld.Characters
{
    /// <summary>
    /// Items held by a character or a slot; every listener hears each item added or removed.
    /// </summary>
    public class InventoryAbility : Ability<Character>
    {
        public List<ItemObject> items = new List<ItemObject>();

        /// <summary>
        /// What the inventory takes: at most count of item, or anything while item is unset.
        /// </summary>
        public ItemContainer filter;

        private Action<InventoryAbility, ItemObject> listeners;

        public void AddListener(Action<InventoryAbility, ItemObject> listener) => listeners += listener;

        public void RemoveListener(Action<InventoryAbility, ItemObject> listener) => listeners -= listener;

        public int GetCount(ItemObject item) => items.FindAll(held => held == item).Count;

        public void Add(ItemObject item)
        {
            items.Add(item);
            listeners?.Invoke(this, item);
        }

        /// <summary>
        /// Moves one held item to destination, unless the inventory holding destination does not
        /// take it; the listeners of both inventories hear the move.
        /// </summary>
        public void Move(ItemObject item, List<ItemObject> destination)
        {
            var target = Array.Find(FindObjectsOfType<InventoryAbility>(), inventory => inventory.items == destination);
            if (target != null && !target.Takes(item) || !items.Remove(item))
                return;

            destination.Add(item);
            listeners?.Invoke(this, item);
            if (target != null)
                target.listeners?.Invoke(target, item);
        }

        private bool Takes(ItemObject item) => filter == null || filter.item == null || item == filter.item && GetCount(item) < filter.count;
    }
}
