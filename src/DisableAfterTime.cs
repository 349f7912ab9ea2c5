using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    [SerializeField]
    private float _timeDestroy = 5f;
    private float _lastTime = 0;

    void OnEnable()
    {
        _lastTime = 0;
    }

    void Update()
    {
        _lastTime += Time.deltaTime;
        // Deactivates, rather than destroys, the object once more than _timeDestroy seconds have
        // passed since the object was last shown.
        if (_lastTime > _timeDestroy)
        {
            gameObject.SetActive(false);
        }
    }
}
