// Stand-in for the AdMob ad service (GoogleMobileAds): no ads are fetched; each call logs what it did.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class AdSize
    {
        readonly string kind;
        AdSize(string kind) { this.kind = kind; }
        public static readonly AdSize SmartBanner = new AdSize("SmartBanner");
        public override string ToString() => kind;
    }

    public enum AdPosition { Bottom }

    public class BannerView
    {
        readonly string adUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            this.adUnitId = adUnitId;
            Debug.Log($"BannerView: {adSize} banner at {position} for {adUnitId}");
        }

        public void LoadAd(AdRequest request) => Debug.Log($"BannerView: loaded {adUnitId}");
        public void Show() => Debug.Log("BannerView: shown");
        public void Hide() => Debug.Log("BannerView: hidden");
    }

    // A video is loaded after LoadAd and used up by Show.
    public class RewardBasedVideoAd
    {
        bool loaded;

        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

        /// <summary>
        /// LoadAd marks a video as loaded at once, and Show only clears that flag; the AdMob
        /// plug-in instead loads over the network and raises load and reward events.
        /// </summary>
        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            Debug.Log($"RewardBasedVideoAd: loaded {adUnitId}");
        }

        public bool IsLoaded() => loaded;

        public void Show()
        {
            loaded = false;
            Debug.Log("RewardBasedVideoAd: video shown");
        }
    }
}
