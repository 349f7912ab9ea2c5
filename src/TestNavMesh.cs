/*
 * Debug view that rebuilds the road path from _car to _targetPos every 3 seconds and replaces the
 * child cubes marking each path point.
 */
using UnityEngine;
using System.Collections.Generic;

public class TestNavMesh : MonoBehaviour {

	public Transform _targetPos;
	public Transform _car;

	List<GameObject> pimitives = new List<GameObject>();

	void Start () {
		InvokeRepeating ("Work", 0, 3);
	}
	void Work(){
		Vector3[] path = new Vector3[0];
		StaticDrivingByRoadsPathBuilder.CalculatePathByRoads (_car, _targetPos.position, out path);
		ClearPrimitives ();
		foreach(Vector3 pos in path){
			CreatePrimitive (pos);
		}

	}
	/// <summary>
	/// Destroys the previous markers so only the latest path is shown.
	/// </summary>
	void ClearPrimitives(){
		foreach(GameObject g in pimitives){
			Destroy (g);
		}
		pimitives.Clear ();
	}
	void CreatePrimitive(Vector3 pos){
		GameObject g = GameObject.CreatePrimitive (PrimitiveType.Cube);
		pimitives.Add (g);
		g.transform.SetParent (this.transform);
		g.transform.position = pos;
	}

	void Update () {
	
	}
}
