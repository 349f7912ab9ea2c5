/*
 * One window, made on first access, is reused for every share. Show fills the localised texts,
 * stores both callbacks and brings the canvas to the front. Share posts the displayed message,
 * runs onShared and then closes; the close button runs onClosed first and then closes. Either way,
 * Close takes the canvas out of UIManager before the base close runs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

// Share window made from the "SharingUI" prefab: the text is posted through Facebook on Share.
public class SharingUI : BaseWindow
{
    public Text titleText, messageText;
    public Button shareButton, closeButton;

    private Action onShared, onClosed;

    private static SharingUI instance;
    public static SharingUI Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(Resources.Load<SharingUI>("SharingUI"));
                // Kept inactive until Show is called, so first access alone shows nothing.
                instance.gameObject.SetActive(false);
            }
            return instance;
        }
    }

    void Awake()
    {
        shareButton.onClick.AddListener(Share);
        closeButton.onClick.AddListener(() =>
        {
            if (onClosed != null) onClosed();
            Close();
        });
    }

    public void Show(string title, string link, string picture, string message, Action shared, Action closed)
    {
        titleText.text = XLocalization.Get(title);
        messageText.text = XLocalization.Get(message);
        // Each Show replaces the callbacks left by the previous one.
        onShared = shared;
        onClosed = closed;
        gameObject.SetActive(true);
        UIManager.SetToFront(GetComponent<Canvas>());
    }

    private void Share()
    {
        // Posts the localised text as it is displayed, not the message key.
        Sharing.Instance.FBShare(messageText.text);
        if (onShared != null) onShared();
        Close();
    }

    protected override void Close()
    {
        UIManager.Remove(GetComponent<Canvas>());
        base.Close();
    }
}
