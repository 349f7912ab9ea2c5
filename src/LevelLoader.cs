using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

// Loads scenes by name, keeping the scene's "Loading..." text updated with the progress until the
// new scene is activated.
public class LevelLoader : MonoBehaviour
{
    private static LevelLoader instance;
    public static LevelLoader Instance
    {
        get
        {
            if (instance == null)
                instance = new GameObject("LevelLoader").AddComponent<LevelLoader>();
            return instance;
        }
    }

    public void LoadLevel(string sceneName, bool additive)
    {
        StartCoroutine(Loading(sceneName, additive));
    }

    IEnumerator Loading(string sceneName, bool additive)
    {
        AsyncOperation async = SceneManager.LoadSceneAsync(sceneName, additive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        async.allowSceneActivation = false;
        LevelLoadingProgress.async = async;
        new GameObject("LevelLoadingProgress").AddComponent<LevelLoadingProgress>();
        // Activation waits one frame at 90% so the progress is shown before the scene changes.
        while (async.progress < 0.9f)
            yield return null;
        yield return null;
        async.allowSceneActivation = true;
    }
}
