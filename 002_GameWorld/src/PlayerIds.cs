/// <summary>
/// Ids the player's objects are tagged with.
/// </summary>
public static class PlayerIds
{
    public const string inventoryTag = "Inventory";
}
