/*
 * Keeps one done flag per ShortTutorialType, saved in PlayerPrefs, and lets only one short
 * tutorial run at a time. Activators call StartTutorial, which finds the matching prefab in
 * _tutorials, clones it and gives the clone this controller. That tutorial later calls
 * EndTutorial, which clears the running flag and saves whether the type was completed. A disabled
 * type is marked done and saved instead of started. Progress is loaded in Awake, so GetProgress
 * and StartTutorial need Awake to have run first.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class FirstExpirienceController : MonoBehaviour
{
    #region Контроллер обучения при первом опыте

    /// <summary>
    /// This is the PlayerPrefs key prefix with the index appended; for example, type 2 is stored
    /// under TutorialNumber2.
    /// </summary>
    const string tutorialNumber = "TutorialNumber";

    /// <summary>
    /// Indexed by (int)ShortTutorialType, so the enum values must run from 0 to count minus 1.
    /// </summary>
    private bool[] _tutorialProgress;

    /// <summary>
    /// Also indexed by (int)type, so it needs one entry per enum value, in enum order.
    /// </summary>
    [SerializeField]
    public ShortTutorialSettings[] _shortTutorialSettings;


    [SerializeField]
    List<ShortTutorial> _tutorials;


    private bool tutorialExecuted = false;

    
    [System.Serializable]
    public class ShortTutorialSettings
    {

        [HideInInspector]
        public ShortTutorialType type;

        public string name = "";

        public bool enabled = true;

    }


    private void Awake()
    {
        _tutorialProgress = new bool[System.Enum.GetValues(typeof(ShortTutorialType)).Length];

        LoadTutorialProgress();
    }

    public bool StartTutorial(ShortTutorialType type)
    {
        bool start = false;

        if (!tutorialExecuted)
        {
            if (_shortTutorialSettings[(int)type].enabled)
            {
                if (!_tutorialProgress[(int)type])
                {


                    // If no prefab has this type, the method returns false and leaves progress
                    // unchanged, so a later call can try again.
                    ShortTutorial shortTutorial = _tutorials.Find(x => x.Type == type);
                    if (shortTutorial != null)
                    {
                        tutorialExecuted = true;

                        start = true;
                        // The clone, not the prefab, receives the controller reference it uses to
                        // report back.
                        Instantiate(shortTutorial.gameObject).GetComponent<ShortTutorial>().FEController = this;


                    }
                    else
                    {
                        start = false;
                    }
                }
            }
            else
            {
                // Disabled tutorials count as done, so their activators destroy themselves on the
                // next GetProgress check.
                _tutorialProgress[(int)type] = true;
                SaveTutorialProgress();

                start = false;
            }
        }
        else
        {
            start = false;
        }

        return start;
    }

    public void EndTutorial(ShortTutorialType type, bool completed)
    {
        tutorialExecuted = false;

        // Passing completed as false clears the flag, so the same tutorial can start again later.
        _tutorialProgress[(int)type] = completed;
        SaveTutorialProgress();


    }


    void SaveTutorialProgress()
    {
        for (int i = 0; i < _tutorialProgress.Length; i++)
        {
            PlayerPrefs.SetInt(string.Format("{0}{1}", tutorialNumber, i), BoolToInt(_tutorialProgress[i]));
        }
    }

    void LoadTutorialProgress()
    {
        for (int i = 0; i < _tutorialProgress.Length; i++)
        {
            // A missing key reads as 0, which means not done.
            _tutorialProgress[i] = IntToBool(PlayerPrefs.GetInt(string.Format("{0}{1}", tutorialNumber, i), 0));
        }
    }



    bool IntToBool(int integer)
    {
        if (integer > 0)
            return true;
        return false;
    }

    int BoolToInt(bool value)
    {
        if (value)
            return 1;
        return 0;
    }

    public bool GetProgress(ShortTutorialType type)
    {
        return _tutorialProgress[(int)type];
    }

    #endregion


}
