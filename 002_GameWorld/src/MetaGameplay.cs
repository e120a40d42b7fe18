using CerealDevelopment.UnitFramework;

/// <summary>
/// Unit of the meta game; its abilities keep the badges and end the game.
/// </summary>
public class MetaGameplay : Unit<MetaGameplay>
{
}
