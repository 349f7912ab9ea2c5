using UnityEngine;

// Counts the player's deaths over all sessions; the count is kept in PlayerPrefs.
public static class DeadController
{
    const string DeadKey = "countDead";

    public static void AddDead()
    {
        PlayerPrefs.SetInt(DeadKey, GetCountDead() + 1);
        PlayerPrefs.Save();
    }

    public static int GetCountDead()
    {
        return PlayerPrefs.GetInt(DeadKey, 0);
    }
}
