namespace GameWorld.Characters.Tasks
{
    /// <summary>
    /// Task that takes a character to an item resource to collect.
    /// </summary>
    public class CollectItemTask : TaskAbility
    {
    }
}
