/*
 * Lays out a trail of particle waypoints from this object's children and reveals it around the
 * player. On enable it can fill each gap between consecutive children with jittered, half-size
 * clones of the first child, and then it hides every child. Update waits until the Player-tagged
 * hero nears _startPoint. After that it keeps on-screen points within _visibleDistance emitting
 * and fires onClosePoint once at the last child.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class QuestTrackDown : MonoBehaviour
{
    const string _tagPlayer = "Player";

    [SerializeField] private Transform _startPoint;

    [SerializeField] private float _radomPositionDelta = 0.2f;
    [SerializeField] private bool _questFinishWithOnPoint = true;
    [SerializeField] private float _visibleDistance = 7f;
    [SerializeField] private float _closePathDistance = 1f;
    [SerializeField] private bool _fillPath = true;
    [SerializeField] private float _fillPointRange = 0.8f;

    private RunningToPath _runningToPath;

    private Transform _hero;
    private bool _isClosePoint = false;
    private bool _isCloseStartPoint = false;
    /// <summary>
    /// Invoked once with the last child when the hero first gets within _closePathDistance of it.
    /// </summary>
    public EventEnterPoint onClosePoint = new EventEnterPoint();

    [System.Serializable]
    public class EventEnterPoint : UnityEvent<Transform> { }

    private void Start()
    {
        // OnEnable runs before Start, so the hero is first found here.
        OnIDChange();
    }

    private void OnEnable()
    {
        GTAQuestSystem.OnQuestCompleted += QuestComplete;
        MainCharacter.StaticParams.onCharChanged += OnIDChange;
        List<Transform> allPoints = new List<Transform>();

        // Runs on every enable, over whatever children exist then, including points added by an
        // earlier enable.
        if (_fillPath)
        {
            // The first child is the template that every filled point is cloned from.
            Transform currentPoint = transform.GetChild(0);
            List<GameObject> newPoints = new List<GameObject>();
            // New points are parented only after this loop, so childCount covers just the original
            // points here.
            for (int i = 0; i < transform.childCount - 1; i++)
            {
                Transform point = transform.GetChild(i);
                Transform nextPoint = transform.GetChild(i + 1);
                allPoints.Add(transform.GetChild(i));
                allPoints.Add(transform.GetChild(i + 1));
                // j runs while j < length: 2 units at spacing 0.8 gives length 2.5 and clones at
                // 0, 0.8 and 1.6 units from point.
                float length = Vector3.Distance(nextPoint.position, point.position) / _fillPointRange;
                Ray newPointRay = new Ray(point.position, nextPoint.position - point.position);
                for (var j = 0; j < length; j++)
                {
                    Vector3 newPointPosition = newPointRay.GetPoint(j * _fillPointRange);
                    newPointPosition.x += Random.Range(-_radomPositionDelta, _radomPositionDelta);
                    newPointPosition.y += Random.Range(-_radomPositionDelta, _radomPositionDelta);
                    newPointPosition.z += Random.Range(-_radomPositionDelta, _radomPositionDelta);
                    GameObject newPoint = Instantiate(currentPoint.gameObject, newPointPosition, currentPoint.transform.rotation);
                    EllipsoidParticleEmitter emiter = newPoint.GetComponent<EllipsoidParticleEmitter>();
                    // Both emitter lines fetch the same component, halving its min and max
                    // particle size.
                    emiter.minSize = (emiter.minSize) / 2;
                    EllipsoidParticleEmitter emiter2 = newPoint.GetComponent<EllipsoidParticleEmitter>();
                    emiter2.maxSize = (emiter2.maxSize) / 2;
                    newPoints.Add(newPoint);
                    allPoints.Add(newPoint.transform);

                }
 
            }
            allPoints.Add(transform.GetChild(transform.childCount - 1));
            foreach (GameObject newPoint in newPoints)
            {
                newPoint.transform.SetParent(transform);
            }

            int countPoints = allPoints.Count;

            for (var i = 0; i < countPoints; i++)
            {
                allPoints[i].SetSiblingIndex(i);
            }

        }

        DisableAllPoints();


    }

    private void OnDisable()
    {
        GTAQuestSystem.OnQuestCompleted -= QuestComplete;
        MainCharacter.StaticParams.onCharChanged -= OnIDChange;
    }

    private void Update()
    {
        if (!_isCloseStartPoint)
        {

            // A squared distance of 1.25 means the hero must be within about 1.12 units.
            if ((_startPoint.position - _hero.position).sqrMagnitude <= 1.25F)
            {
                _isCloseStartPoint = true;
                _startPoint.gameObject.SetActive(false);
            }
        }
        if (!_isCloseStartPoint) { return; }
        int countChilds = transform.childCount;
        for (var i = 0; i < countChilds; i++)
        {
            Transform point = transform.GetChild(i);
            float currentSqrDistance = (point.position - _hero.position).sqrMagnitude;
            EllipsoidParticleEmitter emiter = point.GetComponent<EllipsoidParticleEmitter>();
            // Shown only if within _visibleDistance (compared squared) and inside the camera
            // viewport.
            if (currentSqrDistance <= _visibleDistance * _visibleDistance && IsVisiblePoint(point))
            {
                GameObject pointGO = point.gameObject;
                if (IsVisiblePoint(point))
                {
                    if (!pointGO.activeSelf)
                    {
                        pointGO.SetActive(true);
                    }
                    if (!emiter.emit)
                    {
                        emiter.emit = true;
                    }
                }
                // Only the last child counts as the path's end; _isClosePoint keeps this from
                // firing again.
                if (!_isClosePoint & (i == countChilds - 1) && currentSqrDistance <= _closePathDistance * _closePathDistance)
                {
                    _isClosePoint = true;
                    onClosePoint.Invoke(point);
                    if (_questFinishWithOnPoint)
                    {
                        // Completes whichever BaseQuest FindObjectOfType returns, passing true.
                        FindObjectOfType<BaseQuest>().Completed(true);
                    }
                }
            }
            else
            {
                GameObject pointGO = point.gameObject;
                // Out-of-range points stay active and only stop emitting; Update never hides them
                // again.
                if (pointGO.activeSelf)
                {
                    emiter.emit = false;
                }
            }

        }
    }

    private bool IsVisiblePoint(Transform point)
    {
        // Viewport x and y run from 0 to 1 across the screen and z > 0 is in front of Camera.main,
        // so true means strictly on screen.
        Vector3 viewportPoint = Camera.main.WorldToViewportPoint(point.position);
        if (viewportPoint.z > 0 && viewportPoint.x > 0 && viewportPoint.x < 1 && viewportPoint.y > 0 && viewportPoint.y < 1)
        {
            return true;
        }
        return false;
    }

    void OnIDChange()
    {
        // Requires an object tagged Player to exist when called.
        _hero = GameObject.FindGameObjectWithTag(_tagPlayer).transform;
    }

    private void QuestComplete(bool result)
    {
        Destroy(_runningToPath);
    }

    void DisableAllPoints()
    {
        int countChilds = transform.childCount;
        for (var i = 0; i < countChilds; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
