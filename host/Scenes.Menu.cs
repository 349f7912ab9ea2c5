// Scene part: the main menu.
using UnityEngine;

public static partial class Scenes
{
    static void MenuScene()
    {
        new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
    }
}
