namespace GameWorld.Characters.Tasks
{
    /// <summary>
    /// Task that takes a character to an item resource to collect.
    /// </summary>
    public class CollectItemTask : TaskAbility
    {
        public ItemResourceAbility resource { get; set; }

        protected override void OnActivated()
        {
            GetAbility<TasksListAbility>().Target = resource.transform.position;
        }

        protected override void OnArrived()
        {
            resource.Collect(Owner);
            Complete(Status.Done);
        }
    }
}
