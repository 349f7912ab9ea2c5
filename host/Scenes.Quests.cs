// Scene part: Level1's quests and mini-games.
using UnityEngine;

public static partial class Scenes
{
    static void Level1Quests()
    {

    }
}
