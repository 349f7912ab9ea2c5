// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api): banners and interstitials that load at once and print.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize(320, 50);
        /// <summary>
        /// The width and height are dropped here; the plugin's AdSize keeps them as Width and
        /// Height.
        /// </summary>
        public AdSize(int width, int height) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class BannerView
    {
        readonly string adUnitId;
        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Debug.Log("Banner loaded: " + adUnitId); }
        public void Show() { Debug.Log("Banner shown: " + adUnitId); }
        public void Hide() { Debug.Log("Banner hidden: " + adUnitId); }
    }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;
        public event EventHandler<EventArgs> OnAdClosed;
        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { loaded = true; Debug.Log("Interstitial loaded: " + adUnitId); }
        public bool IsLoaded() { return loaded; }
        // The user closes the ad at once.
        public void Show()
        {
            Debug.Log("Interstitial shown: " + adUnitId);
            loaded = false;
            if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty);
        }
    }
}
