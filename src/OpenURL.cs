/*
 * Button handler that opens the configured URL and, if the Facebook SDK is initialized, logs
 * analText as an app event.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class OpenURL : MonoBehaviour
{
    public string URL = "https://www.facebook.com/examplestudio";
    public string analText;

    public void OnClick()
    {
        Application.OpenURL(URL);

        if (Facebook.Unity.FB.IsInitialized)
            Facebook.Unity.FB.LogAppEvent(analText);
    }
}
