/*
 * Sets the text, shows the panel and restarts the hide timer; StopAllCoroutines cancels any
 * earlier countdown, so a new text gets the full _showTime seconds. Awake registers the instance
 * and hides the panel.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows an event quest's text for a few seconds.
/// </summary>
public class EventQuestUI : MonoBehaviour
{
    public static EventQuestUI Instance;

    [SerializeField]
    private GameObject _panel;
    [SerializeField]
    private Text _text;
    [SerializeField]
    private float _showTime = 3f;

    void Awake()
    {
        Instance = this;
        _panel.SetActive(false);
    }

    public void ShowTextUI(string text)
    {
        _text.text = text;
        _panel.SetActive(true);
        StopAllCoroutines();
        StartCoroutine(Hide());
    }

    private IEnumerator Hide()
    {
        yield return new WaitForSeconds(_showTime);
        _panel.SetActive(false);
    }
}
