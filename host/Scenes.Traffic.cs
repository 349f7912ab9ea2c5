// Scene part: Level1's nav mesh, spawners, AI traffic, tutorials and hints.
using UnityEngine;

public static partial class Scenes
{
    static void Level1Traffic()
    {

    }
}
