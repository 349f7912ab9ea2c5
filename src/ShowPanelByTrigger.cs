/*
 * Shows a panel and pauses the game while a player-controlled character is inside this trigger,
 * and hides it and unpauses when they leave.
 */
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class ShowPanelByTrigger : MonoBehaviour
{

    public Transform panel;

	void Start ()
    {
        // The panel reference must be set, or Start throws and the panel stays as placed.
        panel.gameObject.SetActive(false);
	}
	

	void OnTriggerEnter(Collider c)
    {
        // Requires an enabled GTAThirdPersonUserControl on the collider's own object, so disabled
        // controls do not open the panel.
        if (c.GetComponent<GTAThirdPersonUserControl>() && c.GetComponent<GTAThirdPersonUserControl>().enabled == true)
        {
            panel.gameObject.SetActive(true);
            AppInfo.Instance.Pause = true;
            // Reported only on entering, not on leaving.
            MediatorUnityAnalytics.OpenGunshop(AchievementsManager.CurrentLvl, AchievementsManager.CurrentGold);
        }
    }
    void OnTriggerExit(Collider c)
    {
        if (c.GetComponent<GTAThirdPersonUserControl>() && c.GetComponent<GTAThirdPersonUserControl>().enabled == true)
        {
            panel.gameObject.SetActive(false);
            AppInfo.Instance.Pause = false;
        }
    }
}
