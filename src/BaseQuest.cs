using UnityEngine;

/// <summary>
/// The running quest, on the quest's root object (GTAQuestSystem starts a fresh copy of the inactive
/// template). time counts down the seconds left (a quest started with 0 has no limit) and 0 fails it.
/// Completed ends it once, pays the reward on success, reports through GTAQuestSystem, and
/// deactivates the object.
/// </summary>
public class BaseQuest : MonoBehaviour
{
    public string questName = "Quest";
    public float time;

    [SerializeField]
    private int _rewardGold = 100;
    [SerializeField]
    private int _rewardXP = 100;

    private bool _timed;
    private bool _paused;
    private bool _completed;

    void Awake()
    {
        _timed = time > 0;
    }

    void Update()
    {
        if (!_timed || _paused || _completed)
            return;
        time -= Time.deltaTime;
        if (time <= 0)
        {
            time = 0;
            Completed(false);
        }
    }

    public void PauseTimer()
    {
        _paused = true;
    }

    public void ContinueTimer()
    {
        _paused = false;
    }

    // The caller has already taken the seconds off time.
    public void DecreasedTime(float seconds)
    {
        if (_timed && time <= 0)
            Completed(false);
    }

    public void Completed(bool success)
    {
        if (_completed)
            return;
        _completed = true;
        if (success)
        {
            AchievementsManager.AddXP(_rewardXP);
            AchievementsManager.AddGold(_rewardGold);
        }
        if (GTAQuestSystem.inst)
            GTAQuestSystem.inst.QuestEnded(this, success);
        gameObject.SetActive(false);
    }
}
