using UnityEngine;
using System;

/// <summary>
/// Scene-wide hub for car events; fields are public delegates, so any caller can invoke or
/// overwrite them.
/// </summary>
public class TrafficEventMaster : MonoBehaviour
{
	private static TrafficEventMaster instance;
	
	public Action<CarLife, GameObject> OnCarDamaged;	//Called when car is damaged
	public Action<CarLife> OnCarDestroyed;	//Called when car is destroyed
	public Action<CarLife> OnCarSpawned;	//Called when car spawned in world
	public Action<CarLife, CarLife> OnCarCollision;	//Called when two cars cashes per-per
	public Action<CharLife, CarLife> OnGetInTheCar;		//Called when some char get in the car
	public Action<CharLife, CarLife> OnGetOutTheCar;		//Called when some char get out the car
	
	public static TrafficEventMaster Instance
	{
		get
		{
			// Searched once and cached, repeated only when the cached master is gone or missing.
			if(instance == null)
			{
				instance = FindObjectOfType<TrafficEventMaster>();
			}
			return instance;
		}
	}
}
