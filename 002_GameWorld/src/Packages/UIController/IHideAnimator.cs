namespace Packages.UIController
{
    /// <summary>
    /// Marks an animator that plays a panel's hide.
    /// </summary>
    public interface IHideAnimator
    {
    }
}
