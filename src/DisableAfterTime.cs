using UnityEngine;

public class DisableAfterTime : MonoBehaviour
{
    [SerializeField]
    private float _timeDestroy = 5f;
    private float _timeShown = 0;

    void OnEnable()
    {
        _timeShown = 0;
    }

    void Update()
    {
        _timeShown += Time.deltaTime;
        // Deactivates, rather than destroys, the object once more than _timeDestroy seconds have
        // passed since the object was last shown.
        if (_timeShown > _timeDestroy)
        {
            gameObject.SetActive(false);
        }
    }
}
