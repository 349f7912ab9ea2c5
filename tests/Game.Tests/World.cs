using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// Each test starts from a reset world with a fresh GAME_DATA_DIR and the host's scenes registered.
public abstract class World : IDisposable
{
    protected readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

    protected World()
    {
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", DataDir);
        Engine.Reset();
        Scenes.Register();
    }

    protected static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Step(1f / 30f); }

    /// The saved state of a returning player: every short tutorial already seen.
    protected static void ReturningPlayer()
    {
        for (int i = 0; i < System.Enum.GetValues(typeof(ShortTutorialType)).Length; i++) PlayerPrefs.SetInt("TutorialNumber" + i, 1);
    }

    /// An object by its hierarchy path from a root, active roots first, or null.
    protected static GameObject Go(string path)
    {
        string[] parts = path.Split(new[] { '/' }, 2);
        foreach (GameObject root in Engine.Roots.OrderBy(g => g.activeSelf ? 0 : 1))
            if (root.name == parts[0])
            {
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (t != null) return t.gameObject;
            }
        return null;
    }

    protected static void Load(string scene) { Engine.LoadSceneNow(scene); Frames(1); }

    public void Dispose()
    {
        Engine.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}
