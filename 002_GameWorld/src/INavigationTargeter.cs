using UnityEngine;

/// <summary>
/// Gives the world position that its unit navigates to.
/// </summary>
public interface INavigationTargeter
{
    Vector3 CalculateNavigationTarget();
}
