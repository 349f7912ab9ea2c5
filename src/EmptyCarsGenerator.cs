/*
 * A car generator that spawns all its prefabs hidden at start. On each later spawn it turns the
 * car, stores the spawn id on its StayCar, and raises the traffic OnCarSpawned event with the
 * car's CarLife.
 */
using UnityEngine;
using System.Collections;

public class EmptyCarsGenerator : Generator
{
	protected override void Start()
	{
		base.Start();
		SpawnAndHideAllObjects(prefabs);
	}

	protected override Transform SpawnNewObject(Transform point, out bool isInstance)
	{
		int id = 0;
		// The base overload also returns the index it used, which becomes StayCar.ID.
		Transform newCar = base.SpawnNewObject(point, out id, out isInstance);

		//rotate from path
		newCar.Rotate(newCar.up, -10, Space.World);
		if(newCar.gameObject.GetComponent<StayCar>())
		{
			newCar.gameObject.GetComponent<StayCar>().ID = id;
		}
		
		if(TrafficEventMaster.Instance.OnCarSpawned != null)
		{
			TrafficEventMaster.Instance.OnCarSpawned(newCar.GetComponent<CarLife>());
		}
		
		return newCar;
	}

	protected override IEnumerator SpawnObjects()
	{
		return base.SpawnObjects();
	}

	public override void StartGenerate()
	{
		base.StartGenerate();
	}

	public override void StopGenerate()
	{
		base.StopGenerate();
	}
}
