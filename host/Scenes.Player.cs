// Scene part: Level1's player, camera rig, HUD and cars.
using UnityEngine;

public static partial class Scenes
{
    static void Level1Player()
    {

    }
}
