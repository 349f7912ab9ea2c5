/*
 * Base activator that becomes ready on the next level-up event and then, each frame while
 * Condition holds, asks the controller to start its tutorial type. The default condition is the
 * steelMenu, fight or inCar UI state. The activator destroys itself once that type is recorded as
 * done.
 */
using UnityEngine;

public class ShortTutorialActivator : MonoBehaviour {

	[SerializeField]
	protected ShortTutorialType _tutorialType;
	protected FirstExpirienceController FEC;
    protected bool ready;
    protected bool activated;

	protected virtual void Awake() {
		FEC = FindObjectOfType<FirstExpirienceController>();
		AchievementsManager.OnLevelUp += SetReady;
	}

	protected virtual void Update() {

		if (FEC.GetProgress(_tutorialType)) {
			// Destroy takes effect after the frame, so the rest of this Update still runs once.
			Destroy(this);
		}

        if (ready && !activated)
        {
            if (Condition())
            {
                activated = FEC.StartTutorial(_tutorialType);

            }
        }
		

	}

	protected virtual bool Condition() {
		return GTAUIManager.Instance.UIType == UIPanelState.steelMenu || GTAUIManager.Instance.UIType == UIPanelState.fight || GTAUIManager.Instance.UIType == UIPanelState.inCar;
	}

    void SetReady(int level)
    {
        ready = true;
    }

	protected virtual void OnDestroy() {
		// Unsubscribing from the static event stops it from calling into a destroyed component.
		AchievementsManager.OnLevelUp -= SetReady;
	}
	

}
