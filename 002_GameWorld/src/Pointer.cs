/// <summary>
/// Pointer input state of the scene.
/// </summary>
public static class Pointer
{
    /// <summary>
    /// While set, pointer input does not reach the scene.
    /// </summary>
    public static bool SceneBlock { get; set; }
}
