/*
 * Each public method names its event and packs any numbers into one space-separated key=value
 * string. Send then joins that string to the event name in a single log line.
 */
using UnityEngine;

// Facade to the analytics service, which can't be had here: each event is printed.
public static class MediatorUnityAnalytics
{
    static void Send(string eventName, string data)
    {
        // An event with no data logs without a trailing space; for example, OfferRewardedVideo
        // prints "Analytics: OfferRewardedVideo".
        Debug.Log("Analytics: " + eventName + (string.IsNullOrEmpty(data) ? "" : " " + data));
    }

    public static void ClickButton(string buttonName) { Send("ClickButton", buttonName); }

    public static void OfferRewardedVideo() { Send("OfferRewardedVideo", null); }

    public static void ShowRewardedVideo() { Send("ShowRewardedVideo", null); }

    public static void CasinoRewardedVideo() { Send("CasinoRewardedVideo", null); }

    public static void AchivmentSuccess(string achievement) { Send("AchivmentSuccess", achievement); }

    /// <summary>
    /// For example, OpenCasino(3, 120) logs "Analytics: OpenCasino level=3 gold=120".
    /// </summary>
    public static void OpenCasino(int level, int gold) { Send("OpenCasino", "level=" + level + " gold=" + gold); }

    public static void OpenGunshop(int level, int gold) { Send("OpenGunshop", "level=" + level + " gold=" + gold); }

    public static void LoadGameScene(int level, int gold) { Send("LoadGameScene", "level=" + level + " gold=" + gold); }

    /// <summary>
    /// The quest is logged as the number passed in, with no lookup.
    /// </summary>
    public static void PlayerDied(int level, int deaths, int quest) { Send("PlayerDied", "level=" + level + " deaths=" + deaths + " quest=" + quest); }
}
