using System;

/// <summary>
/// Ability that hands out items; Collected reports each container it hands out.
/// </summary>
public interface ICollectAbility
{
    event Action<ICollectAbility, ItemContainer> Collected;
}
