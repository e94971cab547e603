// Stand-in for the GoogleMobileAds ad service (GoogleMobileAds.Api): no network. A load succeeds
// at once, Show opens the ad and closes it on the frame after, and a rewarded video
// rewards before it closes. Each shown ad is printed.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum Gender { Unknown, Male, Female }
    public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

    public class AdSize
    {
        public int Width, Height;
        public AdSize(int width, int height) { Width = width; Height = height; }
        public static readonly AdSize SmartBanner = new AdSize(0, 50);
    }

    public static class MobileAds
    {
        public static string AppId { get; private set; }
        public static void Initialize(string appId) { AppId = appId; }
    }

    public class AdRequest
    {
        public readonly List<string> Keywords = new List<string>(), TestDevices = new List<string>();
        public readonly Dictionary<string, string> Extras = new Dictionary<string, string>();
        public class Builder
        {
            readonly AdRequest r = new AdRequest();
            public Builder AddKeyword(string k) { r.Keywords.Add(k); return this; }
            public Builder AddTestDevice(string d) { r.TestDevices.Add(d); return this; }
            /// <summary>
            /// These three ignore their argument and leave the request unchanged, whereas the
            /// Google Mobile Ads builder stores them in the request.
            /// </summary>
            public Builder SetGender(Gender g) { return this; }
            public Builder SetBirthday(DateTime d) { return this; }
            public Builder TagForChildDirectedTreatment(bool b) { return this; }
            public Builder AddExtra(string k, string v) { r.Extras[k] = v; return this; }
            public AdRequest Build() { return r; }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs { public string Message; }
    public class Reward : EventArgs { public string Type; public double Amount; }

    public abstract class AdBase
    {
        protected bool loaded;
        public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        protected void Raise(EventHandler<EventArgs> h) { h?.Invoke(this, EventArgs.Empty); }
        /// <summary>
        /// OnAdLoaded fires during the LoadAd call itself, so a handler added after LoadAd never
        /// hears of that load; the SDK reports a load later.
        /// </summary>
        protected void Loaded() { loaded = true; Raise(OnAdLoaded); }
        protected void Opening() { Raise(OnAdOpening); }
        protected void Closed() { Raise(OnAdClosed); }
        public bool IsLoaded() { return loaded; }
    }

    public class BannerView : AdBase
    {
        public readonly string AdUnitId;
        public AdPosition Position;
        public bool Visible { get; private set; }
        public BannerView(string adUnitId, AdSize size, AdPosition position) { AdUnitId = adUnitId; Position = position; }
        public void LoadAd(AdRequest request) { Visible = true; Loaded(); }
        public void Show() { Visible = true; Debug.Log("Ads: banner shown"); }
        public void Hide() { Visible = false; }
        public void Destroy() { Visible = false; loaded = false; }
        public void SetPosition(AdPosition p) { Position = p; }
    }

    public class InterstitialAd : AdBase
    {
        public static int Shown;
        public readonly string AdUnitId;
        public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
        public void LoadAd(AdRequest request) { Loaded(); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Shown++;
            Debug.Log("Ads: interstitial shown");
            Opening();
            Engine.Post(Closed);
        }
        public void Destroy() { loaded = false; }
    }

    public class RewardBasedVideoAd : AdBase
    {
        public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
        // A new run of the program has a new ad client, with no listeners.
        internal static void Reset() { Instance = new RewardBasedVideoAd(); }
        public event EventHandler<EventArgs> OnAdStarted, OnAdCompleted;
        public event EventHandler<Reward> OnAdRewarded;
        public void LoadAd(AdRequest request, string adUnitId) { Loaded(); }
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Debug.Log("Ads: rewarded video shown");
            Opening();
            Raise(OnAdStarted);
            Engine.Post(() =>
            {
                Raise(OnAdCompleted);
                // The reward is always of type "reward" with amount 1, whereas in the SDK it comes
                // from the ad unit's settings.
                OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
                Closed();
            });
        }
    }
}
