/// <summary>
/// Marks a type whose instances are engine objects.
/// </summary>
public interface IUnityObject
{
}
