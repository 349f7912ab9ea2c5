// The scenes of the build settings (Menu = 0, Level1 = 1), built in code as Unity would load them from their scene files.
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
        Camera();
    }

    static void BuildLevel1()
    {
        Camera();
    }

    static GameObject Camera()
    {
        var go = new GameObject("Main Camera") { tag = "MainCamera" };
        go.AddComponent<UnityEngine.Camera>();
        return go;
    }
}
