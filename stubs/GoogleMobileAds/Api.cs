// Stand-in for the Google Mobile Ads plug-in's Api classes that src/GoogleMobileAds lacks (a
// stand-in: the plug-in is not on this machine). No ad is shown: LoadAd loads at once, Show reports
// through Engine.Report and closes at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    // The request's targeting is not read by anything here, so the builder keeps none of it.
    public class AdRequest
    {
        public class Builder
        {
            public Builder AddKeyword(string keyword) { return this; }
            public Builder SetGender(Gender gender) { return this; }
            public Builder SetBirthday(DateTime birthday) { return this; }
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) { return this; }
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    // Types only: src/GoogleMobileAds/Common's interfaces name them.
    public class AdSize { }
    public class CustomNativeEventArgs : EventArgs { }

    public class InterstitialAd
    {
        readonly string adUnitId;
        bool loaded;

        public event EventHandler<EventArgs> OnAdLoaded;
#pragma warning disable CS0067 // a load never fails here
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore CS0067
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public bool IsLoaded() { return loaded; }

        /// Releases the ad: it is no longer loaded.
        public void Destroy() { loaded = false; }

        /// An interstitial is shown once: after Show it must be loaded again.
        public void Show()
        {
            if (!loaded)
                return;
            loaded = false;
            Engine.Report("AdMob: interstitial shown (" + adUnitId + ")");
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }
    }
}
