/*
 * Keeps up to limit objects alive around the main camera, placing new ones at hidden points near
 * the navigation mesh edge and removing far ones. StartGenerate runs the SpawnObjects coroutine.
 * Each cycle it calls DestroyFarObjects, then for each free slot asks GetSpawnPoint for a point
 * and SpawnNewObject for an object, and drops that object onto the ground with Align.
 * GetSpawnPoint accepts a point only if CheckVisibility and CheckSpaceIsFree pass. Objects come
 * from pollObjects, a pool keyed by prefab index that reuses inactive instances, and
 * spawnedObjects tracks the ones counted against limit.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

public class Generator : MonoBehaviour
{
    public int limit = 7;						// a maximum number of objects that generator allows to exist simultaniously
	public float spawnDistance = 80f;			// a maximum distance from generator to object (and from the camera too)
	private float spawnInterval = 0.5f;			// framerate of generator - checks the objects situation to make a decision to spawn a new object

    /// <summary>
    /// Spawn candidates, picked uniformly at random; each prefab's index is also its pool key in
    /// pollObjects, and the array must not be empty when spawning.
    /// </summary>
    public Transform[] prefabs;
    public float destroyDistance;
    public bool enableOnStart;

    private List<Transform> spawnPoints = new List<Transform>();
    /// <summary>
    /// Objects counted against limit; entries destroyed or deactivated elsewhere are dropped on the
    /// next DestroyFarObjects pass, which frees their slots.
    /// </summary>
    private List<Transform> spawnedObjects = new List<Transform>();

    /// <summary>
    /// Handle of the running SpawnObjects coroutine, or null when stopped; StartGenerate uses it so
    /// that only one loop runs at a time.
    /// </summary>
    private Coroutine spawnRoutine;

    /// <summary>
    /// Strips the MeshRenderers from the generator and its child markers so they don't render
    /// during play, then starts generation if enableOnStart is set.
    /// </summary>
    protected virtual void Start()
    {
        // Воно має бути видимим у Scene лише
        if (GetComponent<MeshRenderer>() != null)
        {
            Destroy(GetComponent<MeshRenderer>());
        }

        spawnPoints.AddRange(GetComponentsInChildren<Transform>());
        // GetComponentsInChildren also returns this object's own transform, so it is removed to
        // leave only the child points.
        spawnPoints.Remove(transform);

        foreach (Transform spawn in spawnPoints)
        {
            if (spawn.GetComponent<MeshRenderer>() != null)
            {
                Destroy(spawn.GetComponent<MeshRenderer>());
            }
        }

        if (enableOnStart)
        {
            StartGenerate();
        }
    }

    /// <summary>
    /// Endless spawn cycle that ends only through StopCoroutine or when the object is deactivated.
    /// With limit 7 and 4 live objects, a cycle makes three spawn attempts 0.1 s apart, then pauses
    /// 0.5 s, so it takes about 0.8 s.
    /// </summary>
    protected virtual IEnumerator SpawnObjects()
    {
        while (true)
        {
            DestroyFarObjects();

            //At first we need to find out how many objects that we need to spawn
            if (spawnedObjects.Count < limit)
            {
                yield return null; // it means STOP AND WAIT YOU PROGRAM
            }
            //Calculate number of objects that have to spawn on this frame
            int spawnCount = limit - spawnedObjects.Count;
            // spawnCount is fixed before the loop, so a failed attempt leaves its slot for the
            // next cycle instead of retrying; a count of zero or less skips the loop.
            for (int i = 0; i < spawnCount; i++)
            {
                //Going to spawn new objects
                Transform spawnPoint = null;
                // Each call builds at most one candidate point, so one attempt yields at most one
                // object.
                if (GetSpawnPoint(Camera.main, spawnDistance, out spawnPoint))
                {
                    bool isInstance;
                    // The point is a temporary object destroyed 0.2 s after GetSpawnPoint, so its
                    // pose has to be copied here, before the 0.1 s wait below.
                    var objForTransform = SpawnNewObject(spawnPoint, out isInstance);
                    Vector3 newPosition = objForTransform.position;
                    // Snaps the object down onto any surface within 3 units below it; if nothing
                    // is hit, it stays at the spawn point height.
                    if (Align(objForTransform, out newPosition))
                    {
                        objForTransform.position = newPosition;
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
            yield return new WaitForSeconds(spawnInterval);
        }
    }

    /// <summary>
    /// Prunes spawnedObjects: missing or inactive entries are only forgotten, while live ones
    /// farther than spawnDistance from the main camera are destroyed. It does nothing while there
    /// is no main camera.
    /// </summary>
    private void DestroyFarObjects()
    {
        if (Camera.main == null)
        {
            return;
        }
        for (int i = 0; i < spawnedObjects.Count; i++)
        {
            if (spawnedObjects[i] == null || !spawnedObjects[i].gameObject.activeSelf)
            {
                spawnedObjects.RemoveAt(i);
                // Stepping i back after RemoveAt revisits the index the next element slid into, so
                // no entry is skipped.
                i--;
                continue;
            }
            var distance = Vector3.Distance(spawnedObjects[i].position, Camera.main.transform.position);
            if (distance > spawnDistance)
            {
                // The destroyed object still sits in its pollObjects list; GetFirstInactiveObject
                // passes over it through Unity's null check on destroyed objects.
                Destroy(spawnedObjects[i].gameObject);
                spawnedObjects.RemoveAt(i);
                i--;
            }
        }
    }

    #region Poll Objects

    /// <summary>
    /// Pool keyed by prefab index. Each list holds every instance made for that prefab, active or
    /// not, and inactive ones are handed out again before new ones are made.
    /// </summary>
    public Dictionary<int, List<Transform>> pollObjects = new Dictionary<int, List<Transform>>();

    /// <summary>
    /// Returns an instance for idObject: first an inactive pooled one, reset to dataObject's pose
    /// and reactivated, otherwise a new instance added to the pool. isInstance tells the caller
    /// whether a new object was created. Creation and reset both go through dataObject's delegates,
    /// so a subclass can change how they work.
    /// </summary>
    public Transform GetObject(int idObject, DataObject dataObject, out bool isInstance)
    {
        isInstance = false;

        if (pollObjects.ContainsKey(idObject))
        {
            List<Transform> listObjects = pollObjects[idObject];
            Transform firstInactiveObject = GetFirstInactiveObject(listObjects);

            // The reset runs before SetActive(true), so the object is already at its new pose when
            // it becomes active.
            if (firstInactiveObject)
            {
                dataObject.functionResetGameObect(dataObject, firstInactiveObject.gameObject);
                firstInactiveObject.gameObject.SetActive(true);
                return firstInactiveObject;
            }
            else
            {
                var instance = dataObject.functionInstanceGameObect(dataObject);
                listObjects.Add(instance);
                dataObject.functionResetGameObect(dataObject, instance.gameObject);
                isInstance = true;
                return instance;
            }
        }
        else
        {
            // The first request for a key creates its list together with the first instance.
            pollObjects[idObject] = new List<Transform>();
            var instance = dataObject.functionInstanceGameObect(dataObject);
            pollObjects[idObject].Add(instance);
            dataObject.functionResetGameObect(dataObject, instance.gameObject);
            instance.gameObject.SetActive(true);
            isInstance = true;
            return instance;
        }
    }

    /// <summary>
    /// Linear scan for the first entry that still exists and is inactive; it returns null when all
    /// are active or destroyed, which makes GetObject instantiate.
    /// </summary>
    private Transform GetFirstInactiveObject(List<Transform> listTransform)
    {
        foreach (Transform transform in listTransform)
        {
            if (transform && transform.gameObject && !transform.gameObject.activeSelf)
            {
                return transform;
            }
        }
        return null;
    }

    public delegate Transform DelegateInstanceGameObect(DataObject dataObject);

    /// <summary>
    /// Default creation delegate: instantiates the prefab at dataObject's pose, and GetObject adds
    /// the result to the pool.
    /// </summary>
    private Transform FunctionInstanceGameObect(DataObject dataObject)
    {
        return Instantiate(dataObject.prefab, dataObject.position, dataObject.rotation);
    }

    public delegate void DelegateResetGameObect(DataObject dataObject, GameObject spawnedGameObject);

    /// <summary>
    /// Default reset delegate, also applied to fresh instances; an override can restore other state
    /// when a pooled object is reused.
    /// </summary>
    protected virtual void FunctionResetGameObect(DataObject dataObject, GameObject spawnedGameObject)
    {
        spawnedGameObject.transform.position = dataObject.position;
        spawnedGameObject.transform.rotation = dataObject.rotation;
    }

    /// <summary>
    /// Picks a random prefab, fetches an instance at the given pose from the pool and counts it
    /// against limit.
    /// </summary>
    protected virtual Transform SpawnNewObject(Vector3 position, Quaternion rotation, out bool isInstance)
    {
        int randomIndex = UnityEngine.Random.Range(0, prefabs.Length);

        DataObject dataObject;
        dataObject.functionInstanceGameObect = FunctionInstanceGameObect;
        dataObject.functionResetGameObect = FunctionResetGameObect;
        dataObject.position = position;
        dataObject.prefab = prefabs[randomIndex];
        dataObject.rotation = rotation;
        Transform pollGeneratedGameObject = GetObject(randomIndex, dataObject, out isInstance);
        spawnedObjects.Add(pollGeneratedGameObject);
        return pollGeneratedGameObject;
    }

    /// <summary>
    /// Same as the position overload, but reads the pose from a point Transform at once, so a
    /// short-lived point works.
    /// </summary>
    protected virtual Transform SpawnNewObject(Transform point, out bool isInstance)
    {
        int randomIndex = UnityEngine.Random.Range(0, prefabs.Length);

        DataObject dataObject;
        dataObject.functionInstanceGameObect = FunctionInstanceGameObect;
        dataObject.functionResetGameObect = FunctionResetGameObect;
        dataObject.position = point.position;
        dataObject.prefab = prefabs[randomIndex];
        dataObject.rotation = point.rotation;
        Transform pollGeneratedGameObject = GetObject(randomIndex, dataObject, out isInstance);
        spawnedObjects.Add(pollGeneratedGameObject);
        return pollGeneratedGameObject;
    }

    /// <summary>
    /// Request handed to GetObject: which prefab, where to place it, and the two callbacks used to
    /// create and reset instances.
    /// </summary>
    public struct DataObject
    {
        public Transform prefab; //For example, all game objects around car are cubes so i don't need for another prefabs
        public Vector3 position;
        public Quaternion rotation;
        public DelegateInstanceGameObect functionInstanceGameObect;
        public DelegateResetGameObect functionResetGameObect;
    }

    /// <summary>
    /// Fills the pool ahead of time. Every object is created while active and deactivated only
    /// after the loops, so GetObject can't hand back one made earlier in the same call. The objects
    /// stay in spawnedObjects until the next DestroyFarObjects pass drops them as inactive.
    /// </summary>
    public void SpawnAndHideAllObjects(Transform[] prefabs)
    {
        List<GameObject> listGameObjects = new List<GameObject>();
        bool isInstance = false;
        for (int id = 0; id < prefabs.Length; id++)
        {
            for (int i = 0; i < limit; i++)
            {
                DataObject dataObject;
                dataObject.functionInstanceGameObect = FunctionInstanceGameObect;
                dataObject.functionResetGameObect = FunctionResetGameObect;
                dataObject.position = Vector3.zero;
                dataObject.prefab = prefabs[id];
                dataObject.rotation = Quaternion.identity;
                Transform pollGeneratedGameObject = GetObject(id, dataObject, out isInstance);
                spawnedObjects.Add(pollGeneratedGameObject);
                listGameObjects.Add(pollGeneratedGameObject.gameObject);
            }
        }
        foreach (GameObject objGame in listGameObjects)
        {
            objGame.SetActive(false);
        }
    }

    /// <summary>
    /// Like the point overload, but also returns the chosen prefab index through id, so the caller
    /// knows which prefab was used.
    /// </summary>
    protected virtual Transform SpawnNewObject(Transform point, out int id, out bool isInstance)
    {
        id = UnityEngine.Random.Range(0, prefabs.Length); //индекс

        DataObject dataObject;
        dataObject.functionInstanceGameObect = FunctionInstanceGameObect;
        dataObject.functionResetGameObect = FunctionResetGameObect;
        dataObject.position = point.position;
        dataObject.prefab = prefabs[id];
        dataObject.rotation = point.rotation;
        Transform pollGeneratedGameObject = GetObject(id, dataObject, out isInstance);
        spawnedObjects.Add(pollGeneratedGameObject);
        return pollGeneratedGameObject;
    }
    #endregion


    // With this constants the method gets the points on the NavMesh that are placed by visiting area masks (to compare with generators and that checks directly in generator)
    #region checking points on NavMesh by visiting agent area masks (because of some points could be placed not on active nav mesh surface)
    [SerializeField]
    private int _areaMask = 8;
    /// <summary>
    /// Sets how far the spawn point is pushed from the navmesh edge along the edge normal. It also
    /// sets the free-space check size: the default 3 gives a half-size of 2.5.
    /// </summary>
    [SerializeField]
    private float _distFromAreaEdge = 3f;                           // This is to prevent spawning game objects on act of sight of player
    #endregion

    /// <summary>
    /// GetSpawnPoint finds a free spawn point that human can't see. If there isn't any free spawn point the func returns false
    /// </summary>
    /// <param name="relativeTo">using to find a Transform components in... to calculate a distance</param>
    /// <param name="radius">find a distance</param>
    /// <param name="spawnPoint">a transform of spawn point (useful from player eyes position)</param>
    /// <returns></returns>
    protected bool GetSpawnPoint(Camera relativeTo, float radius, out Transform spawnPoint)
    {

        #region Preparation

        // Builds a single candidate: a point from
        // StaticDrivingByRoadsPathBuilder.GetPointOnNavMeshEdge around the spot spawnDistance
        // ahead of the main camera, moved _distFromAreaEdge along the edge normal. It returns true
        // only if that point lies within spawnDistance of relativeTo and passes CheckVisibility
        // and CheckSpaceIsFree.
        List<Transform> possibleSpawnPoints = new List<Transform>();
        spawnPoint = null;

        // Avoiding errors
        if (Camera.main == null)
        {
            return false;
        }

        // Getting the point on NavMesh area mask edge and creating anonymous gameobject with position and rotation of exact edge point for further working with it
        Vector3 newPos, newNorm;
        GameObject go = new GameObject();
        // The candidate is a throwaway GameObject destroyed after 0.2 s in every case, so callers
        // must read spawnPoint's pose right away.
        Destroy(go, 0.2f);
        if (StaticDrivingByRoadsPathBuilder.GetPointOnNavMeshEdge(Camera.main.transform.position + Camera.main.transform.forward * spawnDistance, spawnDistance, out newPos, out newNorm, _areaMask))
        {
            go.transform.position = newPos + newNorm * _distFromAreaEdge;
            // The point's right axis faces back against the edge normal, and a spawned object
            // takes this rotation.
            go.transform.right = -newNorm;
        }
        else
        {
            return false;
        }

        #endregion

        Transform currSpawnPoint = go.transform;

        //Checks whether the object out of the view of Camera
        if ((Vector3.Distance(relativeTo.transform.position, currSpawnPoint.position) < spawnDistance) && CheckVisibility(relativeTo, currSpawnPoint))
        {
            // The list holds at most this one point, so the random pick below always takes it.
            possibleSpawnPoints.Add(currSpawnPoint);
        }

        // If possible spawn points list is empty it seems like there aren't any possible spawn points and i'm returning false and null 
        if (possibleSpawnPoints.Count > 0)
        {
            // Getting random index
            spawnPoint = possibleSpawnPoints[UnityEngine.Random.Range(0, possibleSpawnPoints.Count)];
            // The free-space half-size comes from the edge offset: the default 3 gives 2.5.
            if (CheckSpaceIsFree(spawnPoint.position, Mathf.Abs(_distFromAreaEdge) - 0.5f))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// CheckSpaceIsFree checks if an area for spawn is free by creating boxes around spawn point and comparing (using raycast from up to bottom) height of each boxes. 
    /// Using NavMesh.SamplePosition() to check the NavMesh area around the point
    /// Using Physics.Raycast() to find or not other game objects
    /// </summary>
    /// <param name="point">this is a spawning position</param>
    /// <param name="cubeSize">this is a size of box around point</param>
    /// <returns></returns>
    protected bool CheckSpaceIsFree(Vector3 point, float cubeSize = 2.5f)
    {
        // Samples four corners at (±cubeSize, 0, ±cubeSize) around point; each loop starts at
        // -cubeSize and steps by 2·cubeSize, so it runs exactly twice. The space fails if any
        // corner is off the navmesh or on a different area mask, or if a short ray from above
        // point hits something. It also fails if the corner ground heights differ by more than
        // 0.3, or if a rigidbody collider lies within 10 units.
        float maxH = Mathf.NegativeInfinity;
        float minH = Mathf.Infinity;

        #region Checking nav mesh area is equal around box
        NavMeshHit hitInfo;
        // -1 marks that no mask has been recorded yet; the first corner's mask becomes the one
        // every other corner must match.
        int prevAreaMask = -1;
        #endregion

        RaycastHit hit;
        float currH;
        //пройтись по периметру куба (4стороны)
        for (float i = -cubeSize; i < cubeSize * 2; i += cubeSize * 2)
        {
            //пройтись внутри куба (4 кольца h)
            for (float j = -cubeSize; j < cubeSize * 2; j += cubeSize * 2)
            {
                var offset = new Vector3(i, 0, j);

                // Each corner must have navmesh within 1.5 units of it.
                if (NavMesh.SamplePosition(point + offset, out hitInfo, 1.5f, NavMesh.AllAreas))
                {
                    if (prevAreaMask < 0)
                    {
                        prevAreaMask = hitInfo.mask;
                    }
                    else if (prevAreaMask != hitInfo.mask)
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                //конфигурация луча, который пролетит
                Vector3 startPoint = point + Vector3.up;
                // Used only as a direction: the ray goes from one unit above point toward this
                // corner, for cubeSize units.
                Vector3 endPoint = new Vector3(i, 0, j);

                //Check space for another colliders on other game objecs (only static mesh and cars and human can be) that already have been rendered on the frame
                if (Physics.Raycast(startPoint, endPoint.normalized, cubeSize))
                {
                    return false;
                }


                // This ray starts 30 units above the corner and goes straight down, and
                // subtracting 30 from the hit distance gives the negated ground height relative to
                // point. Ground at point's height gives 0, and ground 0.5 higher gives -0.5.
                var startPoint2 = point + Vector3.up * 30 + new Vector3(i, 0, j);

                //checking each raycast if it touches anything
                if (Physics.Raycast(startPoint2, Vector3.down, out hit))
                {
                    currH = hit.distance - 30;
                    if (currH > maxH)
                    {
                        maxH = currH;
                    }
                    if (currH < minH)
                    {
                        minH = currH;
                    }
                }
                else //если не задевает ничего, считаем это плохим условием
                {
                    // A corner with nothing below it makes the range infinite, so the height check
                    // fails whatever the other corners hit.
                    minH = Mathf.NegativeInfinity;
                    maxH = Mathf.Infinity;
                }
            }
        }
        // Corner values of 0, -0.1, -0.2 and -0.5 span 0.5, which is over 0.3, so the space is
        // rejected as too uneven.
        if (maxH - minH > 0.3f) // divider
            return false;

        // This is to check do spawning pointer touches any another collider that spawned before
        Collider[] colliders = Physics.OverlapSphere(point, 10); // for 5 m3 it's enough. For 7 m3 it's 15, for 10 m3 it's 30
        if (colliders.Length == 0)
        {
            return true;
        }
        // Removes cache entries whose collider or rigidbody has been destroyed before they are
        // compared below.
        for (int i = listDataCollisions.Count - 1; i >= 0; i--)
        {
            if (listDataCollisions[i].key == null || listDataCollisions[i].value == null)
            {
                listDataCollisions.Remove(listDataCollisions[i]);
            }
        }

        // Any collider in the sphere that is already cached, or whose own object or root carries a
        // Rigidbody, rejects the point; colliders without a rigidbody are let through. Newly found
        // ones are cached, so later checks match them by collider alone.
        foreach (Collider col in colliders)
        {

            bool isHaveRigidbody = false;

            foreach (DataCollisions dataCollisions in listDataCollisions)
            {
                if (dataCollisions.key == col)
                {
                    isHaveRigidbody = true;
                    break;
                }
            }

            if (isHaveRigidbody)
            {
                return false;
            }

            Rigidbody r = col.GetComponent<Rigidbody>();
            if (r != null)
            {
                listDataCollisions.Add(new DataCollisions(col, r));
                return false;
            }
            r = col.transform.root.GetComponent<Rigidbody>();
            if (r != null)
            {
                listDataCollisions.Add(new DataCollisions(col, r));
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Colliders already found to belong to rigidbodies, pruned of destroyed entries on each
    /// CheckSpaceIsFree call.
    /// </summary>
    private List<DataCollisions> listDataCollisions = new List<DataCollisions>();

    private class DataCollisions
    {
        public Collider key;
        public Rigidbody value;

        public DataCollisions(Collider key, Rigidbody value)
        {
            this.key = key;
            this.value = value;
        }
    }

    /// <summary>
    /// The script checks if the object is out of a camera view and if it is not visible by camera (is covered with walls around the corner)
    /// returns true if a point can spawn new object
    /// </summary>
    /// <param name="cam">view of Camera.main</param>
    /// <param name="point">a transform component of spawning object</param>
    /// <returns>Returns true if a point can spawn new object</returns>
    protected bool CheckVisibility(Camera cam, Transform point)
    {
        // Accepts a point that is outside the viewport, or inside it but farther than half of
        // spawnDistance, or inside it with a non-trigger collider on the line from the camera.
        // With spawnDistance 80, a visible point 50 units away passes, while one 30 units away
        // passes only if the line is blocked.
        bool inViewPort = GTAUtility.TransformInViewport(point, cam);
        return (inViewPort && Vector3.Distance(cam.transform.position, point.position) > spawnDistance * 0.5f) || // spawn app or disapp far objects
            (inViewPort && (Physics.Linecast(cam.transform.position, point.position, Physics.AllLayers, // spawn or disapp objects that adjucent to the player
            QueryTriggerInteraction.Ignore))) || // and if they are visible
            (!inViewPort); // an object should be out of the camera view
    }

    /// <summary>
    /// Casts down up to 3 units from t: on a hit, newPosition is the hit point and the result is
    /// true; otherwise t's position is kept and the result is false. t itself is never moved here.
    /// </summary>
    protected bool Align(Transform t, out Vector3 newPosition)
    {
        newPosition = t.position;

        RaycastHit hit;
        //checking each raycast if it touches anything
        if (Physics.Raycast(t.position, Vector3.down, out hit, 3f))
        {
            newPosition = hit.point;
            return true;
        }

        return false;

    }

    /// <summary>
    /// Restarts generation, stopping any running loop first so that only one exists.
    /// </summary>
    public virtual void StartGenerate()
    {
        if (spawnRoutine != null)
        {
            StopCoroutine(spawnRoutine);
        }
        spawnRoutine = StartCoroutine(SpawnObjects());
    }
    public virtual void StopGenerate()
    {
        if (spawnRoutine != null)
        {
            StopCoroutine(spawnRoutine);
            spawnRoutine = null;
        }
    }
}
