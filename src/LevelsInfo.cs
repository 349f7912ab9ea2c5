/*
 * Copies level settings from the inspector into static fields and stores each level's unlock
 * status and star progress in PlayerPrefs, keyed by level ID. Start clamps the level count to the
 * scenes in the build and, unless a custom grid is used, creates one Level button per level.
 * LoadLevel starts an asynchronous scene load and hands it to LevelLoadingProgress.
 * GetCurrentLevel recovers the level from the remembered index or from the active scene's name.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class LevelsInfo : MonoBehaviour
{
    public bool hasLevels = false;
    public bool onlyOneLvlsScene = false;
    static bool OnlyOneLvlsScene = false;
    public static bool HasLevels;
    public int levelsCount;
    public static int LevelsCount;
    public bool customLevelsGrid = false;
    public bool useStars = false;
    public static bool UseStars = false;

    public Level buttonPrefab;

    public GameObject container;

    private static int currentLevel;
    private static LevelsInfo inst;

    void Start()
    {
        inst = this;
        LevelsCount = levelsCount;
        HasLevels = hasLevels;
        // Without a shared level scene, each level needs its own scene besides build index 0, so a
        // build with 6 scenes keeps at most 5 levels.
        if (!onlyOneLvlsScene && LevelsCount > SceneManager.sceneCountInBuildSettings - 1)
        {
            Debug.LogError("ERROR: 'LevelsCount > Application.levelCount - 1'");
            LevelsCount = levelsCount = SceneManager.sceneCountInBuildSettings - 1;
        }

        OnlyOneLvlsScene = onlyOneLvlsScene;
        UseStars = useStars;
        if (!customLevelsGrid)
        {
            SetupGrid();
        }
    }

    void SetupGrid()
    {
        // Set on the prefab before cloning so every clone copies the setting.
        buttonPrefab.useStars = useStars;
        // IDs run from 1 to levelsCount, matching Level's one-based scheme.
        for (int i = 1; i <= levelsCount; i++)
        {
            Level clone = Instantiate<Level>(buttonPrefab);
            clone.transform.SetParent(container.transform, false);
            clone.transform.localScale = new Vector3(1, 1, 1);
            clone.name = "level" + i;
            clone.levelID = i;
        }
    }

    public static bool GetStatus(int levelID)
    {
        string key = "levelStatus" + levelID;
        // A missing key or any value other than true reads as locked.
        if (PlayerPrefs.GetString(key, "false") == "true")
            return true;
        else
            return false;
    }

    public static int GetProgress(int levelID)
    {
        string key = "levelProgress" + levelID;
        return PlayerPrefs.GetInt(key, 0);
    }

    public static void SetStatus(int levelID, bool unlocked)
    {
        // Each write is saved immediately.
        PlayerPrefs.SetString("levelStatus" + levelID, (unlocked == false ? "false" : "true"));
        PlayerPrefs.Save();
    }

    public static void SetProgress(int levelID, int progress)
    {
        PlayerPrefs.SetInt("levelProgress" + levelID, progress);
        PlayerPrefs.Save();
    }

    public static int GetCurrentLevel()
    {
        // With one shared scene the scene name says nothing about the level, so the index
        // remembered by LoadLevel is used.
        if (OnlyOneLvlsScene)
            return currentLevel;
        else
        {
            int curLevInd = 0;
            // Parses the scene name after its first five characters, so Level7 gives 7; a suffix
            // that does not parse gives 0.
            int.TryParse(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name.Substring(5), out curLevInd);
            return curLevInd;
        }
    }

    public static void LoadLevel(int level_index)
    {
        currentLevel = level_index;
       

        // Index 0 loads build index 0. Other levels load Level1 when all levels share one scene,
        // otherwise LevelN.
        if (level_index==0)
            LevelLoadingProgress.async = SceneManager.LoadSceneAsync(level_index);
        else
            if (OnlyOneLvlsScene)
                LevelLoadingProgress.async = SceneManager.LoadSceneAsync("Level1");
            else
                LevelLoadingProgress.async = SceneManager.LoadSceneAsync("Level" + level_index);

        // A new object carries the progress display, and async is already set by the time its
        // Awake runs.
        new GameObject().AddComponent<LevelLoadingProgress>();
    }
}
