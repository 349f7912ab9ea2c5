// The scenes of the build settings (Menu = 0, Level1 = 1), built in code as Unity would load them from their scene files.
// Each part lives in its own file (Scenes.<Part>.cs).
using UnityEngine;

public static partial class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Menu", BuildMenu);
        Engine.RegisterScene("Level1", BuildLevel1);
    }

    static void BuildMenu()
    {
        MenuScene();
        MenuAmbience();
    }

    static void BuildLevel1()
    {
        Level1Player();
        Level1GameMenu();
        Level1Combat();
        Level1Quests();
        Level1Traffic();
        Level1Ambience();
    }
}
