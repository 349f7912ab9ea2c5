/*
 * Runs a quest as a chain of item prefabs. Each item is instantiated at this transform, and its
 * OnEndItem result either advances to the next item or ends the quest. Finishing every item grants
 * XP and gold, while a failed item ends the quest with no reward; in both cases OnEndQuest fires
 * and this object is destroyed.
 */
using UnityEngine;

public class EventQuestBase : MonoBehaviour
{
	public delegate void OnEndQuestDelegate();
	public EventQuestType questType = EventQuestType.none;
	public event OnEndQuestDelegate OnEndQuest;

	[SerializeField]
	private EventQuestItem[] _eventQuestItemList;
	public EventQuestItem[] EventQuestItemList
	{
		get
		{ 
			return _eventQuestItemList;
		}
		set
		{
			_eventQuestItemList = value;
		}
	}
	private EventQuestItem _currentQuestItem;
	private int _currentQuestItemNumber = 0;

	[SerializeField]
	private string _textStart = "Start text";

	[SerializeField]
	private int _rewardGold = 100;

	[SerializeField]
	private int _rewardXP = 100;
	// Use this for initialization
	void Start ()
	{
		CureItemStartCheck();
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	private void CureItemStartCheck()
	{
		// An empty list ends the quest at once as completed, with rewards.
		if(_currentQuestItemNumber < _eventQuestItemList.Length)
		{
			_currentQuestItem = Instantiate(_eventQuestItemList[_currentQuestItemNumber], transform.position, transform.rotation);
			_currentQuestItem.OnEndItem += CureItemEnd;

			EventQuestUI.Instance.ShowTextUI(XLocalization.Get(_textStart));
		}
		else
		{
			OnBaseEnd(true);
		}
	}

	public void CureItemEnd(bool result)
	{
		// The finished item is unsubscribed and destroyed before the next one is created.
		_currentQuestItem.OnEndItem -= CureItemEnd;
		Destroy(_currentQuestItem.gameObject);
		if(result)
		{
			_currentQuestItemNumber++;
			CureItemStartCheck();
		}
		else
		{
			OnBaseEnd(result);	
		}
	}

	private void OnBaseEnd(bool completed)
	{
		if(completed)
		{
			AchievementsManager.AddXP(_rewardXP);
			AchievementsManager.AddGold(_rewardGold);
		}

		if(OnEndQuest != null)
		{
			OnEndQuest();
		}

		Destroy(gameObject);
	}

	public enum EventQuestType
	{
		none,
		KillEnemy,
		type2,
		type3
	}
}
