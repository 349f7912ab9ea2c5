/*
 * Serialized NPC groups with two lookups: by type, which picks a random prefab from the first
 * group of that type, and by name, which scans every group's prefabs.
 */
using System;
using UnityEngine;

/// <summary>
/// The NPC prefabs quests spawn, by type and by name (Resources/NpcAsset).
/// </summary>
public class NpcAsset : ScriptableObject
{
    [Serializable]
    public class NpcGroup
    {
        public NpcTypes.NpcType type;
        public Transform[] prefabs;
    }

    public NpcGroup[] groups;

    public static NpcAsset Instance
    {
        // Each read calls Resources.Load again, because nothing is stored in this class.
        get { return Resources.Load<NpcAsset>("NpcAsset"); }
    }

    public Transform GetRandomNpc(NpcTypes.NpcType type)
    {
        // Only the first group with a matching type is used; the int form of Random.Range excludes
        // its upper bound, so indices 0..Length-1 can be picked.
        foreach (NpcGroup group in groups)
            if (group.type == type)
                return group.prefabs[UnityEngine.Random.Range(0, group.prefabs.Length)];
        // Null when no group has this type.
        return null;
    }

    public Transform GetExactNpc(string name)
    {
        // The first prefab whose name matches exactly wins, searched in group order and then
        // prefab order.
        foreach (NpcGroup group in groups)
            foreach (Transform prefab in group.prefabs)
                if (prefab.name == name)
                    return prefab;
        return null;
    }
}
