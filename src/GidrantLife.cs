/*
 * Hides the hydrant when it is more than 50 units from the main camera. Once its child FixedJoint
 * is gone, it shows the hose particles and destroys the model 5 seconds later.
 */
using UnityEngine;

public class GidrantLife : MonoBehaviour
{
	private FixedJoint _fixedJointGidrant;
	private Transform _gidrantModel, _gidrantHose;

	void Start()
	{
		_fixedJointGidrant = GetComponentInChildren<FixedJoint>();
		_gidrantModel = _fixedJointGidrant.transform;
		_gidrantHose = GetComponentInChildren<ParticleSystem>(true).transform;
		InvokeRepeating("SwitchByDistance", 0f, 1f);
	}

	void SwitchByDistance()
	{
		if(Vector3.Distance(transform.position, Camera.main.transform.position) > 50f)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
		}
	}

	void Update ()
	{
		// A Unity null check, which is true while the joint component still exists.
		if(_fixedJointGidrant)
		{
			return;
		}
		if(_gidrantModel != null)
		{
			Destroy(_gidrantModel.gameObject, 5f);
			// Clearing the reference makes this block run only once.
			_gidrantModel = null;
			_gidrantHose.gameObject.SetActive(true);
		}
	}
}
