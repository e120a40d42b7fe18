using CerealDevelopment.UnitFramework;

/// <summary>
/// Unit of the core loop; its abilities run the camera, the tutorials and the resource cycle.
/// </summary>
public class GameCycle : Unit<GameCycle>
{
}
