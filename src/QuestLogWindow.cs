/*
 * On Awake, copies QuestLogSystem.Instance.Log into the window's text field; ClosePanel destroys
 * the window.
 */
using UnityEngine;
using UnityEngine.UI;





public class QuestLogWindow : MonoBehaviour
{
    #region INSPECTOR
    [SerializeField]
    private Text _logText; 
    #endregion





    private void Awake()
    {
        SetLogText();
    }

    private void SetLogText()
    {
        _logText.text = QuestLogSystem.Instance.Log;
    }

    public void ClosePanel()
    {
        Destroy(gameObject);
    }
}
