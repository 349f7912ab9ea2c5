/*
 * Activator that is ready from Awake and starts its tutorial while the UI is in the in-car state.
 */
using UnityEngine;

public class RideCarShortTutorialActivator : ShortTutorialActivator {

	protected override void Awake() {
		FEC = FindObjectOfType<FirstExpirienceController>();
		ready = true;
	}

	protected override bool Condition() {
		return GTAUIManager.Instance.UIType == UIPanelState.inCar;
	}

}
