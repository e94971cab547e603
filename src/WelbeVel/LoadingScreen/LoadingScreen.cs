/*
 * Singleton that drives the loading overlay and the ads shown around it. ShowLoadingScreen raises
 * the overlay and, while ads are allowed, uses the banner twice and then an interstitial;
 * HideLoadingScreen keeps the overlay up while that interstitial is still playing. LoadFake either
 * shows the IShowAd component at once or lets Update ramp a random counter to 100 first. The ad's
 * close or fail callbacks end in SafetyClose, which hides everything and drops all ad callbacks.
 * Update can also follow an async load and show the ad at 90 percent.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using WelbeVel;
using System;
using UnityEngine.Events;
using GoogleMobileAds.Api;

namespace WelbeVel.LoadingScreen
{
  public class LoadingScreen : Singleton<LoadingScreen>
  {
    IShowAd ad;
    #region Loading canvas and loading bar properties
    [Header ("Canvas overlay to show when loading")]
    public GameObject OverLay;
    public GameObject BlackOverLay;
    public bool PreloadAfterSceneLoad;   

    public UnityEvent OnAdClosedEvent;
    public UnityEvent OnSafetyCloseEvent;

    [Header ("Amount of seconds before showing the scene")]
    public float SceneDelay;
    private bool isVirtuallyDone;
    [Header ("Shows the ad when scene is loaded")]
    public bool EnableAd = true;

    private float FakeLoad;
    private bool isFakeLoading;
    float lastAd = 0f;
    #endregion
    #region Loading bar

    [Header ("Loading bar")]
    public Image loadingBar;
    private bool isVideoAdPlaying = false;

    /// <summary>
    /// Counts the calls of ShowLoadingScreen that reached the ad branch, cycling 0, 1, 2 through
    /// SetAdCooldown; the interstitial is shown when the count is 2.
    /// </summary>
    private int LoadingScreensActivatedCount = 0;
    #endregion
    protected override void Awake ()
    {
      base.Awake ();
      // Takes the first component on this GameObject that implements IShowAd; without one, ad
      // stays null and the ad paths fall back to hiding the overlay.
      ad = (IShowAd)GetComponent (typeof (IShowAd));
    }
    private AsyncOperation async = null;

    public float Progress
    {
      get
      {
        return (async != null) ? async.progress : 0f;
      }
    }

    public void ShowLoadingScreen()
    {
      isVideoAdPlaying = false;
      OverLay.SetActive(true);
      if (ZPlayerPrefs.GetInt("CanShowAd", 1) == 1)
      {
        if(ChiefMediationHandler.Instance != null)
        {
          // Example from a count of 0: the first two calls show or request a banner and step the
          // count to 1 and then 2; the third shows the interstitial, and SetAdCooldown resets the
          // count to 0.
          if (LoadingScreensActivatedCount == 2)
          {
            if (VideoAdHandler.Instance != null)
            {
              Debug.Log("------ show Interstital ad");
              VideoAdHandler.Instance.ShowInterstitial(OnAdClosed, OnAdFailClosed, null);
              // Marks the interstitial as playing, so HideLoadingScreen keeps the overlay up until
              // OnAdClosed or OnAdFailClosed reaches ShowScene.
              isVideoAdPlaying = true;
            }
          }
          else if (ChiefMediationHandler.Instance.bannerView != null)
            ChiefMediationHandler.Instance.ShowBanner();
          else
            ChiefMediationHandler.Instance.RequestBanner();

          SetAdCooldown();
        }
      }
      else
        Debug.Log("ADS ARE DISABLED BECAUSE OF A IAP PURCHASE");
    }

    public void HideLoadingScreen(bool forceClose = false)
    {
      // While the interstitial is marked playing, a normal hide is refused only if the
      // interstitial reports loaded; otherwise it is taken as gone and the hide goes ahead.
      // forceClose skips this check.
      if (isVideoAdPlaying && !forceClose)
      {
        if (ChiefMediationHandler.Instance.interstitial.IsLoaded())
        {
          Debug.Log("loading screen add still playing cant hide screen");
          return;
        }
        else
        {
          Debug.Log("interstital could not load, forcing to close");
          isVideoAdPlaying = false;
        }
      }

      BlackOverLay.SetActive(false);
      OverLay.SetActive(false);
      Debug.Log("loading screen hided");

      if (ChiefMediationHandler.Instance != null)
        ChiefMediationHandler.Instance.HideBanner();
    }

    private void OnAdFailClosed()
    {
      BlackOverLay.SetActive(true);
      Debug.Log(this + " - OnAdFailClosed");
      Invoke("ShowScene", SceneDelay);
    }

    private void OnAdClosed()
    {
      BlackOverLay.SetActive(true);
      Debug.Log(this + " - OnAdClosed");
      Invoke("ShowScene", SceneDelay);
    }

    private void ShowScene()
    {
      Debug.Log("Showing Next Scene");

      isVideoAdPlaying = false;
      HideLoadingScreen();
      if (ad != null)
      {
        ad.OnCloseCallBack -= OnAdClosed;
        ad.OnFailCallBack -= OnAdFailClosed;
      }
    }
    public void SetAdCooldown()
    {
      if (LoadingScreensActivatedCount == 2)
      {
        LoadingScreensActivatedCount = 0;
        Debug.Log("------ show Interstital ad cooldown");
      }
      else
        LoadingScreensActivatedCount++;
    }
    void Update ()
    {
      if (isFakeLoading)
      {
        // Loading Screen is paused so... show black screen...
        FakeLoad += UnityEngine.Random.value * 20f;
        // Each frame adds a random 0 to 20, about 10 on average, so reaching 100 takes at least 5
        // frames and typically around 10.
        if (FakeLoad >= 100f)
        {
          Debug.Log("Show black overlay!");
          isFakeLoading = false;
          BlackOverLay.SetActive(true);
          Invoke("ShowAdInvoked", 0.2f);
        }
      }
      else
      {
      if (async != null)
      {
        loadingBar.fillAmount = async.progress;
      }
      // Unity's load progress stops at 0.9 while scene activation is held back, so 0.9 counts as
      // loaded here.
      if (!isVirtuallyDone && async != null && async.progress >= 0.9f)
      {
        // Check if there's an ad to be played...
        if (ad != null && EnableAd)
        {
          // Present Ad...
          Debug.Log("Show black overlay!");
          BlackOverLay.SetActive(true);
          ad.Show();
        }
        else
          HideLoadingScreen();

        isVirtuallyDone = true;
      }

      if (async != null && async.isDone)
      {
        Invoke("SafetyClose", 0.4f);
        if (PreloadAfterSceneLoad && ad != null)
        {
          ad.Preload();
        }
        async = null;
        
      }
    }
      
    }

    void ShowAdInvoked()
    {
      if (ad != null)
        ad.Show();
      else
        HideLoadingScreen();
    }

    // This method shows the black screen and ad, pauses the current scene and calls the cb after ad hides
    public void LoadFake(Action cb, bool forceAd = false)
    {
      FakeLoad = 0f;
      if (ad != null)
      {
        if (cb != null)
        {
          // cb goes on both lists, so with ShowAdWhenLoaded it runs once whether the ad closes or
          // fails; without an ad component it is never registered.
          ad.OnCloseCallBack += cb;
          ad.OnFailCallBack += cb;
        }
        // OnFakeLoadClose ends the round through SafetyClose, which clears both callback lists, so
        // cb has to be passed again on each LoadFake.
        ad.OnCloseCallBack += OnFakeLoadClose;
        ad.OnFailCallBack += OnFakeLoadClose;
      }
      OverLay.SetActive(true);
      if (forceAd)
      {
        if (ad != null)
        {
          ad.Show();
        }
        else
          isFakeLoading = true;
      }
      else
        isFakeLoading = true;
    }
    void OnFakeLoadAndFailed()
    {
      Debug.Log("FAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAAIL");
      UnscaledInvoke("SafetyClose", SceneDelay);
      ad.ClearCloseCallBack();
      ad.ClearFailCallBack();
      isFakeLoading = false;
      if (OnAdClosedEvent != null)
        OnAdClosedEvent.Invoke();
    }
    void OnFakeLoadClose()
    {
      isFakeLoading = false;
      if(OnAdClosedEvent != null)
        OnAdClosedEvent .Invoke();
      // Unscaled, so the close still arrives when Time.timeScale is 0; SafetyClose sets the time
      // scale back to 1.
      UnscaledInvoke("SafetyClose", 0.1f);
    }
    // Called after scene is loaded and ad is closed
    public void SafetyClose()
    {
      Debug.Log("SafetyClose");

      OverLay.SetActive(false);
      BlackOverLay.SetActive(false);
      Time.timeScale = 1f;
      if (ChiefMediationHandler.Instance != null)
        ChiefMediationHandler.Instance.HideBanner();

      // Without an IShowAd component there are no ad callbacks to clear.
      if (ad != null)
      {
        ad.ClearCloseCallBack();
        ad.ClearFailCallBack();
      }

      if (OnSafetyCloseEvent != null)
        OnSafetyCloseEvent.Invoke();

      HideLoadingScreen();
    }


    /// <summary>
    /// Calls the functionName function after delay seconds
    /// </summary>
    /// <param name="functionName"></param>
    /// <param name="delay"></param>
    public void UnscaledInvoke(string functionName, float delay)
    {
      // Unlike Invoke, the wait counts unscaled time, so it keeps running while timeScale is 0.
      StartCoroutine(InvokeRealTimeHelper(functionName, delay));
    }

    IEnumerator InvokeRealTimeHelper(string functionName, float delay)
    {
      float timeElapsed = 0.0f;
      while (timeElapsed < delay)
      {
        timeElapsed += Time.unscaledDeltaTime;
        yield return null;
      }

      // SendMessage calls every method with this name on this GameObject's components. With a
      // delay of 0 or less, it runs inside the same call.
      SendMessage(functionName);
    }
  }
}
