/*
 * Turns off the follow camera and its child camera while this object is enabled, and turns both
 * back on when it is disabled.
 */
using UnityEngine;

public class DisableObjectsPermanently : MonoBehaviour {
	private CameraFollowChar _cmeraFollow;
	private Camera _camera;
	void OnEnable () {
		_cmeraFollow = FindObjectOfType<CameraFollowChar>();
		_camera = _cmeraFollow ? _cmeraFollow.GetComponentInChildren<Camera>() : null;
		if(_cmeraFollow)
		{
			_cmeraFollow.enabled = false;
		}
		if(_camera)
		{
			_camera.enabled = false;
		}
	}
	void OnDisable()
	{
		// Only the objects found by the last OnEnable are restored.
		if(_cmeraFollow)
		{
			_cmeraFollow.enabled = true;
		}
		if(_camera)
		{
			_camera.enabled = true;
		}
	}
}
