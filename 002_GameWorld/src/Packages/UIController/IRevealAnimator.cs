namespace Packages.UIController
{
    /// <summary>
    /// Marks an animator that plays a panel's reveal.
    /// </summary>
    public interface IRevealAnimator
    {
    }
}
