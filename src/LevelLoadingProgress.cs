/*
 * Displays scene loading progress. LevelsInfo.LoadLevel stores the load operation in the static
 * async field and then adds this component. The component finds the on-screen Loading... label and
 * rewrites it as a percentage each frame.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class LevelLoadingProgress : MonoBehaviour
{
    private Text txtLoading;
    public static AsyncOperation async = null;

    void Awake()
    {
        txtLoading = null;
        foreach (var t in Object.FindObjectsOfType<Text>())
        {
            // Only a Text whose content is exactly Loading... is picked; if none exists, Update
            // changes nothing.
            if (t.text == "Loading...")
            {
                txtLoading = t;
                break;
            }
        }
    }

    void Update()
    {
        if (async != null && !async.isDone)
        {
            if (txtLoading != null)
            {
                // A progress value of 0.45 becomes Loading 45%.
                txtLoading.text = "Loading " + (int)(async.progress * 100) + "%";
            }
        }
    }
}
