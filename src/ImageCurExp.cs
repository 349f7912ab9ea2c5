/*
 * Sets the Image fill to the player's progress from the current level threshold to the next, each
 * time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageCurExp : MonoBehaviour
{

    void Start()
    {
        
    }
    private void OnEnable()
    {
        // Example: thresholds 100 and 300 with experience 150 give 50 / 200 = 0.25; at the last
        // level (no next threshold) the bar is full.
        int delta = AchievementsManager.PlayerLevels[System.Math.Min(AchievementsManager.CurrentLvl + 1, 98)] - AchievementsManager.PlayerLevels[System.Math.Min(AchievementsManager.CurrentLvl, 98)];
        GetComponent<Image>().fillAmount = delta > 0 ? (float)(CharParameters_Kostil.inst.Expirence - AchievementsManager.PlayerLevels[System.Math.Min(AchievementsManager.CurrentLvl, 98)]) / delta : 1f;
    }
}
