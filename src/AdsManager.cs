using UnityEngine;
using UnityEngine.Advertisements;
using GoogleMobileAds.Api;
using GoogleMobileAds;
using UnityEngine.UI;
using System;
using UnityEngine.SocialPlatforms;
using Facebook.Unity;

public class AdsManager : MonoBehaviour
{
    public string AdbuddizIdANDROID;
    public string AdbuddizIdIOS;
    public string AdMobBannerIdANDROID;
    public string AdMobInterstitialIdANDROID;
    public string AdMobBannerIdIOS;
    public string AdMobInterstitialIdIOS;
    public string UnityAdsIdANDROID = "YOUR_UNITY_ADS_GAME_ID";
    public string UnityAdsIdIOS = "YOUR_UNITY_ADS_GAME_ID";

    [HideInInspector]
    public bool exitAds;

    private bool admobInterShown;
    private bool unityadsInterShown;
    private bool adbuddizInterShown;
    private bool applovingInterShown;
    private bool startappShown;

    public static AdsManager Instance
    {
        get;
        set;
    }

    public bool showAds = true;
    float delay = 2f;
    float maxDelay = 2f;

    public enum PeriodType { Session = 0, Day = 1, Week = 2, Forever = 3, Custom = 4 };
    public enum AdType { Banner = 0, Interstitial = 1, ALL=2 };

    string keyDisableTimeBanner = "AdsManager_DisableAd_Time_Banner";
    string keyDisableTimeInter = "AdsManager_DisableAd_Time_Inter";

    void Awake()
    {
        if (Instance == null)
        {
            DontDestroyOnLoad(gameObject);
            Instance = this;
            if (Application.isEditor)
            {
                showAds = false;
                enabled = false;
            }
        }
        else
        {
            Destroy(this);
        }

    }

    // Use this for initialization
    void Start()
    {
        // A period saved by DisableAds in an earlier launch keeps interstitials off until its end.
        if (LoadTimeDisableAds(keyDisableTimeInter) > DateTime.Now)
            showAds = false;
#if UNITY_IOS
        Advertisement.Initialize(UnityAdsIdIOS);
#else
        Advertisement.Initialize(UnityAdsIdANDROID);
#endif
        RequestAdMobBanner();
        RequestAdmobInter();
    }

    /// <summary>
    /// Enables ads of the given type.
    /// Example:
    /// EnabledAds(AdsManager.AdType.Banner) : enables banner ads
    /// </summary>
    public void EnabledAds(AdType adTypes = AdType.Banner)
    {
        switch (adTypes)
        {
            case AdType.Interstitial:
                SetEnableInterstitial();
                break;
            case AdType.Banner:
                SetEnableBanner();
                break;
            case AdType.ALL:
                SetEnableBanner();
                SetEnableInterstitial();
                break;
        }
    }

    // Method used to disable Ads for the designated time.
    public void DisableAds(AdType adTypes = AdType.Banner, PeriodType periodType = PeriodType.Session, TimeSpan customPeriod = new TimeSpan())
    {
        // We need to calculate the time from now to end time.
        TimeSpan totalTime = new TimeSpan();

        switch (periodType)
        {
            case PeriodType.Session:
                totalTime = new TimeSpan(0);
                break;
            case PeriodType.Day:
                totalTime = new TimeSpan(1, 0, 0, 0);
                break;
            case PeriodType.Week:
                totalTime = new TimeSpan(7, 0, 0, 0);
                break;
            case PeriodType.Forever:
                totalTime = new TimeSpan(730, 0, 0, 0, 0);
                break;
            case PeriodType.Custom:
                totalTime = new TimeSpan(0, 0, (int)customPeriod.TotalSeconds);
                break;
        }
        switch (adTypes)
        {
            case AdType.Interstitial:
                SetDisableInterstitial(totalTime);
                break;
            case AdType.Banner:
                SetDisableBanner(totalTime);
                break;
            case AdType.ALL:
                SetDisableBanner(totalTime);
                SetDisableInterstitial(totalTime);
                break;

        }
    }
    /// <summary>
    /// Shows the admob banner.
    /// </summary>
    void SetEnableBanner()
    {
        if (bannerView != null)
            bannerView.Show();

    }

    /// <summary>
    /// Enables interstitial ads.
    /// </summary>
    void SetEnableInterstitial()
    {
        showAds = true;
    }

    /// <summary>
    /// Hides the admob banner.
    /// </summary>
    /// <param name="customPeriod">Custom period.</param>
    void SetDisableBanner(TimeSpan customPeriod = new TimeSpan())
    {
        if (bannerView != null)
            bannerView.Hide();

    }

    /// <summary>
    /// Set time disbable Inter
    /// </summary>
    /// <param name="customPeriod">Custom period.</param>
    void SetDisableInterstitial(TimeSpan customPeriod = new TimeSpan())
    {
        showAds = false;
        SaveTimeDisableAds(keyDisableTimeInter, DateTime.Now.Add(customPeriod));
    }

    /// <summary>
    /// Saves the time disable ad.
    /// </summary>
    /// <param name="key">Key.</param>
    /// <param name="endTime">End time.</param>
    void SaveTimeDisableAds(string key, DateTime endTime)
    {
        PlayerPrefs.SetString(key, endTime.ToString());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Loads the time disable ad.
    /// </summary>
    /// <param name="key">Key.</param>
    DateTime LoadTimeDisableAds(string key)
    {
        var endTime = PlayerPrefs.GetString(key, DateTime.Now.ToString());
        return DateTime.Parse(endTime);
    }

    public void ShowInterstitial()
    {
        if (!showAds)
            return;
        if (interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestAdmobInter();
        }
        else
        {
            RequestAdmobInter();
        }
    }

    public static bool IsInternetConection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }

    /// <summary>
    /// Check rewarded video ads ready
    /// </summary>
    /// <returns></returns>
    public static bool IsReadyRewardedVideoStatic()
    {
        return Instance != null && Instance.IsReadyRewardedVideo();
    }

    public bool IsReadyRewardedVideo()
    {
        return Advertisement.IsReady();
    }
    public delegate void RewardedVideoDelegate();
    /// <summary>
    /// Show rewarded video
    /// </summary>
    /// <param name="complete"></param>
    public void ShowRewardedVideo(RewardedVideoDelegate complete)
    {
        if (Advertisement.IsReady())
        {
            rewarededVideoComplete = complete;
            Advertisement.Show("rewardedVideo", new ShowOptions { resultCallback = UnityAdsRewardedComplete });
        }
    }

    void Update()
    {
        if (!showAds)
        {
        }
        else
        {
            delay = delay + Time.deltaTime;
        }
    }

    #region AdMob new update 2017

    //
    // This is product Ids for AdMob
    // This is sample Ids .Please create Ids by yourself
    //

    //AdMob AdBanner
    BannerView bannerView;
    //AdMob Interstitial
    InterstitialAd interstitial;
    void RequestAdMobBanner()
    {
        string id = AdMobBannerIdANDROID;
#if UNITY_IOS
        id = AdMobBannerIdIOS;
#endif

        bannerView = new BannerView(id, AdSize.Banner, AdPosition.Bottom);
        bannerView.LoadAd(createAdRequest());
    }
    void RequestAdmobInter()
    {
        string id = AdMobInterstitialIdANDROID;
#if UNITY_IOS
        id = AdMobInterstitialIdIOS;
#endif

        interstitial = new InterstitialAd(id);
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.LoadAd(createAdRequest());
    }

    #endregion

    #region AdMobEvent
    void OnEnable()
    {
    }

    void OnDisable()
    {
    }
    #endregion
    #region AppLovin
    private void onAppLovinEventReceived(string ev)
    {
        if (ev.Contains("DISPLAYEDINTER"))
        {
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            AppLovin.PreloadInterstitial();
        }
        else if (ev.Contains("LOADEDINTER"))
        {
        }
        else if (ev.Equals("LOADINTERFAILED"))
        {
        }
        else if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            DidComplete();
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {
        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            AppLovin.LoadRewardedInterstitial();
        }
    }
    #endregion

    #region Chartboost

    void onAdStartedEvent()
    {
        Debug.Log("onAdStartedEvent");
    }

    void onAdEndedEvent()
    {
        Debug.Log("onAdEndedEvent");
        if (exitAds)
        {
            Application.Quit();
        }
    }

    void onAdViewedEvent(double watched, double length)
    {
        Debug.Log("onAdViewedEvent. watched: " + watched + ", length: " + length);
    }

    void onCachedAdAvailableEvent()
    {
        Debug.Log("onCachedAdAvailableEvent");
    }
    #endregion

    #region AdMobEvent
    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        if (exitAds)
        {
            Application.Quit();
        }
    }
    #endregion
    #region AdBuddiz
    private void DidHideAd()
    {
        if (exitAds)
        {
            Application.Quit();
        }
    }

    private void DidFetch()
    {

    }
    #endregion
    #region RewardedVideo Callback

    private RewardedVideoDelegate rewarededVideoComplete = null;
    void DidFail(string adBuddizRewardedVideo)
    {
        rewarededVideoComplete = null;
    }

    void DidNotComplete()
    {
        rewarededVideoComplete = null;
    }

    void DidComplete()
    {
        if (rewarededVideoComplete != null)
        {
            var callback = rewarededVideoComplete;
            rewarededVideoComplete = null;
            callback();
        }
    }

    private void UnityAdsRewardedComplete(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            DidComplete();
        }
    }
    private void UnityAdsComplete(ShowResult result)
    {
        if (exitAds)
        {
            Application.Quit();
        }
    }
    #endregion

    AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
                .Build();
    }
}
