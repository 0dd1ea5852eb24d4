// Stand-in for the AdMob plug-in (GoogleMobileAds.Api). Not the ad service: a plain stand-in that prints what it
// is asked; an interstitial is loaded once asked to load.
using System;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public sealed class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public sealed class AdRequest
    {
        public sealed class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public sealed class BannerView
    {
        readonly string id;
        readonly AdPosition position;

        public BannerView(string adUnitId, AdSize size, AdPosition position)
        {
            id = adUnitId;
            this.position = position;
        }

        public void LoadAd(AdRequest request) => UnityEngine.PlayerLoop.Log("AdMob: banner " + position + " " + id + " loaded");
        public void Hide() => UnityEngine.PlayerLoop.Log("AdMob: banner " + position + " hidden");
        public void Destroy() => UnityEngine.PlayerLoop.Log("AdMob: banner " + position + " destroyed");
    }

    public sealed class InterstitialAd
    {
        readonly string id;
        bool loaded;

        public InterstitialAd(string adUnitId) { id = adUnitId; }

        public event EventHandler<EventArgs> AdClosed;

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            UnityEngine.PlayerLoop.Log("AdMob: interstitial " + id + " loaded");
        }

        public bool IsLoaded() => loaded;
        public void Show() => UnityEngine.PlayerLoop.Log("AdMob: interstitial " + id + " shown");
        public void Destroy() => loaded = false;
    }
}
