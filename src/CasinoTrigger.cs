/*
 * When a collider with an enabled third-person control component enters the trigger, asks the
 * player about entering the casino. Confirming logs the visit with level and gold, then opens the
 * casino through CasinoController.Show.
 */
using UnityEngine;

public class CasinoTrigger : MonoBehaviour {
    public string question = "Go to casino?";

    void OnTriggerEnter(Collider c)
    {
        if (c.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl>())
        {
            if (c.GetComponent<UnityStandardAssets.Characters.ThirdPerson.GTAThirdPersonUserControl>().enabled)
            {

                DialogWindow.Show(XLocalization.Get(question), ShowPanel);
            }
        }
    }

    void OnTriggerExit(Collider c)
    {

    }

    void ShowPanel()
    {
        MediatorUnityAnalytics.OpenCasino(AchievementsManager.CurrentLvl, AchievementsManager.CurrentGold);

        CasinoController.Instance.Show();
    }
}
