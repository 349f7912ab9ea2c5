/*
 * Holds the tutorial's message Text and exposes the last awakened instance through Instance, which
 * is cleared only when that same instance is destroyed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Message line of the tutorial quest.
/// </summary>
public class TutorialUI : MonoBehaviour
{
    public static TutorialUI Instance { get; private set; }

    [SerializeField] private Text _message;

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void SetMessage(string message)
    {
        _message.text = message;
    }
}
