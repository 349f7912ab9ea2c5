/*
 * Static helpers for road traffic on NavMesh area mask 8. They find spawn points on road edges
 * away from blocked boxes and overhead colliders, pick a distant random target, and build driving
 * paths. CalculatePathByRoads takes the NavMesh path and splits it into segments of at most 15
 * units. It shifts each point to the road's right side with FindRoadRightSidePosition, inserts
 * shifted midpoints, and thins the result with OptimizePath. A temporary GameObject serves as a
 * movable reference frame for the side queries.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections.Generic;

public class StaticDrivingByRoadsPathBuilder{

	public static List<Transform> AreasBlockedForSpawn{
		get{return areasBlockedForSpawn;}
	}

	/// <summary>
	/// A spawn point is rejected when it falls inside any of these transforms' unit cubes, meaning
	/// local coordinates within ±0.5 on every axis.
	/// </summary>
	private static List<Transform> areasBlockedForSpawn= new List<Transform>();


	public static bool GetPointOnNavMeshEdge(Vector3 centrForSearch, float radius, out Vector3 position, out Vector3 normal, int areaMask = 8){
		position = Vector3.zero; normal = Vector3.zero;
		NavMeshHit hit;
		if( NavMesh.SamplePosition (centrForSearch, out hit, radius, areaMask) ){
			if (NavMesh.FindClosestEdge (hit.position, out hit, areaMask)) {//look at https://docs.unity3d.com/ScriptReference/AI.NavMesh.FindClosestEdge.html

				position = hit.position;
				normal = hit.normal; 
				if(areasBlockedForSpawn.Count >0){
					foreach(Transform area in areasBlockedForSpawn){
						Vector3 localPoint = area.InverseTransformPoint(position);	
						if(Mathf.Abs(localPoint.x) < 0.5f && Mathf.Abs(localPoint.y) < 0.5f && Mathf.Abs(localPoint.z) < 0.5f){
							return false;
						}
					}
				}
				// The ray starts 100 units above the point and stops 1 unit above it, so any
				// collider in that span rejects the spot.
				if(Physics.Raycast( position + Vector3.up * 100, Vector3.down, 99)){
					return false;
				}
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A zero direction is replaced by a random horizontal one. The point 1000 units away is
	/// snapped to the NavMesh within 1000 and offset 2 along the hit normal; Vector3.zero is
	/// returned if sampling fails.
	/// </summary>
	public static Vector3 GetRandomTargetPosition(Vector3 center, Vector3 dirrection){
		Vector3 vectorToDecrection = (dirrection == Vector3.zero) ? new Vector3 (Random.value - 0.5f, 0, Random.value - 0.5f) : dirrection;
		Vector3 newTargetPoint = center + vectorToDecrection.normalized * 1000;
		NavMeshHit hit;
		Vector3 targetPosition = Vector3.zero;
		if (NavMesh.SamplePosition (newTargetPoint, out hit, 1000, 8)) {
			targetPosition = hit.position + hit.normal * 2;
		}
		return targetPosition;
	}

	public static bool CalculatePathByRoads(Transform carTransform, Vector3 target, out Vector3[] pathForDriving){
		NavMeshHit hitTarget;
		NavMeshHit hitCar;
		NavMeshPath pathCalculatedByNavMesh = new NavMeshPath();
		NavMesh.SamplePosition (target, out hitTarget, 100, 8);
		NavMesh.SamplePosition (carTransform.position, out hitCar, 100, 8);
		NavMesh.CalculatePath (hitCar.position, hitTarget.position, 8, pathCalculatedByNavMesh);
		Transform previousPoint = new GameObject().transform;
		previousPoint.position = hitCar.position;
		previousPoint.forward = carTransform.forward;
		Vector3[] waypointPositions =  pathCalculatedByNavMesh.corners;
		Vector3 lastPosition = Vector3.zero;
	
		List<Vector3> waypointPositionsAsList = new List<Vector3>();
		waypointPositionsAsList.AddRange (waypointPositions);

		float maxDissance = 15; //between points
		float distanceNow;
		// insertIndex grows as points are inserted into the list, so it moves ahead of l.
		int insertIndex =1;
		// Long segments are split in steps of 15 from the previous list entry, e.g. a 40-unit
		// segment gains points at 15 and 30 (distanceNow 40→25→10). insertIndex then skips past
		// the inserted points and the segment's end corner.
		for (int l = 0; l < waypointPositions.Length - 1; l++) {
			distanceNow = Vector3.Distance( waypointPositions[l],waypointPositions[l+1]);
			while(distanceNow > maxDissance){
				distanceNow -= maxDissance;
				waypointPositionsAsList.Insert( insertIndex, waypointPositionsAsList[insertIndex-1] + (waypointPositions[l+1] - waypointPositions[l]).normalized * maxDissance);
				insertIndex ++;
			}
			insertIndex++;
		}
		waypointPositions = waypointPositionsAsList.ToArray ();

		Vector3 directionA = Vector3.zero;
		// For each point, the frame faces along the direction from the previous shifted position,
		// or along the car's forward for the first point. The frame is moved 2 units back, its
		// right-side road point is found, and the point is pushed 2 forward again.
		for (int j=0; j < waypointPositions.Length; j++){
			Vector3 waypointPos = waypointPositions[j];

			previousPoint.position = waypointPos;
			if(lastPosition != Vector3.zero){
				directionA =(waypointPos - lastPosition );			
				directionA.Normalize();
				previousPoint.forward = directionA;
			}
			previousPoint.position -= previousPoint.forward * 2 ;
			if(FindRoadRightSidePosition(previousPoint, out directionA)){
				waypointPositions[j] = directionA + previousPoint.forward *2;
			}
			lastPosition = previousPoint.position;
		}
		pathForDriving = waypointPositions;
		if(pathForDriving.Length == 0){
			GameObject.Destroy(previousPoint.gameObject);
			return false;
		}

		// Adds one slot between each pair of points, plus one for the raw target when it lies more
		// than 1 unit from its NavMesh sample; e.g. 4 points give 7 slots, or 8 with the target.
		int newNumOfPoints = pathForDriving.Length + pathForDriving.Length -1;
		if(Vector3.Distance( target , hitTarget.position) > 1){
			newNumOfPoints ++;
		}
		waypointPositions = new Vector3[newNumOfPoints];
		int num = 0;
		float distance;
		for(int i= 0;i <waypointPositions.Length;i++){
			if(i == 0){
				waypointPositions[i] = pathForDriving[num];
				num ++;
			}else{
				if(i == waypointPositions.Length-1){
					if(Vector3.Distance( target , hitTarget.position) > 1){
						waypointPositions[i] = target;
						break;
					}else{
						waypointPositions[i] = pathForDriving[num];
						break;
					}
				}
				Vector3 direction = (pathForDriving[num] - pathForDriving[num-1]).normalized;
				distance = Vector3.Distance(pathForDriving[num] , pathForDriving[num-1]);
				// The clamp yields min(10, distance/2), so a 30-unit segment gets a point 10 in
				// and a 12-unit one gets a point 6 in. That point is then moved to the road's
				// right side.
				waypointPositions[i] = pathForDriving[num-1] + direction * Mathf.Clamp(10,0, distance/2);
					
				previousPoint.position = waypointPositions[i];
				previousPoint.forward = direction;
				if(FindRoadRightSidePosition(previousPoint, out direction)){
					waypointPositions[i] = direction;
				}
				// The next slot takes the segment's end point, so the loop alternates midpoint,
				// then original point.
				i++;
				waypointPositions[i] = pathForDriving[num];
				num ++;
			}
		}
		pathForDriving = OptimizePath (waypointPositions);
		GameObject.Destroy(previousPoint.gameObject);
		return true;
	}

	/// <summary>
	/// The first pass removes a middle point within 2 units of its neighbours' midpoint and steps
	/// back one to recheck. The second pass merges consecutive points closer than 3 into their
	/// midpoint.
	/// </summary>
	private static Vector3[] OptimizePath(Vector3[] path){
		List<Vector3> pathList = new List<Vector3> ();
		pathList.AddRange (path);
		int i = 0;
		while(i < pathList.Count-2){
			Vector3 pivot = pathList[i] + (pathList[i + 2] - pathList[i]) / 2;

			if( (pathList[i+1]-pivot).magnitude < 2){
				pathList.RemoveAt( i+1);
				if(i > 0){
					i--;
				}
			}else{
				i++;
			}
		}
		for(i = 0; i < pathList.Count -1; i++){//Simplify path: collapse close points

			Vector3 distanceBetween = pathList[i+1] - pathList[i];
			if(distanceBetween.magnitude <  3 ){
				pathList[i] += distanceBetween/2;
				pathList.RemoveAt(i+1);
			}
		}
		return pathList.ToArray ();
	}

	/// <summary>
	/// Finds the closest edge to the frame. If its normal has negative local x, meaning it points
	/// to the frame's left, the result lies 4·lineNum units along that normal. Otherwise the search
	/// is retried near a point sampled 10 units to the right. On failure it returns the frame
	/// position and false.
	/// </summary>
	private static bool FindRoadRightSidePosition(Transform carTransform, out Vector3 roadRightSide , int lineNum=1){
		NavMeshHit hit;
		if (NavMesh.FindClosestEdge (carTransform.position, out hit, 8)) {
			Vector3 localNormal = carTransform.InverseTransformDirection (hit.normal);
			if (localNormal.x <0) {
				roadRightSide = hit.position  + hit.normal * 4 *lineNum; 
				return true;
			} else if(NavMesh.SamplePosition (carTransform.position + carTransform.right *10  , out hit, 10, 8)){
				if (NavMesh.FindClosestEdge (hit.position - carTransform.right, out hit, 8)) {
					localNormal= carTransform.InverseTransformDirection (hit.normal);
					if (localNormal.x <0) {
						roadRightSide = hit.position  + hit.normal * 4 *lineNum; 
						return true;
					}
				}
			}
			roadRightSide = carTransform.position;
			return false;
		}
		roadRightSide = carTransform.position;
		return false;
	}

}
