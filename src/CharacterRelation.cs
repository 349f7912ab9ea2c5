/*
 * A serializable pair of floats, fear and respect, copied by value.
 */
using System;

[Serializable]
public struct CharacterRelation
{
    public float fear;
    public float respect;
}
