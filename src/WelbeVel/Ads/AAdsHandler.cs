using System;
using System.Collections;
using UnityEngine;

public enum BannerPosition
{
    Top,
    Bottom
}

/// <summary>
/// Base of an ad network's handler: it sets itself up in Awake and reports each ad event through
/// the On… callbacks, with the event's text.
/// </summary>
public abstract class AAdsHandler : MonoBehaviour
{
    public BannerPosition bannerPosition;

    public Action<string> OnRewardedVideoAdShow;
    public Action<string> OnRewardedVideoAdHide;
    public Action<string> OnRewardedVideoAdAvailable;
    public Action<string> OnRewardedVideoAdFetchFailed;
    public Action<string> OnRewardedVideoAdShowFailed;
    public Action<string> OnRewardedVideoAdResultComplete;
    public Action<string> OnRewardedVideoAdResultIncomplete;
    public Action<string> OnInterstitialAdShow;
    public Action<string> OnInterstitialAdHide;
    public Action<string> OnInterstitialAdAvailable;
    public Action<string> OnInterstitialAdFetchFailed;
    public Action<string> OnBannerAdLoaded;
    public Action<string> OnBannerAdError;
    public Action<string> OnBannerAdLeaveApplication;

    protected virtual void Awake()
    {
        Init();
    }

    protected abstract void Init();

    public abstract void PreloadRewardedVideoAd();
    public abstract void PreloadRewardedVideoAd(string tag);
    public abstract void ShowRewardedVideoAds();
    public abstract void ShowRewardedVideoAds(string tag);
    public abstract bool IsRewardedVideoAvailable();
    public abstract bool IsRewardedVideoAvailable(string tag);
    public abstract void PreloadInterstitialAd();
    public abstract void PreloadInterstitialAd(string tag);
    public abstract void ShowInterstitialAd();
    public abstract void ShowInterstitialAd(string tag);
    public abstract bool IsInterstitialAvailable();
    public abstract bool IsInterstitialAvailable(string tag);
    public abstract void ShowBannerAd(BannerPosition position, string tag = null);
    public abstract void HideBannerAd();
    public abstract void DestroyBannerAd();

    protected void SafelyCall(Action<string> callback, string message)
    {
        if (callback != null)
        {
            callback(message);
        }
    }

    /// <summary>
    /// The ad SDK answers off the main thread; the call waits for the next frame.
    /// </summary>
    protected void CallWithDelay(Action action)
    {
        StartCoroutine(NextFrame(action));
    }

    private IEnumerator NextFrame(Action action)
    {
        yield return null;
        action();
    }

    /// <summary>
    /// The game's sound pauses while an ad plays.
    /// </summary>
    protected void OnAdAudioStarted()
    {
        AudioListener.pause = true;
    }

    protected void OnAdAudioFinished()
    {
        AudioListener.pause = false;
    }
}
