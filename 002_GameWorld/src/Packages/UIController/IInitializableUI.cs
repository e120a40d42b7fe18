namespace Packages.UIController
{
    /// <summary>
    /// Marks a piece of UI that has a lifetime of its own.
    /// </summary>
    public interface IInitializableUI
    {
    }
}
