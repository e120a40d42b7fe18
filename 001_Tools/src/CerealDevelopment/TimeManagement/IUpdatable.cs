namespace CerealDevelopment.TimeManagement
{
    /// <summary>
    /// Updated each frame by Context.Updator; a lower order runs earlier.
    /// </summary>
    public interface IUpdatable
    {
        void OnUpdate();

        int GetUpdateOrder() => 0;
    }
}
