// Scene part: Level1's game menu canvas, energy and quest log.
using UnityEngine;

public static partial class Scenes
{
    static void Level1GameMenu()
    {

    }
}
