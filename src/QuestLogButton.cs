/*
 * Each call instantiates a new copy of the assigned QuestLogWindow.
 */
using UnityEngine;




public class QuestLogButton : MonoBehaviour
{
    #region INSPECTOR

    [SerializeField]
    private QuestLogWindow _questLogWindow; 
    #endregion





    public void ShowLogPanel()
    {
        Instantiate(_questLogWindow);

    }
}
