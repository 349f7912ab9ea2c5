/// <summary>
/// Holds NpcType, the key NpcAsset groups its prefabs by; it has two values.
/// </summary>
public static class NpcTypes
{
    public enum NpcType
    {
        footPassangers,
        enemies
    }
}
