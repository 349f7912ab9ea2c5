/*
 * Ends its quest step as a success when an object tagged Player enters its trigger, reporting
 * through the base OnEnd, which raises OnEndItem.
 */
using UnityEngine;


public class EQI_DufuseBomb : EventQuestItem {

	[SerializeField]
	private GameObject _explosionPrefab;

	[SerializeField]
	private float _bombTimerMax = 120f;
	private float _bombTimerCurrent;

	// Use this for initialization
	void Start ()
	{
		_bombTimerCurrent = _bombTimerMax;
	}

	void OnTriggerEnter(Collider other)
	{
		if(other.tag == "Player")
		{
			OnEnd(true);
		}
	}

	protected void OnEnd(bool result)
	{
		base.OnEnd(result);
	}
}
