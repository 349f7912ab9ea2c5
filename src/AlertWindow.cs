/*
 * Creates a window from the AlertWindow resource, writes the message and brings its Canvas to the
 * front; the close button, hooked up in Awake, removes that Canvas from UIManager before the base
 * Close runs.
 */
using UnityEngine;
using UnityEngine.UI;

// Message window made from the "AlertWindow" prefab, closed by its button.
public class AlertWindow : BaseWindow
{
    public Text messageText;
    public Button closeButton;

    public static void Show(string message)
    {
        var window = Instantiate(Resources.Load<AlertWindow>("AlertWindow"));
        window.messageText.text = message;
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
