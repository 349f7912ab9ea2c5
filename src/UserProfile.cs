using UnityEngine;

// Saved facts about the player; RewardedVideoShowed is kept in PlayerPrefs.
public static class UserProfile
{
    public static bool RewardedVideoShowed
    {
        get { return PlayerPrefs.GetInt("RewardedVideoShowed", 0) == 1; }
        set
        {
            PlayerPrefs.SetInt("RewardedVideoShowed", value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
