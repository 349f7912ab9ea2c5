using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// On the camera rig: while enabled, keeps behind and above the player at its own yaw, which
/// "Mouse X" turns; takes turns with RCC_Camera, which follows the car.
/// </summary>
public class CameraFollowChar : MonoBehaviour
{
    [SerializeField]
    private float _distance = 5f;
    [SerializeField]
    private float _height = 2.5f;
    [SerializeField]
    private float _turnSpeed = 120f;

    private Transform _target;
    private float _yaw;

    void OnEnable()
    {
        if (_target != null)
            _yaw = _target.eulerAngles.y;
    }

    void LateUpdate()
    {
        if (_target == null)
        {
            GameObject player = GameObject.FindGameObjectWithTag("Player");
            if (player == null)
                return;
            _target = player.transform;
            _yaw = _target.eulerAngles.y;
        }

        _yaw += CrossPlatformInputManager.GetAxis("Mouse X") * _turnSpeed * Time.deltaTime;
        transform.position = _target.position + Quaternion.Euler(0f, _yaw, 0f) * new Vector3(0f, _height, -_distance);
        transform.LookAt(_target.position + Vector3.up * 1.5f);
    }
}
