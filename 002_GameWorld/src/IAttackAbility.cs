/// <summary>
/// Marks an ability that deals attacks.
/// </summary>
public interface IAttackAbility
{
}
