/*
 * Shows a yes/no dialog loaded from the Resources prefab. Show instantiates it, brings its canvas
 * to the front and pauses the game. Both buttons run the optional callback and then close the
 * dialog. Close removes the canvas from UIManager, unpauses and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class DialogWindowExpPoint : MonoBehaviour {

    public Button acceptButton, discardButton;
    public Text questionText;
    public delegate void AcceptHadler();
    public delegate void DiscardHandler();
	
	// Update is called once per frame
	void Update () {
        // The pause is set again every frame while the dialog exists, so a change made elsewhere
        // cannot lift it.
        AppInfo.Instance.Pause = true;
    }

    public static DialogWindowExpPoint Show(string text, AcceptHadler OnAccept = null, DiscardHandler OnDiscard = null)
    {
        var prefab = Resources.Load<DialogWindowExpPoint>("DialogWindowExpPoint");
        var window = Instantiate(prefab);
        UIManager.SetToFront(window.GetComponent<Canvas>());
        window.transform.localScale = Vector3.one;
        window.transform.SetAsLastSibling();

        window.acceptButton.onClick.AddListener(() =>
        {
            // The callback runs before Close, so the game is still paused while it runs.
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
        // Clears the pause whatever other windows are still open.
        AppInfo.Instance.Pause = false;
        Destroy(this.gameObject);
    }
}
