/// <summary>
/// One hit: the health it takes and what dealt it (null when unknown).
/// </summary>
public struct Damage
{
    public float value;
    public UnityEngine.Object source;
}
