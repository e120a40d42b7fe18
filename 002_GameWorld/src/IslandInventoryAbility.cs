using CerealDevelopment.UnitFramework;
using GameWorld.Islands;

/// <summary>
/// Items stored on an island, kept in its inventory or set out at its drop-off.
/// </summary>
public class IslandInventoryAbility : Ability<Island>
{
    public enum FullStatus
    {
        Empty,
        InInventory
    }

    /// <summary>
    /// Items kept in the inventory, apart from those at the drop-off.
    /// </summary>
    public int count;

    private DropOff dropOff;

    /// <summary>
    /// InInventory while the island stores any item, at its drop-off or not.
    /// </summary>
    public FullStatus State => count + GetDropOff().count > 0 ? FullStatus.InInventory : FullStatus.Empty;

    public DropOff GetDropOff() => dropOff ??= new DropOff { inventory = this };

    /// <summary>
    /// Where the stored items are set out: Inflow brings every kept item to it, Outflow takes
    /// them all back.
    /// </summary>
    public class DropOff
    {
        internal IslandInventoryAbility inventory;
        public int count;

        public void Inflow()
        {
            count += inventory.count;
            inventory.count = 0;
        }

        public void Outflow()
        {
            inventory.count += count;
            count = 0;
        }
    }
}
