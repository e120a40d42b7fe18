namespace Packages.UIController
{
    /// <summary>
    /// Gives the time scale at which an animator state plays.
    /// </summary>
    public interface ITimeScaleModifier
    {
        float TimeScale { get; }
    }
}
