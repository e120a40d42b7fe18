using System;
using GameWorld.Items;
using UnityEngine;

/// <summary>
/// A count of one item, with the point it comes from.
/// </summary>
[Serializable]
public class ItemContainer
{
    public ItemObject item;
    public int count;
    public Transform sourcePoint;

    /// <summary>
    /// Adds count of item; another item than the one held replaces it and starts from zero.
    /// </summary>
    public void Collect(ItemObject item, int count)
    {
        if (this.item != item)
        {
            this.item = item;
            this.count = 0;
        }

        this.count += count;
    }
}
