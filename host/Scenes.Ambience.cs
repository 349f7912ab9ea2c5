// Scene part: Level1's ambience, screen fitting and small tools.
using UnityEngine;

public static partial class Scenes
{
    static void Level1Ambience()
    {

    }
}
