using UnityEngine;
using UnityEngine.UI;

// Leaderboard window made from the "MultiplayerPanel" prefab; its MultiplayerLeaderboard fills the
// table when the window is made.
public class MultiplayerPanel : BaseWindow
{
    public Button closeButton;

    public static void ShowLeaderboard()
    {
        var window = Instantiate(Resources.Load<MultiplayerPanel>("MultiplayerPanel"));
        UIManager.SetToFront(window.GetComponent<Canvas>());
    }

    void Awake()
    {
        closeButton.onClick.AddListener(Close);
    }

    protected override void Close()
    {
        UIManager.Remove(GetComponent<Canvas>());
        base.Close();
    }
}
