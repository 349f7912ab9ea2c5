// Stand-in for the AppLovin Unity plugin's static AppLovin class: requests are printed.
using UnityEngine;

public static class AppLovin
{
    public static void PreloadInterstitial() { Debug.Log("AppLovin: preload interstitial"); }
    public static void LoadRewardedInterstitial() { Debug.Log("AppLovin: load rewarded interstitial"); }
}
