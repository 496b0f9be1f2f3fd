// Stand-in for the Google Mobile Ads (AdMob) plug-in, which can't be had here and is not rebuilt:
// only the members the ad object calls. There is no network: a load is answered on the next frame,
// with a fill unless HasFill is off, and a show is a console line.
using System;
using UnityEngine;

#pragma warning disable 67

namespace GoogleMobileAds.Api
{
    public enum AdPosition
    {
        Top,
        Bottom
    }

    public enum Gender
    {
        Unknown,
        Male,
        Female
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }
        public double Amount { get; set; }
    }

    public class AdRequest
    {
        public const string TestDeviceSimulator = "SIMULATOR";

        /// <summary>
        /// Targeting has no effect without a network, so each call only hands the builder on.
        /// </summary>
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public Builder AddKeyword(string keyword) => this;
            public Builder SetGender(Gender gender) => this;
            public Builder SetBirthday(DateTime birthday) => this;
            public Builder TagForChildDirectedTreatment(bool tagForChildDirectedTreatment) => this;
            public Builder AddExtra(string key, string value) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    /// <summary>
    /// What the banner, the interstitial and the rewarded video share: the load and the show.
    /// </summary>
    public class AdMobAd
    {
        /// <summary>
        /// Off, every AdMob request fails with no fill. Only tests and the example set it.
        /// </summary>
        public static bool HasFill = true;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected string kind, where;
        private bool loaded;

        public void LoadAd(AdRequest request)
        {
            Host.NextFrame(() =>
            {
                loaded = HasFill;
                if (loaded)
                {
                    OnAdLoaded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No fill" });
                }
            });
        }

        public bool IsLoaded()
        {
            return loaded;
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            Console.WriteLine("AdMob " + kind + " shown at " + where);
            if (this is BannerView)
            {
                return;
            }
            loaded = false;
            OnAdOpening?.Invoke(this, EventArgs.Empty);
            Play();
            OnAdClosed?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Play()
        {
        }
    }

    public class BannerView : AdMobAd
    {
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            kind = "banner";
            where = position.ToString();
        }
    }

    public class InterstitialAd : AdMobAd
    {
        public InterstitialAd(string adUnitId)
        {
            kind = "interstitial";
            where = adUnitId;
        }
    }

    /// <summary>
    /// One shared instance; watching it to the end earns the ad unit's reward of 10 coins.
    /// </summary>
    public class RewardBasedVideoAd : AdMobAd
    {
        public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;

        private RewardBasedVideoAd()
        {
            kind = "rewarded video";
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            where = adUnitId;
            LoadAd(request);
        }

        protected override void Play()
        {
            OnAdStarted?.Invoke(this, EventArgs.Empty);
            OnAdRewarded?.Invoke(this, new Reward { Type = "coins", Amount = 10 });
        }
    }
}
