namespace CerealDevelopment.TimeManagement
{
    /// <summary>
    /// Updated each frame after every IUpdatable; a lower index runs earlier.
    /// </summary>
    public interface ILateUpdatable
    {
        void OnLateUpdate();

        int GetLateUpdateIndex() => 0;
    }
}
