/*
 * Runs one tutorial as an ordered list of step objects. Start loads the ShortTutorialUI prefab
 * from Resources, destroys child steps that are not in the list, gives each listed step this
 * tutorial and the UI, and shows only the first. Each step calls NextStep to move on. After the
 * last step, or on EndTutorial, the UI and this object are destroyed and the result is reported to
 * FEController. While alive, the tutorial sets Time.timeScale to 0 every frame and sets it back to
 * 1 when destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShortTutorial : MonoBehaviour
{

    /// <summary>
    /// Resources path of the UI prefab that is loaded and cloned for each run.
    /// </summary>
    private const string _shortTutorialUi = "ShortTutorialUI";

    [SerializeField]
    ShortTutorialType type;
    public ShortTutorialType Type { get { return type; } }

    public FirstExpirienceController FEController { get; set; }

    private ShortTutorialUI _tutorialUI;

    private int _currentStepIndex = 0;

    [SerializeField]
    List<ShortTutorialStep> _tutorialSteps = new List<ShortTutorialStep>();


    void Start()
    {
        var uiPrefab = Resources.Load<ShortTutorialUI>(_shortTutorialUi);
        _tutorialUI = Instantiate(uiPrefab.gameObject).GetComponent<ShortTutorialUI>();
        _tutorialUI.transform.SetAsLastSibling();
        foreach (var step in GetComponentsInChildren<ShortTutorialStep>())
        {
            // The unlisted step's whole game object is destroyed, along with any children it has.
            if (!_tutorialSteps.Contains(step))
                Destroy(step.gameObject);

        }

        for (int i = 0; i < _tutorialSteps.Count; i++)
        {
            _tutorialSteps[i]._tutorial = this;
            _tutorialSteps[i]._tutorialUI = _tutorialUI;
            if(i==0)
            _tutorialSteps[i].gameObject.SetActive(true);
            else
            _tutorialSteps[i].gameObject.SetActive(false);
        }
    }



    private void Update()
    {
        // Applied again every frame, so any change made elsewhere lasts at most until the next
        // Update.
        Time.timeScale = 0;
    }


    void OnDestroy()
    {
        Time.timeScale = 1;
    }

    public virtual void NextStep()
    {


        // With three steps, calls at index 0 and 1 advance, and a call at index 2 ends the
        // tutorial.
        if (_currentStepIndex < _tutorialSteps.Count - 1)
        {
            // Unity's null check covers a step that has already been destroyed.
            if (_tutorialSteps[_currentStepIndex])
            {
                _tutorialSteps[_currentStepIndex].gameObject.SetActive(false);
            }
            _tutorialSteps[_currentStepIndex + 1].gameObject.SetActive(true);
            _currentStepIndex++;
        }
        else
        {
            Destroy(_tutorialUI.gameObject);
            // FEController is the reference the controller set on the clone when it started this
            // tutorial.
            FEController.EndTutorial(Type, true);

            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Ends the tutorial at once, done or not; like NextStep's last step, it removes _tutorialUI.
    /// </summary>
    public virtual void EndTutorial(bool completed)
    {
        Destroy(_tutorialUI.gameObject);
        FEController.EndTutorial(type, completed);
		Destroy(gameObject);
    }
}
