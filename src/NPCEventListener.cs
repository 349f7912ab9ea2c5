using UnityEngine;

/// <summary>
/// Template listener; subscribes in Start and must unsubscribe in OnDestroy so the masters hold no
/// dead handlers.
/// </summary>
public class NPCEventListener : MonoBehaviour
{
	void Start()
	{
		// Both masters must exist in the scene before Start, since Instance is used without a null
		// check.
		NPCEventMaster.Instance.OnNPCSpawned += OnNPCSpawned;	//Call when NPC spawns in the world
		NPCEventMaster.Instance.OnNPCDamaged += OnNPCDamaged;	//Call when NPC takes damage
		NPCEventMaster.Instance.OnNPCDied += OnNPCDied;			//Call when NPC dies
		//Character in car! It is based not only on NPC! It means Police, ambulance and other chars too.
		TrafficEventMaster.Instance.OnGetInTheCar += OnGetInTheCar;
		TrafficEventMaster.Instance.OnGetOutTheCar += OnGetOutTheCar;
	}
	
	/// <summary>
	/// Each removal must match a subscription in Start with the same handler; a master already
	/// destroyed (scene unload) holds nothing to remove.
	/// </summary>
	void OnDestroy()
	{
		if (NPCEventMaster.Instance)
		{
			NPCEventMaster.Instance.OnNPCSpawned -= OnNPCSpawned;
			NPCEventMaster.Instance.OnNPCDamaged -= OnNPCDamaged;
			NPCEventMaster.Instance.OnNPCDied -= OnNPCDied;
		}
		if (TrafficEventMaster.Instance)
		{
			TrafficEventMaster.Instance.OnGetInTheCar -= OnGetInTheCar;
			TrafficEventMaster.Instance.OnGetOutTheCar -= OnGetOutTheCar;
		}
	}

	void OnNPCDied (CharLife charLife)
	{
	}

	void OnNPCDamaged (CharLife charLife, GameObject source)
	{
	}
	
	void OnNPCSpawned (CharLife charLife)
	{
	}

	void OnGetInTheCar (CharLife charLife, CarLife carLife)
	{
	}

	void OnGetOutTheCar (CharLife charLife, CarLife carLife)
	{
	}
}
