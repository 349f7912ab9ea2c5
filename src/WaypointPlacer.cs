/*
 * Builds traffic data in the editor from two meshes. The sidewalk mesh yields pedestrian and car
 * spawn markers. The road mesh yields car waypoints, which are marked by direction, linked into a
 * directed graph and then thinned. PlaceSpawnPoints, run from the context menu, sets the order:
 * hide layer-16 objects, place spawn points, place waypoints, log counts, strip CarSpawnPlace
 * components, then show the hidden objects again. Placement depends on raycasts and overlap
 * spheres against the colliders of freshly instantiated prefabs, so each group's colliders are
 * destroyed only after its last physics query. The three lists are shared with ClearWaypoints,
 * which destroys whatever they still hold.
 */
using System.Collections.Generic;
using UnityEngine;

public class WaypointPlacer : MonoBehaviour {

	[SerializeField]
	private int _waypointsReductionScale = 6;
	[SerializeField]
	private float _roadWidth = 14.6f;
	[SerializeField]
	private float _roadLength = 20f;
	[SerializeField]
	private GameObject _trafficWayPointPrefab;
	[SerializeField]
	private GameObject _carSpawnPlacePrefab;
	[SerializeField]
	private GameObject _footpassangerSpawnPlacePrefab;
	[SerializeField]
	private GameObject _waypointsContainer;
	[SerializeField]
	private GameObject _carPlacesContainer;
	[SerializeField]
	private GameObject _footpassangerSpawnPointsContainer;
	[SerializeField]
	private float _footpassangerSpawnPointsReductionScale = 20f;
	[SerializeField]
	private float _carPlacesReductionScale = 40f;
	[SerializeField]
	private GameObject _roads;
	[SerializeField]
	private GameObject _sideWalks;
	private Mesh _roadsMesh;        
	private Mesh _sidewalksMesh;    
	/// <summary>
	/// World-space triangles, rebuilt on every PlaceWaypoints call.
	/// </summary>
	private Triangle[] _meshTriangles;
	private Triangle[] _sidewalksMeshTriangles;
	/// <summary>
	/// Entries can refer to destroyed objects after reduction or thinning, which is why every loop
	/// over these lists checks for null.
	/// </summary>
	private List<GameObject> _waypointList = new List<GameObject>();
	private List<GameObject> _carSpawnPlacesList = new List<GameObject>();
	private List<GameObject> _footpassangersSpawnPointsList = new List<GameObject>();


	[ContextMenu("PlaceSpawnPoints")]
	private void PlaceSpawnPoints()
	{
		// FindObjectsOfType returns only active objects. The layer-16 ones are collected so they
		// can be hidden during placement and restored at the end.
		Collider[] colliders = (Collider[])Object.FindObjectsOfType(typeof(Collider));
		List<GameObject> buildings = new List<GameObject>();
		foreach (Collider n in colliders)
		{
			if (n.gameObject.layer == 16)
			{
				buildings.Add(n.gameObject);
			}
		}
		// While these objects are inactive, their colliders take no part in the raycasts and
		// overlap tests below.
		SetActiveGameObjects(buildings, false);
		// Spawn points go first. Their colliders are removed before waypoints are placed, so they
		// cannot block waypoint rays.
		PlaceFootPassangerAndCarSpawnPoints();
		PlaceWaypoints();
		// These counts cover every active object of each type in the scene, not just the lists.
		Debug.Log(string.Format("The number of footpassangerSpawnPoints is {0}", FindObjectsOfType<Peshehod_mark>().Length));
		Debug.Log(string.Format("The number of carSpawnPlaces is {0}", FindObjectsOfType<CarSpawnPlace>().Length));
		Debug.Log(string.Format("The number of waypoints is {0}", FindObjectsOfType<CarWayPoint>().Length));
		// Only the CarSpawnPlace component is removed here. The car spawn objects themselves stay
		// in the scene.
		foreach (GameObject gameObject in _carSpawnPlacesList)
		{
			if (gameObject != null)
			{
				DestroyImmediate(gameObject.GetComponent<CarSpawnPlace>());
			}
		}
		SetActiveGameObjects(buildings, true);
	}

	private void SetActiveGameObjects(List<GameObject> listToActivate, bool activate)
	{
		foreach (GameObject gameObject in listToActivate)
		{
			gameObject.SetActive(activate);
		}
	}

	private void PlaceWaypoints()
	{
		this._roadsMesh = this._roads.GetComponent<MeshFilter>().sharedMesh;
		this._meshTriangles = new Triangle[this._roadsMesh.triangles.Length / 3];
		for (int i = 0; i < this._roadsMesh.triangles.Length / 3; i++)
		{
			// TransformVector applies rotation and scale, and adding the position gives world
			// coordinates. Each group of three indices forms one triangle.
			this._meshTriangles[i] = new Triangle(this._roads.transform.TransformVector(this._roadsMesh.vertices[this._roadsMesh.triangles[i * 3]]) + this._roads.transform.position, this._roads.transform.TransformVector(this._roadsMesh.vertices[this._roadsMesh.triangles[i * 3 + 1]]) + this._roads.transform.position, this._roads.transform.TransformVector(this._roadsMesh.vertices[this._roadsMesh.triangles[i * 3 + 2]]) + this._roads.transform.position);
		}
		this._waypointList = new List<GameObject>();
		foreach (Triangle triangle in this._meshTriangles)
		{
			// With the defaults, a triangle needs a shortest side over 13.6 and a longest side
			// over 21.
			if (triangle.MinSide.sideLength > this._roadWidth - 1f && triangle.MaxSide.sideLength > this._roadLength + 1f)
			{
				Vector3 sideVector = triangle.MinSide.secondPoint - triangle.MinSide.firstPoint;
				Vector3 sideVector2 = triangle.MinSide.secondPoint - triangle.MinSide.firstPoint;
				// Two candidates are placed on the shortest side, measured from its firstPoint, at
				// 0.8/3 and 2.2/3 of its length. These are mirror positions about its midpoint.
				// For a 14.6 side they sit at about 3.89 and 10.71. A ray from 50 above, 100 long
				// against mask 16, skips a spot where it hits anything.
				if (!Physics.Raycast(triangle.MinSide.firstPoint + sideVector * 0.8f / 3f + Vector3.up * 50f, Vector3.down, 100f, 16))
				{
					// The object is raised by half its prefab's x scale.
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this._trafficWayPointPrefab, triangle.MinSide.firstPoint + sideVector * 0.8f / 3f + 0.5f * Vector3.up * this._trafficWayPointPrefab.transform.lossyScale.x, Quaternion.identity);
					gameObject.transform.SetParent(this._waypointsContainer.transform);
					gameObject.name = string.Format("trafficWayPoint{0}", gameObject.transform.localPosition);
					this._waypointList.Add(gameObject);
				}
				if (!Physics.Raycast(triangle.MinSide.firstPoint + sideVector2 * 2.2f / 3f + Vector3.up * 50f, Vector3.down, 100f, 16))
				{
					GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this._trafficWayPointPrefab, triangle.MinSide.firstPoint + sideVector2 * 2.2f / 3f + 0.5f * Vector3.up * this._trafficWayPointPrefab.transform.lossyScale.x, Quaternion.identity);
					gameObject2.transform.SetParent(this._waypointsContainer.transform);
					gameObject2.name = string.Format("trafficWayPoint{0}", gameObject2.transform.localPosition);
					this._waypointList.Add(gameObject2);
				}
			}
		}
		// Order matters. Marking needs every waypoint placed, linking reads the marks, reduction
		// reads the links, and every step queries waypoint colliders, so the colliders go last.
		this.MarkWaypoints();
		this.LinkWaypoints();
		for (int j = 0; j < this._waypointsReductionScale; j++)
		{
			this.ReductWayPoints();
		}
		this.RemoveColliders(this._waypointList);
	}

	private void MarkWaypoints()
	{
		foreach (GameObject gameObject in this._waypointList)
		{
			// The sphere should catch exactly this waypoint and its partner from the same
			// triangle. Partners are 1.4/3 of the side apart, about 6.81 for a 14.6 side. The
			// radius is 14.6·1.4/3 ≈ 6.81 minus half the prefab scale.
			Collider[] array = Physics.OverlapSphere(gameObject.transform.position, this._roadWidth * 1.4f / 3f - 0.5f * this._trafficWayPointPrefab.transform.transform.lossyScale.x, 16);
			if (array.Length == 2)
			{
				GameObject gameObject2 = (!array[0].gameObject.Equals(gameObject)) ? array[0].gameObject : array[1].gameObject;
				// Each pair is visited from both sides. Only the visit from the waypoint with the
				// larger z (or larger x), by more than 0.01, assigns marks. A pair that differs in
				// both axes gets the z marks, because the first mark written is kept.
				if (gameObject.transform.position.z - gameObject2.transform.position.z > 0.01f)
				{
					this.MarkWaypoint(gameObject, CarWayPoint.Mark.upper, false);
					this.MarkWaypoint(gameObject2, CarWayPoint.Mark.down, false);
				}
				if (gameObject.transform.position.x - gameObject2.transform.position.x > 0.01f)
				{
					this.MarkWaypoint(gameObject, CarWayPoint.Mark.right, false);
					this.MarkWaypoint(gameObject2, CarWayPoint.Mark.left, false);
				}
			}
			else
			{
				// Any waypoint that did not find exactly one partner keeps its current mark and is
				// logged.
				Debug.Log(string.Format("false, {0} nearest colliders in position {1}", array.Length, gameObject.transform.localPosition));
			}
		}
	}

	private void MarkWaypoint(GameObject waypoint, CarWayPoint.Mark mark, bool rewriteMarks = false)
	{
		// Marks are write-once unless rewriteMarks is set, and every caller passes false.
		if (waypoint.GetComponent<CarWayPoint>().mark == CarWayPoint.Mark.none || rewriteMarks)
		{
			waypoint.GetComponent<CarWayPoint>().mark = mark;
		}
	}

	/// <summary>
	/// Each marked waypoint casts two diagonal rays and one straight ray, each roadLength·6/4 long,
	/// and links to the first collider each ray hits. If the straight ray misses and no link exists
	/// yet, one perpendicular fallback ray is cast. Waypoints still marked none are left unlinked.
	/// A ray starting inside the waypoint's own collider does not report that collider.
	/// </summary>
	private void LinkWaypoints()
	{
		foreach (GameObject g in _waypointList)
		{
			switch (g.GetComponent<CarWayPoint>().mark)
			{
			case CarWayPoint.Mark.upper:
			{
				RaycastHit raycastHit;
				Physics.Raycast(g.transform.position, new Vector3(-1f, 0f, 1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				var collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, new Vector3(-1f, 0f, -1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, Vector3.left, out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				else if (g.GetComponent<CarWayPoint>().list_otm.Count == 0)
				{
					// list_otm is empty here only if neither diagonal ray produced a link and none
					// existed before.
					Physics.Raycast(g.transform.position, Vector3.back, out raycastHit, this._roadLength * 6f / 4f, 16);
					collider = raycastHit.collider;
					if (collider != null)
					{
						this.LinkTwoWaypoints(g, collider.gameObject);
					}
				}
				break;
			}
			case CarWayPoint.Mark.down:
			{
				RaycastHit raycastHit;
				Physics.Raycast(g.transform.position, new Vector3(1f, 0f, 1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				var collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, new Vector3(1f, 0f, -1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, Vector3.right, out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				else if (g.GetComponent<CarWayPoint>().list_otm.Count == 0)
				{
					// Fallback for down: forward, used when the right ray and both diagonals found
					// nothing.
					Physics.Raycast(g.transform.position, Vector3.forward, out raycastHit, this._roadLength * 6f / 4f, 16);
					collider = raycastHit.collider;
					if (collider != null)
					{
						this.LinkTwoWaypoints(g, collider.gameObject);
					}
				}
				break;
			}
			case CarWayPoint.Mark.left:
			{
				RaycastHit raycastHit;
				Physics.Raycast(g.transform.position, new Vector3(-1f, 0f, -1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				var collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, new Vector3(1f, 0f, -1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, Vector3.back, out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				else if (g.GetComponent<CarWayPoint>().list_otm.Count == 0)
				{
					// Fallback for left: right, used when the back ray and both diagonals found
					// nothing.
					Physics.Raycast(g.transform.position, Vector3.right, out raycastHit, this._roadLength * 6f / 4f, 16);
					collider = raycastHit.collider;
					if (collider != null)
					{
						this.LinkTwoWaypoints(g, collider.gameObject);
					}
				}
				break;
			}
			case CarWayPoint.Mark.right:
			{
				RaycastHit raycastHit;
				Physics.Raycast(g.transform.position, new Vector3(-1f, 0f, 1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				var collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, new Vector3(1f, 0f, 1f), out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				Physics.Raycast(g.transform.position, Vector3.forward, out raycastHit, this._roadLength * 6f / 4f, 16);
				collider = raycastHit.collider;
				if (collider != null)
				{
					this.LinkTwoWaypoints(g, collider.gameObject);
				}
				else if (g.GetComponent<CarWayPoint>().list_otm.Count == 0)
				{
					// Fallback for right: left, used when the forward ray and both diagonals found
					// nothing.
					Physics.Raycast(g.transform.position, Vector3.left, out raycastHit, this._roadLength * 6f / 4f, 16);
					collider = raycastHit.collider;
					if (collider != null)
					{
						this.LinkTwoWaypoints(g, collider.gameObject);
					}
				}
				break;
			}
			}
		}
	}

	/// <summary>
	/// Skips entries already destroyed, for example by reduction or thinning.
	/// </summary>
	private void RemoveColliders(List<GameObject> toRemove)
	{
		foreach (GameObject gameObject in toRemove)
		{
			if (gameObject != null)
			{
				DestroyImmediate(gameObject.GetComponent<Collider>());
			}
		}
	}

	/// <summary>
	/// Adds a directed edge form→to and the matching back-reference in to._previousWaypoints.
	/// Repeated calls for the same pair add nothing. Both objects must carry CarWayPoint.
	/// </summary>
	private void LinkTwoWaypoints(GameObject form, GameObject to)
	{
		if (!form.GetComponent<CarWayPoint>().list_otm.Contains(to.GetComponent<CarWayPoint>()))
		{
			form.GetComponent<CarWayPoint>().list_otm.Add(to.GetComponent<CarWayPoint>());
			if (!to.GetComponent<CarWayPoint>()._previousWaypoints.Contains(form.GetComponent<CarWayPoint>()))
			{
				to.GetComponent<CarWayPoint>()._previousWaypoints.Add(form.GetComponent<CarWayPoint>());
			}
		}
	}

	/// <summary>
	/// Removes a waypoint with exactly one incoming and one outgoing edge when all three share x,
	/// or all three share z, within 0.1. The previous waypoint is then pointed straight at the
	/// next. For example, with prev (5,0), this (5,20) and next (5,40), this point is destroyed and
	/// prev links to next. Destroyed entries stay in the list and read as null.
	/// </summary>
	private void ReductWayPoints()
	{
		for (int i = 0; i < this._waypointList.Count; i++)
		{
			if (this._waypointList[i] != null)
			{
				CarWayPoint component = this._waypointList[i].GetComponent<CarWayPoint>();
				if (component.list_otm.Count == 1 && component._previousWaypoints.Count == 1 && ((Mathf.Abs(component.transform.position.x - component.list_otm[0].transform.position.x) < 0.1f && Mathf.Abs(component.transform.position.x - component._previousWaypoints[0].transform.position.x) < 0.1f) || (Mathf.Abs(component.transform.position.z - component.list_otm[0].transform.position.z) < 0.1f && Mathf.Abs(component.transform.position.z - component._previousWaypoints[0].transform.position.z) < 0.1f)))
				{
					// Rewiring happens before destruction, while both neighbour references are
					// still valid.
					component._previousWaypoints[0].list_otm.Remove(component);
					component._previousWaypoints[0].list_otm.Add(component.list_otm[0]);
					component.list_otm[0]._previousWaypoints.Remove(component);
					component.list_otm[0]._previousWaypoints.Add(component._previousWaypoints[0]);
					DestroyImmediate(component.gameObject);
				}
			}
		}
	}

	private void RefreshWayPoints()
	{
	}

	private void PlaceFootPassangerAndCarSpawnPoints()
	{
		this._sidewalksMesh = this._sideWalks.GetComponent<MeshFilter>().sharedMesh;
		this._sidewalksMeshTriangles = new Triangle[this._sidewalksMesh.triangles.Length / 3];
		for (int i = 0; i < this._sidewalksMesh.triangles.Length / 3; i++)
		{
			this._sidewalksMeshTriangles[i] = new Triangle(this._sideWalks.transform.TransformVector(this._sidewalksMesh.vertices[this._sidewalksMesh.triangles[i * 3]]) + this._sideWalks.transform.position, this._sideWalks.transform.TransformVector(this._sidewalksMesh.vertices[this._sidewalksMesh.triangles[i * 3 + 1]]) + this._sideWalks.transform.position, this._sideWalks.transform.TransformVector(this._sidewalksMesh.vertices[this._sidewalksMesh.triangles[i * 3 + 2]]) + this._sideWalks.transform.position);
		}
		this._carSpawnPlacesList = new List<GameObject>();
		this._footpassangersSpawnPointsList = new List<GameObject>();
		foreach (Triangle triangle in this._sidewalksMeshTriangles)
		{
			// A sidewalk triangle whose longest side is between 14 and 23 gets a pedestrian point
			// at that side's midpoint. A side over 23 gets a car spawn point instead. A side of
			// exactly 23 gets neither.
			if (triangle.MaxSide.sideLength > 14f && triangle.MaxSide.sideLength < 23f)
			{
				Vector3 sideVector = triangle.MaxSide.secondPoint - triangle.MaxSide.firstPoint;
				// This ray has no mask. It starts 1000 above and stops 0.01 above the midpoint, so
				// any collider above the spot skips it.
				if (!Physics.Raycast(triangle.MaxSide.firstPoint + sideVector * 0.5f + Vector3.up * 1000f, Vector3.down, 999.99f))
				{
					GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(_footpassangerSpawnPlacePrefab, triangle.MaxSide.firstPoint + sideVector * 0.5f + 0.5f * Vector3.up * this._footpassangerSpawnPlacePrefab.transform.lossyScale.x, Quaternion.identity);
					gameObject.transform.SetParent(this._footpassangerSpawnPointsContainer.transform);
					gameObject.name = string.Format("footpassangerSpawnPoint{0}", gameObject.transform.localPosition);
					this._footpassangersSpawnPointsList.Add(gameObject);
				}
			}
			if (triangle.MaxSide.sideLength > 23f)
			{
				Vector3 sideVector2 = triangle.MaxSide.secondPoint - triangle.MaxSide.firstPoint;
				if (!Physics.Raycast(triangle.MaxSide.firstPoint + sideVector2 * 0.5f + Vector3.up * 1000f, Vector3.down, 999.99f))
				{
					// Car spawns are raised by half their prefab's y scale, while pedestrian
					// points use half of x.
					GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(_carSpawnPlacePrefab, triangle.MaxSide.firstPoint + sideVector2 * 0.5f + 0.5f * Vector3.up * this._carSpawnPlacePrefab.transform.lossyScale.y, Quaternion.identity);
					gameObject2.transform.SetParent(this._carPlacesContainer.transform);
					gameObject2.name = string.Format("carSpawnPoint{0}", gameObject2.transform.localPosition);
					this._carSpawnPlacesList.Add(gameObject2);
				}
			}
		}
		// Pedestrian points are hidden so the 40-radius car thinning cannot destroy them. Car
		// colliders are removed before pedestrian thinning, so car points are not touched by it.
		this.SetActiveGameObjects(this._footpassangersSpawnPointsList, false);
		this._carSpawnPlacesList = this.ReduceSpawnPoinCount(this._carSpawnPlacesList, this._carPlacesReductionScale);
		this.RemoveColliders(this._carSpawnPlacesList);
		this.SetActiveGameObjects(this._footpassangersSpawnPointsList, true);
		this._footpassangersSpawnPointsList = this.ReduceSpawnPoinCount(this._footpassangersSpawnPointsList, this._footpassangerSpawnPointsReductionScale);
		this.RemoveColliders(this._footpassangersSpawnPointsList);
	}

	/// <summary>
	/// Greedy thinning in list order. Each surviving point destroys the object of every other
	/// collider matched by mask 16 within the radius. Later entries destroyed this way read as null
	/// and are skipped. For example, with A and B 10 apart, C 50 away and a radius of 20, A and C
	/// survive and B is destroyed.
	/// </summary>
	private List<GameObject> ReduceSpawnPoinCount(List<GameObject> initialSpawnPointList, float reduceRadius)
	{
		List<GameObject> list = new List<GameObject>();
		for (int i = 0; i < initialSpawnPointList.Count; i++)
		{
			if (initialSpawnPointList[i] != null)
			{
				Collider[] array = Physics.OverlapSphere(initialSpawnPointList[i].transform.position, reduceRadius, 16);
				foreach (var collider in array)
				{
					// The point's own collider is excluded so it survives its own query.
					if (!collider.Equals(initialSpawnPointList[i].GetComponent<Collider>()))
					{
						UnityEngine.Object.DestroyImmediate(collider.gameObject);
					}
				}
				list.Add(initialSpawnPointList[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Removes only objects from the most recent run, because the placement methods replace these
	/// lists. The lists themselves are not emptied.
	/// </summary>
	[ContextMenu("ClearWaypoints")]
	private void ClearWaypoints()
	{
		foreach (GameObject gameObject in this._waypointList)
		{
			if (gameObject != null)
			{
				UnityEngine.Object.DestroyImmediate(gameObject);
			}
		}
		foreach (GameObject gameObject2 in this._carSpawnPlacesList)
		{
			if (gameObject2 != null)
			{
				UnityEngine.Object.DestroyImmediate(gameObject2);
			}
		}
		foreach (GameObject gameObject3 in this._footpassangersSpawnPointsList)
		{
			if (gameObject3 != null)
			{
				UnityEngine.Object.DestroyImmediate(gameObject3);
			}
		}
	}

	/// <summary>
	/// Stores three world-space vertices and the sides a→b, b→c and c→a, then caches the shortest
	/// and longest side. The comparisons are strict, so on a tie the earlier side wins. For sides
	/// of length 3, 4 and 5, MinSide is a→b.
	/// </summary>
	private class Triangle
	{
		public Vector3[] verticies = new Vector3[3];
		private Side _minSide;
		private Side _maxSide;
		private Side[] _sides = new Side[3];

		public Triangle(Vector3 a, Vector3 b, Vector3 c)
		{
			this.verticies = new Vector3[]
			{
				a,
				b,
				c
			};
			this._sides[0] = new Side(a, b);
			this._sides[1] = new Side(b, c);
			this._sides[2] = new Side(c, a);
			this._minSide = this.FindMinSide(this._sides);
			this._maxSide = this.FindMaxSide(this._sides);
		}

		private Side FindMinSide(params Side[] sides)
		{
			Side side = sides[0];
			foreach (Side side2 in sides)
			{
				if (side2 < side)
				{
					side = side2;
				}
			}
			return side;
		}

		private Side FindMaxSide(params Side[] sides)
		{
			Side side = sides[0];
			foreach (Side side2 in sides)
			{
				if (side2 > side)
				{
					side = side2;
				}
			}
			return side;
		}

		public Side MinSide
		{
			get
			{
				return this._minSide;
			}
		}

		public Side MaxSide
		{
			get
			{
				return this._maxSide;
			}
		}

		/// <summary>
		/// Keeps its endpoints in the order given, so offsets measured from firstPoint depend on
		/// the triangle's winding.
		/// </summary>
		public class Side
		{
			public float sideLength;
			public Vector3 firstPoint = Vector3.zero;
			public Vector3 secondPoint = Vector3.zero;

			public Side(Vector3 firstPoint, Vector3 secondPoint)
			{
				this.firstPoint = firstPoint;
				this.secondPoint = secondPoint;
				this.sideLength = (firstPoint - secondPoint).magnitude;
			}

			/// <summary>
			/// Compares lengths only. Equality stays reference-based because == is not overloaded.
			/// </summary>
			public static bool operator <(Side side1, Side side2)
			{
				return (side1.sideLength < side2.sideLength) ? true : false;
			}

			public static bool operator >(Side side1, Side side2)
			{
				return (side1.sideLength > side2.sideLength) ? true : false;
			}
		}
	}
}
