/*
 * Keeps a text label equal to how many of one item an inventory holds, refreshing it whenever that
 * inventory reports an item added or removed.
 */
using CerealDevelopment.LifetimeManagement;
using GameWorld.Characters;
using GameWorld.Items;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ItemCounter : LifetimeMonoBehaviour
    {
        public ItemObject item;
        public InventoryAbility inventory;
        public Text text;

        protected override void Initialize()
        {
            inventory.AddListener(OnItemAdded);
            inventory.AddListener(OnItemRemoved);
            // Refresh once so the label is right before the first change.
            UpdateView();            
        }

        protected override void Dispose()
        {
            inventory.RemoveListener(OnItemAdded);
            inventory.RemoveListener(OnItemRemoved);
        }

        void OnItemAdded(InventoryAbility changedInventory, ItemObject changedItem)
        {
            UpdateView();
        }

        void OnItemRemoved(InventoryAbility changedInventory, ItemObject changedItem)
        {
            UpdateView();
        }

        void UpdateView()
        {
            var count = inventory.GetCount(item);
            text.text = count.ToString();
        }
    }
}
