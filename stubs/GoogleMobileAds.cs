// Stand-in for the AdMob plug-in (GoogleMobileAds.Api), an ad service: it shows no ads, it
// records a banner shown or hidden and an interstitial shown.
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() => new AdRequest();
        }
    }

    public class BannerView
    {
        bool shown;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

        /// <summary>
        /// Loading does nothing here, so the banner counts as shown only after Show; the AdMob
        /// plug-in displays a banner on its own once it has loaded.
        /// </summary>
        public void LoadAd(AdRequest request) { }

        public void Show()
        {
            if (!shown) Host.Log("banner shown");
            shown = true;
        }

        public void Hide()
        {
            if (shown) Host.Log("banner hidden");
            shown = false;
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) => Host.Later(() => loaded = true);

        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Host.Log("interstitial shown");
        }
    }
}
