using UnityEngine;

/// <summary>
/// Plays its child objects (TutorialPoint stages) one at a time, in hierarchy order. Each stage adds
/// progress; at 1 the stage ends and the next one starts. After the last stage the quest object
/// switches itself off.
/// </summary>
public class TutorialQuest : MonoBehaviour
{
    public enum TutorialStageType
    {
        other,
        lookAround,
        walkAround,
        takeGun,
        shoot,
        jump
    }

    private GameObject[] _stages;
    private int _currentStage = -1;
    private float _progress;
    private bool _switching;

    void Awake()
    {
        _stages = new GameObject[transform.childCount];
        for (int i = 0; i < _stages.Length; i++)
        {
            _stages[i] = transform.GetChild(i).gameObject;
            _stages[i].SetActive(false);
        }
    }

    void Start()
    {
        NextStage();
    }

    public void AddProgress(float progress)
    {
        // Switching a stage off may itself report progress (TutorialPoint.OnDisable); it is not
        // counted for the next stage.
        if (_switching || _currentStage < 0 || _currentStage >= _stages.Length)
            return;
        _progress += progress;
        if (_progress >= 1f)
            NextStage();
    }

    private void NextStage()
    {
        _switching = true;
        if (_currentStage >= 0)
            _stages[_currentStage].SetActive(false);
        _currentStage++;
        _progress = 0;
        _switching = false;
        if (_currentStage < _stages.Length)
        {
            Debug.Log(string.Format("Tutorial stage {0} of {1}", _currentStage + 1, _stages.Length));
            _stages[_currentStage].SetActive(true);
        }
        else
        {
            Debug.Log("Tutorial complete");
            TutorialUI.Instance.SetMessage(string.Empty);
            gameObject.SetActive(false);
        }
    }
}
