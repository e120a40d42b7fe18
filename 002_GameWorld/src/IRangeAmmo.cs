/// <summary>
/// Marks a projectile fired by a ranged attack.
/// </summary>
public interface IRangeAmmo
{
}
