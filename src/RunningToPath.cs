/*
 * Steps an index through path's children. Start aims the character at child 0, and Update measures
 * the flat distance to the current child and advances when it is reached. After the last child the
 * index moves past the end, so Update stops and the end event fires only once. OnEnable sends the
 * current target again when the component comes back.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Sends its AICharacter along the children of path in order; reaching the last one raises
/// onEnterEndPoint once.
/// </summary>
public class RunningToPath : MonoBehaviour
{
    [Serializable]
    public class PointEvent : UnityEvent<Transform> { }

    public Transform path;
    public float reachDistance = 1f;
    public PointEvent onEnterEndPoint = new PointEvent();

    private AICharacter _aiCharacter;
    /// <summary>
    /// A value of -1 means not started, and path.childCount means finished.
    /// </summary>
    private int _index = -1;

    void Start()
    {
        _aiCharacter = GetComponent<AICharacter>();
        NextPoint();
    }

    void OnEnable()
    {
        // Skipped on the first enable, which runs before Start has found the AICharacter and set
        // the index.
        if (_aiCharacter && _index >= 0 && _index < path.childCount)
            _aiCharacter.Follow(path.GetChild(_index));
    }

    void Update()
    {
        if (_index < 0 || _index >= path.childCount)
            return;
        Transform point = path.GetChild(_index);
        Vector3 delta = point.position - transform.position;
        // Height is ignored, so a point a step above or below still counts once it is within
        // reachDistance across the ground.
        delta.y = 0;
        if (delta.magnitude <= reachDistance)
        {
            if (_index == path.childCount - 1)
            {
                // Moving past the last index is what stops later frames from firing the event
                // again.
                _index++;
                _aiCharacter.Stop();
                onEnterEndPoint.Invoke(point);
            }
            else
                NextPoint();
        }
    }

    private void NextPoint()
    {
        _index++;
        // With an empty path the index becomes 0, which equals childCount, so the character is
        // never sent and the event never fires.
        if (_index < path.childCount)
            _aiCharacter.Follow(path.GetChild(_index));
    }
}
