using UnityEngine;
using System;

/// <summary>
/// The NPC event master. Call events in NPC and other Chars
/// </summary>
public class NPCEventMaster : MonoBehaviour
{
	/// <summary>
	/// Found lazily by scene search on first access and cached; Instance is null if none exists.
	/// </summary>
	private static NPCEventMaster instance;
	
	/// <summary>
	/// Called when NPC spawns in the world
	/// </summary>
	public Action<CharLife> OnNPCSpawned;	
	/// <summary>
	/// Called when NPC takes damage (also called when NPC damages other character)
	/// </summary>
	public Action<CharLife, GameObject> OnNPCDamaged;	
	/// <summary>
	/// Called when NPC die
	/// </summary>
	public Action<CharLife> OnNPCDied;
	
	public static NPCEventMaster Instance
	{
		get
		{
			// Unity's null check also repeats the search after the cached object is destroyed.
			if(instance == null)
			{
				instance = FindObjectOfType<NPCEventMaster>();
			}
			return instance;
		}
	}
}
