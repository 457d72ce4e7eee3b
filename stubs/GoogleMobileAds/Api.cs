// Stand-in for the Google Mobile Ads (AdMob) banner SDK: a banner loads at once and shows nothing.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        /// <summary>
        /// The body is empty here, whereas the real SDK starts its initialization with this app id.
        /// </summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class BannerView
    {
        // Only OnAdLoaded is ever raised by the stand-in.
#pragma warning disable CS0067
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;
#pragma warning restore CS0067

        private string mAdUnitId;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            mAdUnitId = adUnitId;
        }

        public void LoadAd(AdRequest request)
        {
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Only logs here, whereas the real BannerView.Destroy removes the native banner view.
        /// </summary>
        public void Destroy()
        {
            Debug.Log("BannerView " + mAdUnitId + " destroyed");
        }
    }
}
