/// <summary>
/// A serializable entry holding a count, a random flag, an NpcType and a key name.
/// </summary>
[System.Serializable]
public class EnemyItem
{
    public int count;
    public bool isRandom;
    public NpcTypes.NpcType npcType;
    public string keyName;
}
