/*
 * Wraps ChiefMediationHandler's rewarded and interstitial ads with per-show callbacks kept in
 * static fields. A show call checks availability, stores the callbacks, attaches this class's
 * handlers to the live ad object's events, then asks ChiefMediationHandler to show the ad. If
 * nothing is loaded, it requests a new ad and shows nothing. The close handlers detach themselves
 * and request the next ad, so each subscription lasts for one showing.
 * ChiefMediationHandler.Instance must exist and have run Start before the two-callback overloads
 * are used.
 */
using UnityEngine;
using System;
using GoogleMobileAds.Api;

public class VideoAdHandler : MonoBehaviour {

    /// <summary>
    /// Set in Awake with no duplicate check, so it refers to the most recently awakened component.
    /// </summary>
    public static VideoAdHandler Instance;
    /// <summary>
    /// Static, so a new show replaces the callbacks of any earlier show that has not finished.
    /// </summary>
    static Action videoCallBack;
    static Action videoFailedCallback;
    static Action videoStartCallback;
    static Action interstitialCallBack;
    static Action interstitialFailedCallback;
    static Action interstitialStartCallback;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// When no video is loaded this only starts a load, and cb is not invoked; the caller has to
    /// try again later.
    /// </summary>
    public void ShowRewardVideo(Action cb)
    {
        if (IsRewardedVideoAvailable())
        {
            ShowRewardVideo(cb, null);
        }
        else if (ChiefMediationHandler.Instance != null)
        {
            ChiefMediationHandler.Instance.RequestRewardBasedVideo();
        }
        else
            Debug.LogError("No video could be loaded by videoAdHandler");
    }

    public void ShowInterstitial(Action cb)
    {
        if (IsInterstitialAvailable())
        {
            ShowInterstitial(cb, null);
        }
        else if (ChiefMediationHandler.Instance != null)
        {
            ChiefMediationHandler.Instance.RequestInterstitial();
        }
        else
            Debug.LogError("No Interstitial could be loaded by videoAdHandler");
    }

    public void ShowRewardVideo(Action onComplete, Action onFail, Action onStart = null)
    {
        if (IsRewardedVideoAvailable())
        {
            videoCallBack = onComplete;
            videoFailedCallback = onFail;
            // Handlers are attached just before showing and removed in OnVideoClosed, so each
            // showing adds one pair of subscriptions.
            ChiefMediationHandler.Instance.rewardBasedVideo.OnAdRewarded += OnVideoCompleted;
            ChiefMediationHandler.Instance.rewardBasedVideo.OnAdClosed += OnVideoClosed;
            ChiefMediationHandler.Instance.ShowRewardBasedVideo();
            // onStart is stored after Show returns and only when it is non-null, so an earlier
            // start callback stays in place when none is passed.
            if (onStart != null)
                videoStartCallback = onStart;
        }
        else
        {
            ChiefMediationHandler.Instance.RequestRewardBasedVideo();
        }
    }

    public void ShowInterstitial(Action onComplete, Action onFail, Action onStart = null)
    {
        if (IsInterstitialAvailable())
        {
            interstitialCallBack = onComplete;
            interstitialFailedCallback = onFail;
            // Both handlers go on the interstitial object that exists now; RequestInterstitial in
            // the close handler destroys it and builds a new one.
            ChiefMediationHandler.Instance.interstitial.OnAdFailedToLoad += OnInterstitialFailed;
            ChiefMediationHandler.Instance.interstitial.OnAdClosed += OnInterstitialClosed;
            ChiefMediationHandler.Instance.ShowInterstitial();
            if (onStart != null)
                interstitialStartCallback = onStart;
        }
        else
        {
            ChiefMediationHandler.Instance.RequestInterstitial();
        }
    }

    /// <summary>
    /// Detaches from the shared rewarded object and loads the next video; no stored callback runs
    /// here, and completion comes only from OnVideoCompleted on the reward event.
    /// </summary>
    void OnVideoClosed(object sender, EventArgs args) {
        ChiefMediationHandler.Instance.rewardBasedVideo.OnAdRewarded -= OnVideoCompleted;
        ChiefMediationHandler.Instance.rewardBasedVideo.OnAdClosed -= OnVideoClosed;
        ChiefMediationHandler.Instance.RequestRewardBasedVideo();

        print("VideAdhandler: -OnVideoCompleted");
    }
    void OnInterstitialClosed(object sender, EventArgs args)
    {
        ChiefMediationHandler.Instance.interstitial.OnAdFailedToLoad -= OnInterstitialFailed;
        ChiefMediationHandler.Instance.interstitial.OnAdClosed -= OnInterstitialClosed;
        // The completion callback runs before the next interstitial is requested.
        if (interstitialCallBack != null)
            interstitialCallBack();
        ChiefMediationHandler.Instance.RequestInterstitial();

        print("VideAdhandler: -OnInterstitialCompleted");
    }

    void OnStartCallback(string value)
    {
        if (videoStartCallback != null)
            videoStartCallback();
        videoStartCallback = null;
    }
    void OnInterstitalStartCallback(string value)
    {
        if (interstitialStartCallback != null)
            interstitialStartCallback();
        interstitialStartCallback = null;
    }
    /// <summary>
    /// Runs on the SDK reward event and clears all three stored callbacks, so a later failure finds
    /// nothing left to call.
    /// </summary>
    void OnVideoCompleted(object sender, Reward args)
    {
        if (videoCallBack != null)
            videoCallBack();
        videoCallBack = null;
        videoFailedCallback = null;
        videoStartCallback = null;
    }
    void OnInterstitialCompleted(object sender, EventArgs args)
    {
        if (interstitialCallBack != null)
            interstitialCallBack();
        interstitialCallBack = null;
        interstitialFailedCallback = null;
        interstitialStartCallback = null;
    }
    void OnVideoFailed(string name)
    {
        if (videoFailedCallback != null)
            videoFailedCallback();
        videoCallBack = null;
        videoFailedCallback = null;
        videoStartCallback = null;
        Debug.LogError("Video Failed to load");
    }
    void OnInterstitialFailed(object sender, AdFailedToLoadEventArgs args)
    {
        if (interstitialFailedCallback != null)
            interstitialFailedCallback();
        interstitialCallBack = null;
        interstitialFailedCallback = null;
        interstitialStartCallback = null;
        Debug.LogError("Interstital Failed to load");
    }

    /// <summary>
    /// Returns false instead of throwing until ChiefMediationHandler exists and its Start has
    /// assigned rewardBasedVideo.
    /// </summary>
    public bool IsRewardedVideoAvailable()
    {
        bool isAvailable = false;
        if (ChiefMediationHandler.Instance != null && ChiefMediationHandler.Instance.rewardBasedVideo != null)
        {
            isAvailable = ChiefMediationHandler.Instance.rewardBasedVideo.IsLoaded();
        }
        return isAvailable;
    }
    public bool IsInterstitialAvailable()
    {
        bool isAvailable = false;
        if (ChiefMediationHandler.Instance != null && ChiefMediationHandler.Instance.interstitial != null)
        {
            isAvailable = ChiefMediationHandler.Instance.interstitial.IsLoaded();
        }
        return isAvailable;
    }
}
