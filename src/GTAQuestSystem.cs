using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Offers the quests in order through the HUD's quest button and the mission-accept window, starts
/// a fresh copy of the accepted one (the quests are inactive templates), removes it when it ends and
/// reports its start and end (PlayerPrefs "CurQuest", the quest log, the static events).
/// </summary>
public class GTAQuestSystem : MonoBehaviour
{
    public static GTAQuestSystem inst;
    public static event Action OnQuestStarted;
    public static event Action<bool> OnQuestCompleted;

    public BaseQuest[] quests;

    [SerializeField]
    private UIManageblePanel _missionAcceptWindow;
    [SerializeField]
    private Text _missionText;

    private BaseQuest _currentQuest;
    private int _offeredQuest;
    private bool _showMissionComplete;

    public BaseQuest CurrentQuest
    {
        get { return _currentQuest; }
    }

    void Awake()
    {
        inst = this;
        PlayerPrefs.SetInt("CurQuest", -1);
    }

    void Start()
    {
        _missionAcceptWindow.gameObject.SetActive(false);
        GTAUIManager.Instance._missionAcceptWindow = _missionAcceptWindow;
    }

    // The mission-complete window opens after this frame's physics steps, so that no later step
    // switches the panels back before its pause holds.
    void Update()
    {
        if (_showMissionComplete)
        {
            _showMissionComplete = false;
            GTAUIManager.Instance.UIType = UIPanelState.missionComplete;
        }
    }

    public void OfferQuest()
    {
        if (_currentQuest != null || quests.Length == 0)
            return;
        _missionText.text = XLocalization.Get(quests[_offeredQuest].questName);
        GTAUIManager.Instance.UIType = UIPanelState.missionAccept;
    }

    public void AcceptQuest()
    {
        GTAUIManager.Instance.UIType = UIPanelState.move;
        StartQuest(_offeredQuest);
    }

    public void DeclineQuest()
    {
        GTAUIManager.Instance.UIType = UIPanelState.move;
    }

    public void StartQuest(int index)
    {
        if (_currentQuest != null)
            return;
        _offeredQuest = index;
        _currentQuest = Instantiate(quests[index]);
        _currentQuest.name = quests[index].name;
        PlayerPrefs.SetInt("CurQuest", index);
        AddLogEntry("Quest started: ");
        _currentQuest.gameObject.SetActive(true);
        if (OnQuestStarted != null)
            OnQuestStarted();
    }

    public void QuestEnded(BaseQuest quest, bool success)
    {
        if (quest != _currentQuest)
            return;
        AddLogEntry(success ? "Quest completed: " : "Quest failed: ");
        Destroy(quest.gameObject);
        _currentQuest = null;
        PlayerPrefs.SetInt("CurQuest", -1);
        if (success)
        {
            _offeredQuest = (_offeredQuest + 1) % quests.Length;
            _showMissionComplete = true;
        }
        if (OnQuestCompleted != null)
            OnQuestCompleted(success);
    }

    private void AddLogEntry(string text)
    {
        if (QuestLogSystem.Instance)
            QuestLogSystem.Instance.AddEntry(text + XLocalization.Get(_currentQuest.questName));
    }
}
