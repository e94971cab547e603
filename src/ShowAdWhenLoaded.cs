/*
 * Shows an interstitial through the mediation handler and passes its outcome to two callback lists
 * that callers own, OnCloseCallBack and OnFailCallBack. Show hooks OnClose and OnError to the
 * interstitial's events before showing it, and whichever of them fires first unhooks both. Preload
 * separately requests a rewarded video and records when it has loaded.
 */
using System;
using UnityEngine;
using WelbeVel;
using WelbeVel.LoadingScreen;
using WelbeVel.Pool;
using GoogleMobileAds.Api;

public class ShowAdWhenLoaded : MonoBehaviour, IShowAd
{
 

  bool firstRun = true;

  bool refFound;
  private bool error = false;
  private bool isPreLoad = false;
  void Awake ()
  {


  }
  // Use this for initialization
  void Start ()
  {
    if (firstRun)
    {
                
                
        if (VideoAdHandler.Instance != null)
          { }

      firstRun = false;
    }
  }
  public void Show ()
  {
    // With no mediation handler nothing can be shown, so the close path runs at once.
    if (ChiefMediationHandler.Instance == null)
    {
      OnClose();
      return;
    }
    error = false;
    ChiefMediationHandler.Instance.interstitial.OnAdClosed += OnClose;
    ChiefMediationHandler.Instance.interstitial.OnAdFailedToLoad += OnError;
    ChiefMediationHandler.Instance.ShowInterstitial();

    isPreLoad = false;
  }
  /// <summary>
  /// Fail callbacks run first; OnClose then unhooks and, because error is now true, skips the close
  /// callbacks, so a failure is reported only once.
  /// </summary>
  void OnError(object sender = null, EventArgs args = null)
  {
    ChiefMediationHandler.Instance.interstitial.OnAdFailedToLoad -= OnError;
    error = true;
    if (failCallBack != null)
        failCallBack();
    OnClose();
  }
  void OnClose(object sender = null, EventArgs args = null)
  {
    if (ChiefMediationHandler.Instance != null)
    {
      ChiefMediationHandler.Instance.interstitial.OnAdClosed -= OnClose;
      ChiefMediationHandler.Instance.interstitial.OnAdFailedToLoad -= OnError;
    }
        if (!error)
        {
            if (closeCallBack != null)
                closeCallBack();
        }
  }

  /// <summary>
  /// Backing delegate for OnFailCallBack; the event allows add and remove only, while
  /// ClearFailCallBack drops every subscriber.
  /// </summary>
  Action failCallBack;

  public event Action OnFailCallBack {
    add { failCallBack += value; }
    remove { failCallBack -= value; }
  }

  Action closeCallBack;

  public event Action OnCloseCallBack {
    add { closeCallBack += value; }
    remove { closeCallBack -= value; }
  }
  public void Preload ()
  {
    ChiefMediationHandler.Instance.RequestRewardBasedVideo();
    ChiefMediationHandler.Instance.rewardBasedVideo.OnAdLoaded += OnReceive;
  }
  void OnReceive (object sender, EventArgs args)
  {
    ChiefMediationHandler.Instance.rewardBasedVideo.OnAdLoaded -= OnReceive;
    isPreLoad = true;
  }
  public void ClearFailCallBack ()
  {
    failCallBack = null;
  }

  public void ClearCloseCallBack ()
  {
    closeCallBack = null;
  }

  public void InvokeClose ()
  {
    
  }
}
