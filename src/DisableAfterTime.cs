using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    [SerializeField]
    private float _timeDestroy = 5f;
    private float _lastTime = 0;

    void Update()
    {
        _lastTime += Time.deltaTime;
        // Deactivates, rather than destroys, the object once more than _timeDestroy seconds have
        // passed since this component began updating.
        if (_lastTime > _timeDestroy)
        {
            enabled = false;
            gameObject.SetActive(false);
        }
    }
}
