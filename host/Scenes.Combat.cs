// Scene part: Level1's weapons and NPCs.
using UnityEngine;

public static partial class Scenes
{
    static void Level1Combat()
    {

    }
}
