using UnityEngine;



/// <summary>
/// Base for a quest step; a subclass calls OnEnd once with its result to hand control back to the
/// quest.
/// </summary>
public class EventQuestItem : MonoBehaviour
{
	public delegate void OnEndItemDelegate(bool result);
	public event OnEndItemDelegate OnEndItem;
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	protected void OnEnd(bool result)
	{
		if(OnEndItem != null)
		{
			OnEndItem(result);
		}
	}
}
