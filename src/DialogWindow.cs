using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// Yes/no dialog made from a "DialogWindow" prefab in Resources, with optional callbacks for both
/// choices.
/// </summary>
public class DialogWindow : MonoBehaviour {

    public Button acceptButton, discardButton;
    public Text questionText;
    public delegate void AcceptHadler();
    public delegate void DiscardHandler();
	
	// Update is called once per frame
	void Update () {
        // Pause is set again every frame so other code cannot unpause the game while the dialog is
        // open.
        AppInfo.Instance.Pause = true;
    }

    public static DialogWindow Show(string text, AcceptHadler OnAccept = null, DiscardHandler OnDiscard = null)
    {
        var prefab = Resources.Load<DialogWindow>("DialogWindow");
        var window = Instantiate(prefab);
        UIManager.SetToFront(window.GetComponent<Canvas>());
        window.transform.localScale = Vector3.one;
        window.transform.SetAsLastSibling();

        // The callback runs before the window closes, so it still sees the game paused. Closing
        // then clears the pause, unless a window that keeps the game paused (SetPause) is open.
        window.acceptButton.onClick.AddListener(() =>
        {
            if (OnAccept != null) OnAccept();
            window.Close();
        });

        window.discardButton.onClick.AddListener(() =>
        {
            if(OnDiscard != null) OnDiscard();
            window.Close();
        });

        window.questionText.text = text;
        AppInfo.Instance.Pause = true;
        return window;
    }

    private void Close()
    {
        UIManager.Remove(GetComponent<Canvas>());
        AppInfo.Instance.Pause = FindObjectOfType<SetPause>() != null;
        Destroy(this.gameObject);
    }
}
