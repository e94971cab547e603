/*
 * Implements the AAdsHandler ad interface with the Google Mobile Ads Unity API, for rewarded
 * video, interstitial and banner ads. Init picks the iOS or Android ids from the serialized
 * fields, initializes the SDK and builds each ad object, routing its SDK events to the base class
 * callbacks through SafelyCall. The public preload, show and availability methods then act on
 * those objects, so Init must have run with a nonempty id for each format before they are used.
 * Banner visibility is tracked in _isBannerShown, which the banner load handler reads. Reward
 * state passes from the reward event to the close event through
 * _wasRewardedVideoSuccessfullyWatched.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;

public class AdMobHandler : AAdsHandler
{
    #region Public Unity Data

    [Header("Android")]

    [SerializeField]
    private string _adMobAppIdAndroid = "YOUR_ANDROID_APP_ID";
    [SerializeField]
    private string _adMobRewardedAdIdAndroid = "YOUR_ANDROID_REWARDED_AD_ID";
    [SerializeField]
    private string _adMobInterstitialAdIdAndroid = "YOUR_ANDROID_INTERSTITIAL_AD_ID";
    [SerializeField]
    private string _adMobBannerAdIdAndroid = "YOUR_ANDROID_BANNER_AD_ID";

    [Header("iOS")]

    [SerializeField]
    private string _adMobAppIdIos = "YOUR_IOS_APP_ID";
    [SerializeField]
    private string _adMobRewardedAdIdIos = "YOUR_IOS_REWARDED_AD_ID";
    [SerializeField]
    private string _adMobInterstitialAdIdIos = "YOUR_IOS_INTERSTITIAL_AD_ID";
    [SerializeField]
    private string _adMobBannerAdIdIos = "YOUR_IOS_BANNER_AD_ID";

    #endregion

    #region Private Data

    /// <summary>
    /// Ids chosen for the running platform by Init; every load call and constructor below reads
    /// these, not the serialized fields.
    /// </summary>
    private string _adMobAppId;
    private string _adMobRewardedAdId;
    private string _adMobInterstitialAdId;
    private string _adMobBannerAdId;

    private RewardBasedVideoAd _rewardBasedVideoAd;
    private InterstitialAd _interstitialAd;
    private BannerView _bannerAd;
    /// <summary>
    /// Set by ShowBannerAd and cleared by HideBannerAd and DestroyBannerAd; the banner load handler
    /// hides any banner that arrives while this is false.
    /// </summary>
    private bool _isBannerShown;

    /// <summary>
    /// Set when the SDK reports a reward and cleared when the close handler uses it, so each close
    /// reports either complete or incomplete, never both.
    /// </summary>
    private bool _wasRewardedVideoSuccessfullyWatched;

    #endregion

    public AdMobHandler() { }

    public override void PreloadRewardedVideoAd()
    {
        var builder = new AdRequest.Builder();

        var request = builder.Build();

        _rewardBasedVideoAd.LoadAd(request, _adMobRewardedAdId);
    }

    /// <summary>
    /// Same load as the untagged overload, with the tag added as a keyword on the request.
    /// </summary>
    public override void PreloadRewardedVideoAd(string tag)
    {
        var builder = new AdRequest.Builder();
        builder.AddKeyword(tag);

        var request = builder.Build();
        _rewardBasedVideoAd.LoadAd(request, _adMobRewardedAdId);
    }

    /// <summary>
    /// When nothing is loaded, the hide callback fires at once with an empty string, so callers get
    /// the same notification they get after a shown ad closes.
    /// </summary>
    public override void ShowRewardedVideoAds()
    {
        if (_rewardBasedVideoAd.IsLoaded())
        {
            _rewardBasedVideoAd.Show();
        }
        else
        {
            SafelyCall(OnRewardedVideoAdHide, string.Empty);
        }
    }

    /// <summary>
    /// The tag does not change what happens; this forwards to the untagged version.
    /// </summary>
    public override void ShowRewardedVideoAds(string tag)
    {
        ShowRewardedVideoAds();
    }

    public override bool IsRewardedVideoAvailable()
    {
        return _rewardBasedVideoAd.IsLoaded();
    }

    public override bool IsRewardedVideoAvailable(string tag)
    {
        return IsRewardedVideoAvailable();
    }

    /// <summary>
    /// The interstitial's ad unit id was fixed when Init constructed it, so the request carries no
    /// id here.
    /// </summary>
    public override void PreloadInterstitialAd()
    {

        AdRequest.Builder builder = new AdRequest.Builder();

        AdRequest request = builder.Build();

        _interstitialAd.LoadAd(request);
    }

    public override void PreloadInterstitialAd(string tag)
    {
        var builder = new AdRequest.Builder();
        builder.AddKeyword(tag);

        var request = builder.Build();

        _interstitialAd.LoadAd(request);
    }

    public override void ShowInterstitialAd()
    {
        if (_interstitialAd.IsLoaded())
        {
            _interstitialAd.Show();
        }
        else
        {
            SafelyCall(OnInterstitialAdHide, string.Empty);
        }
    }

    public override void ShowInterstitialAd(string tag)
    {
        ShowInterstitialAd();
    }

    public override bool IsInterstitialAvailable()
    {
        return _interstitialAd.IsLoaded();
    }

    public override bool IsInterstitialAvailable(string tag)
    {
        return IsInterstitialAvailable();
    }

    /// <summary>
    /// The position is applied on every call, so one banner can move between top and bottom;
    /// setting the flag also keeps a later reload from hiding it.
    /// </summary>
    public override void ShowBannerAd(BannerPosition position, string tag = null)
    {
        _bannerAd.SetPosition(ConvertBannerPositionToAdPosition(position));
        _bannerAd.Show();
        _isBannerShown = true;
    }

    public override void HideBannerAd()
    {
        _bannerAd.Hide();
        _isBannerShown = false;
    }

    public override void DestroyBannerAd()
    {
        _bannerAd.Destroy();
        _isBannerShown = false;
    }

    protected override void Init()
    {
        // Every platform other than an iPhone player, the editor included, uses the Android ids.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _adMobAppId = _adMobAppIdIos;
            _adMobRewardedAdId = _adMobRewardedAdIdIos;
            _adMobInterstitialAdId = _adMobInterstitialAdIdIos;
            _adMobBannerAdId = _adMobBannerAdIdIos;
        }
        else
        {
            _adMobAppId = _adMobAppIdAndroid;
            _adMobRewardedAdId = _adMobRewardedAdIdAndroid;
            _adMobInterstitialAdId = _adMobInterstitialAdIdAndroid;
            _adMobBannerAdId = _adMobBannerAdIdAndroid;
        }

        // Without an app id the method returns before the SDK is initialized, so none of the three
        // ad objects is created.
        if (String.IsNullOrEmpty(_adMobAppId))
        {
            Debug.LogError("AdMobHandler: Ad Mob app id is not set!");
            return;
        }

        MobileAds.Initialize(_adMobAppId);
        InitRewardedVideoAd();
        InitInterstitialAd();
        InitBannerAd();
    }

    #region Private Methods

    private void InitRewardedVideoAd()
    {
        // Each Init helper returns early on its own missing id, which leaves only that format's
        // object unassigned.
        if (String.IsNullOrEmpty(_adMobRewardedAdId))
        {
            Debug.LogError("AdMobHandler: Ad Mob rewarded ad Id is not set !");
            return;
        }

        // The SDK exposes one shared rewarded object, which is why LoadAd takes the ad unit id
        // with each request.
        _rewardBasedVideoAd = RewardBasedVideoAd.Instance;

        _rewardBasedVideoAd.OnAdFailedToLoad += (sender, args) =>
        {
            SafelyCall(OnRewardedVideoAdFetchFailed, args.Message);
        };

        //start
        _rewardBasedVideoAd.OnAdStarted += (sender, args) =>
        {
            OnAdAudioStarted();

        };

        //show 
        _rewardBasedVideoAd.OnAdOpening += (sender, args) =>
        {
            // The show callback goes through CallWithDelay instead of being called directly from
            // the SDK event.
            CallWithDelay(() =>
            {
                SafelyCall(OnRewardedVideoAdShow, args.ToString());
            });
        };

        _rewardBasedVideoAd.OnAdClosed += (sender, args) =>
        {
            OnAdAudioFinished();

            CallWithDelay(() =>
            {
                SafelyCall(OnRewardedVideoAdHide, args.ToString());

                // Example: the reward event sets the flag, and on close the hide callback fires,
                // then complete, and the flag resets; if the user closes before a reward, hide
                // fires, then incomplete and show-failed.
                if (_wasRewardedVideoSuccessfullyWatched)
                {
                    _wasRewardedVideoSuccessfullyWatched = false;
                    SafelyCall(OnRewardedVideoAdResultComplete, args.ToString());
                }
                else
                {
                    SafelyCall(OnRewardedVideoAdResultIncomplete, args.ToString());
                    SafelyCall(OnRewardedVideoAdShowFailed, args.ToString());
                }

            });
        };

        //Load
        _rewardBasedVideoAd.OnAdLoaded += (sender, args) =>
        {
            SafelyCall(OnRewardedVideoAdAvailable, args.ToString());

        };

        //Reward
        _rewardBasedVideoAd.OnAdRewarded += (sender, args) =>
        {
            OnRewardedVideoSuccessfullyWatched();

        };
    }

    private void InitInterstitialAd()
    {

        if (string.IsNullOrEmpty(_adMobInterstitialAdId))
        {
            Debug.LogError("AdMobHandler: Ad Mob interstitial ad Id is not set !");
            return;
        }

        // Unlike the rewarded ad, the interstitial binds its ad unit id at construction, and only
        // this line assigns _interstitialAd.
        _interstitialAd = new InterstitialAd(_adMobInterstitialAdId);

        //hide
        _interstitialAd.OnAdClosed += (sender, args) =>
        {
            OnAdAudioFinished();

            CallWithDelay(() =>
            {
                SafelyCall(OnInterstitialAdHide, args.ToString());

            });
        };

        //fetch fail
        _interstitialAd.OnAdFailedToLoad += (sender, args) =>
        {
            SafelyCall(OnInterstitialAdFetchFailed, args.Message);
        };

        //Load
        _interstitialAd.OnAdLoaded += (sender, args) =>
        {
            SafelyCall(OnInterstitialAdAvailable, args.ToString());

        };

        //Show
        _interstitialAd.OnAdOpening += (sender, args) =>
        {
            // Audio start and the show callback run directly in the SDK event, while the close
            // side goes through CallWithDelay.
            OnAdAudioStarted();
            SafelyCall(OnInterstitialAdShow, args.ToString());
        };

        // Interstitials are requested at init; rewarded video waits for an explicit
        // PreloadRewardedVideoAd.
        PreloadInterstitialAd();
    }

    private void InitBannerAd()
    {
        if (string.IsNullOrEmpty(_adMobBannerAdId))
        {
            Debug.LogError("AdMobHandler: Ad Mob banner ad Id is not set !");
            return;
        }

        // The starting position comes from bannerPosition and is mapped the same way as in
        // ConvertBannerPositionToAdPosition: Bottom gives AdPosition.Bottom, and every other value
        // gives Top.
        var adPosition = bannerPosition == BannerPosition.Bottom ? AdPosition.Bottom : AdPosition.Top;

        _bannerAd = new BannerView(_adMobBannerAdId, AdSize.SmartBanner, adPosition);


        //Load
        _bannerAd.OnAdLoaded += (sender, args) =>
        {
            SafelyCall(OnBannerAdLoaded, args.ToString());

            // A loaded banner stays hidden unless the game has asked for it with ShowBannerAd.
            if (!_isBannerShown)
            {
                _bannerAd.Hide();
            }

        };

        //Fail
        _bannerAd.OnAdFailedToLoad += (sender, args) =>
        {
            SafelyCall(OnBannerAdError, args.ToString());

        };


        //Click
        _bannerAd.OnAdLeavingApplication += (sender, args) =>
        {
            SafelyCall(OnBannerAdLeaveApplication, args.ToString());

        };

        // Loading starts at init, and the load handler keeps the result hidden until ShowBannerAd
        // is called.
        RequestBannerAd();
    }

    private void RequestBannerAd()
    {
        AdRequest.Builder builder = new AdRequest.Builder();

        AdRequest request = builder.Build();

        _bannerAd.LoadAd(request);
    }

    private AdPosition ConvertBannerPositionToAdPosition(BannerPosition position)
    {
        // Every value other than Bottom maps to Top.
        return position == BannerPosition.Bottom ? AdPosition.Bottom : AdPosition.Top;
    }

    #endregion

    private void OnRewardedVideoSuccessfullyWatched()
    {
        _wasRewardedVideoSuccessfullyWatched = true;
    }
}
