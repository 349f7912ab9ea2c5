/*
 * Holds AppInfo's pause flag on while this component is enabled, sets it again every frame, and
 * clears it when the component is disabled or destroyed.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class SetPause : MonoBehaviour
{
	void OnEnable()
	{
		AppInfo.Instance.Pause = true;
	}
	
	// Update is called once per frame
	void Update () {
		AppInfo.Instance.Pause = true;
	}

	void OnDisable()
	{
		AppInfo.Instance.Pause = false;
	}

	void OnDestroy()
	{
		if (AppInfo.Instance)
		{
			AppInfo.Instance.Pause = false;
		}
	}
}
