/*
 * Holds a faction-by-faction table of CharacterRelation values, as a square array for lookups and
 * a flat list for serialization. Instance loads the FractionMap asset from Resources, or creates
 * an empty one. Every read of Instance allocates a new array sized by the CharacterFraction count
 * and refills it from the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class FractionMap : ScriptableObject
{
    private static FractionMap instance;

    public CharacterRelation[,] fractionRelations;
    public List<CharacterRelation> serializedFractionRelations = new List<CharacterRelation>();

    public static FractionMap Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load<FractionMap>("FractionMap");
            }

            if (instance == null)
            {
                instance = CreateInstance<FractionMap>();
            }

            int num = System.Enum.GetNames(typeof(CharacterFraction)).Length;
            instance.fractionRelations = new CharacterRelation[num, num];
            instance.Load();
            return instance;
        }
    }

    public CharacterRelation GetRelation(CharacterFraction a, CharacterFraction b)
    {
        // The row is the second faction: GetRelation(A, B) reads [B, A], the same cell SetRelation
        // writes.
        return fractionRelations[(int) b, (int) a];
    }

    public void SetRelation(CharacterFraction a, CharacterFraction b, CharacterRelation relation)
    {
        fractionRelations[(int) b, (int) a] = relation;
    }

    public void Save()
    {
        instance.serializedFractionRelations.Clear();
        // The table is flattened row by row; with 3 factions, cell [1, 2] goes to list index 5,
        // and Load reads it back in the same order.
        for (int i = 0; i < instance.fractionRelations.GetLength(0); i++)
        {
            for (int j = 0; j < instance.fractionRelations.GetLength(1); j++)
            {
                instance.serializedFractionRelations.Add(instance.fractionRelations[i, j]);
            }
        }
    }

    public void Load()
    {
        // If the list length differs from the table size, it is replaced by an empty list and the
        // table keeps its default values.
        if (instance.serializedFractionRelations == null || instance.serializedFractionRelations.Count == 0 ||
            instance.serializedFractionRelations.Count != instance.fractionRelations.Length)
        {
            instance.serializedFractionRelations =
                new List<CharacterRelation>(instance.fractionRelations.Length);
            return;
        }

        int c = 0;
        for (int i = 0; i < instance.fractionRelations.GetLength(0); i++)
        {
            for (int j = 0; j < instance.fractionRelations.GetLength(1); j++)
            {
                instance.fractionRelations[i, j] = instance.serializedFractionRelations[c];
                c++;
            }
        }
    }
}
