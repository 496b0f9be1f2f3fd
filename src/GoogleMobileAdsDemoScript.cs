/*
 * Ad controller that stays alive across scene loads and serves Google Mobile Ads (banner,
 * interstitial, rewarded video), Chartboost and Unity Ads. OnEnable requests an interstitial and a
 * banner and caches Chartboost placements. Start wires the rewarded-video events and loads one.
 * AdMob event handlers set the static interstitialReady and rewardedVideoReady flags, which the
 * show methods read. Other scripts reach these methods by name through SendMessage, and each
 * ShowAds method walks a fallback chain, showing at most one ad.
 */
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using System;
using UnityEngine.Advertisements;

public class GoogleMobileAdsDemoScript : MonoBehaviour
{
    private bool addcontentvisible = false;
    private BannerView bannerView;
    private InterstitialAd interstitial;
    private RewardBasedVideoAd rewardBasedVideo;
    private float deltaTime = 0.0f;

    private static string outputMessage = string.Empty;
    public static string OutputMessage
    {
        set { outputMessage = value; }
    }

    /// <summary>
    /// Static, so readiness is shared by every instance and kept across scene loads; OnEnable
    /// resets the interstitial flag.
    /// </summary>
    static bool interstitialReady = false, rewardedVideoReady = false;
    private bool isavailable;

    /// <summary>
    /// Read by the interstitial show methods, which skip the AdMob interstitial while this is true.
    /// </summary>
    public static bool isChartboostPlaying;



    void Awake()
    {
        // The object and its loaded ads survive scene loads instead of being destroyed with the
        // scene.
        DontDestroyOnLoad(gameObject);
    }

    void OnEnable()
    {
        // OnEnable runs before Start. Clearing the flag first forces CacheInterstitialNew to
        // request a fresh interstitial, so interstitial is non-null once this returns.
        interstitialReady = false;
        CacheInterstitialNew();
        RequestBanner();
        Chartboost.cacheMoreApps(CBLocation.Default);
        Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID");
    }

    // Use this for initialization
    void Start()
    {

        // Handlers are attached before RequestRewardBasedVideo so its load result event is not
        // missed.
        rewardBasedVideo = RewardBasedVideoAd.Instance;

        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        RequestRewardBasedVideo();

    }

    // Update is called once per frame
    void Update()
    {
        // Exponential smoothing of frame time with weight 0.1: from 0.020 with a 0.030 frame, it
        // becomes 0.020 + 0.1 times 0.010 = 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;



    }

    /// <summary>
    /// Each Chartboost location is cached only when nothing is cached there, so repeated calls are
    /// cheap. The AdMob interstitial is re-requested whenever the flag says it is not loaded,
    /// replacing the previous InterstitialAd.
    /// </summary>
    void CacheInterstitialNew()
    {
        if (interstitialReady == false)
        {
            RequestInterstitial();
            interstitialReady = false;
        }
        if (Chartboost.hasInterstitial(CBLocation.MainMenu) == false)
        {
            Chartboost.cacheInterstitial(CBLocation.MainMenu);
        }
        if (Chartboost.hasInterstitial(CBLocation.GameOver) == false)
        {
            Chartboost.cacheInterstitial(CBLocation.GameOver);
        }
        if (Chartboost.hasInterstitial(CBLocation.LevelComplete) == false)
        {
            Chartboost.cacheInterstitial(CBLocation.LevelComplete);
        }
        if (Chartboost.hasRewardedVideo(CBLocation.Achievements) == false)
        {
            Chartboost.cacheRewardedVideo(CBLocation.Achievements);
        }
        if (Chartboost.hasRewardedVideo(CBLocation.LevelComplete) == false)
        {
            Chartboost.cacheRewardedVideo(CBLocation.LevelComplete);
        }
        // The more-apps cache is also requested unconditionally in OnEnable; this one checks
        // first.
        if (Chartboost.hasMoreApps(CBLocation.Default) == false)
        {
            Chartboost.cacheMoreApps(CBLocation.Default);
        }
    }

    public void Show_More_Apps()
    {
        if (Chartboost.hasMoreApps(CBLocation.Default))
        {
            Chartboost.showMoreApps(CBLocation.Default);
        }
    }


    /// <summary>
    /// Fallback order: Chartboost main menu, Unity Ads placements mainmenudefault then
    /// mainmenurewarded, AdMob interstitial, then AdMob rewarded video; nothing is shown if none is
    /// ready.
    /// </summary>
    public void ShowAdsMainMenu()
    {
        if (Chartboost.hasInterstitial(CBLocation.MainMenu))
        {
            Chartboost.showInterstitial(CBLocation.MainMenu);
        }
        else if (Advertisement.IsReady("mainmenudefault"))
        {
            Advertisement.Show("mainmenudefault");
        }
        else if (Advertisement.IsReady("mainmenurewarded"))
        {
            Advertisement.Show("mainmenurewarded");
        }
        else if (interstitialReady)
        {
            ShowInterstitial();
        }
        else if (rewardedVideoReady)
        {
            // Shown on the flag alone, without IsLoaded; the flag is set true only by the loaded
            // event and cleared by open, start, close, failure and leave.
            rewardBasedVideo.Show();
        }
    }




    /// <summary>
    /// Same idea as ShowAdsMainMenu, but the rewarded video is tried before the AdMob interstitial.
    /// </summary>
    public void ShowAdsLevelComplete()
    {
        if (Chartboost.hasInterstitial(CBLocation.LevelComplete))
        {
            Chartboost.showInterstitial(CBLocation.LevelComplete);
        }


        else if (Advertisement.IsReady("LevelCompletedefault"))
        {
            Advertisement.Show("LevelCompletedefault");
        }

        else if (rewardedVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else if (interstitialReady)
        {
            ShowInterstitial();
        }
    }

    public void ShowAdsGameOver()
    {
        if (Chartboost.hasInterstitial(CBLocation.GameOver))
        {
            Chartboost.showInterstitial(CBLocation.GameOver);
        }

        else if (Advertisement.IsReady())
        {
            // Uses Unity Ads' default placement rather than a named one.
            Advertisement.Show();
        }

        else if (rewardedVideoReady)
        {
            rewardBasedVideo.Show();
        }
        else if (interstitialReady)
        {
            ShowInterstitial();
        }

    }

    /// <summary>
    /// Besides caching, this can show an ad: if a startup interstitial is already cached, it shows
    /// an AdMob interstitial if ready, or else a ready rewarded video. The cached startup ad itself
    /// is shown only by ShowChartboostStartupAd.
    /// </summary>
    public void CacheChartboostStartupAd()
    {
        if (Chartboost.hasInterstitial(CBLocation.Startup) == false)
        {
            Chartboost.cacheInterstitial(CBLocation.Startup);
        }

        else if (interstitialReady)
        {
            ShowInterstitial();
        }

        else if (rewardedVideoReady)
        {
            rewardBasedVideo.Show();
        }
    }

    public void ShowChartboostStartupAd()
    {
        Chartboost.showInterstitial(CBLocation.Startup);
    }

    public void ShowVideoAdsAchievement()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.Achievements))
        {
            Chartboost.showRewardedVideo(CBLocation.Achievements);
        }
    }

    /// <summary>
    /// Equivalent to returning Chartboost.hasRewardedVideo for the Achievements location.
    /// </summary>
    public bool HasVideoAdsAchievement()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.Achievements))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private void RequestBanner()
    {
        string adUnitId = "YOUR_ADMOB_BANNER_AD_UNIT_ID";
        // SmartBanner fits the screen width and is anchored to the bottom. Handlers are attached
        // before LoadAd, and the banner is shown only from HandleAdLoaded.
        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += HandleAdClosed;
        // Called when the ad click caused the user to leave the application.
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        bannerView.LoadAd(createAdRequest());
    }

    private void RequestInterstitial()
    {
        string adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        interstitial = new InterstitialAd(adUnitId);
        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is shown.
        interstitial.OnAdOpening += HandleInterstitialOpened;
        // Called when the ad is closed.
        interstitial.OnAdClosed += HandleInterstitialClosed;
        // Called when the ad click caused the user to leave the application.
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        interstitial.LoadAd(createAdRequest());
    }

    // Returns an ad request with custom ad targeting.
    private AdRequest createAdRequest()
    {
        // Every AdMob request (banner, interstitial, rewarded) gets these settings: the simulator
        // and one listed test device, a keyword, demographic and child-directed targeting, and a
        // background color extra.
        return new AdRequest.Builder()
                .AddTestDevice(AdRequest.TestDeviceSimulator)
                .AddTestDevice("0123456789ABCDEF0123456789ABCDEF")
                .AddKeyword("game")
                .SetGender(Gender.Male)
                .SetBirthday(new DateTime(1985, 1, 1))
                .TagForChildDirectedTreatment(false)
                .AddExtra("color_bg", "9B30FF")
                .Build();
    }

    private void RequestRewardBasedVideo()
    {
        string adUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";
        // The rewarded video is a shared singleton, so the ad unit id goes with each LoadAd call
        // instead of a constructor.
        rewardBasedVideo.LoadAd(createAdRequest(), adUnitId);
    }

    /// <summary>
    /// ShowInterstitial and ShowAdmobInterstitial apply the same guard: the ad is loaded, the
    /// Chartboost flag is not set and no Unity Ads ad is showing; otherwise they only log a line.
    /// The public one is the target for SendMessage callers.
    /// </summary>
    private void ShowInterstitial()
    {
        if (interstitial.IsLoaded() && isChartboostPlaying == false && Advertisement.isShowing == false)
        {
            interstitial.Show();
        }
        else
        {
            // print is MonoBehaviour's static wrapper around Debug.Log.
            MonoBehaviour.print("Interstitial is not ready yet.");
        }

    }

    private void ShowRewardBasedVideo()
    {
        if (rewardBasedVideo.IsLoaded())
        {
            rewardBasedVideo.Show();
        }
        else
        {
            MonoBehaviour.print("Reward based video ad is not ready yet.");
        }

    }

    public void ShowAdmobInterstitial()
    {
        if (interstitial.IsLoaded() && isChartboostPlaying == false && Advertisement.isShowing == false)
        {
            interstitial.Show();
        }
        else
        {
            MonoBehaviour.print("Interstitial is not ready yet.");
        }

    }
    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");
        // The banner becomes visible only once an ad has loaded.
        bannerView.Show();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed banner load is only logged.
        print("HandleFailedToReceiveAd event received with message: "
                            + args.Message);

    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");

    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");

    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLoaded event received.");
        // The only place interstitialReady turns true; opening, closing or failing clears it, so
        // each loaded interstitial is offered once.
        interstitialReady = true;
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        MonoBehaviour.print(
            "HandleInterstitialFailedToLoad event received with message: " + args.Message);
        interstitialReady = false;
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialOpened event received");
        interstitialReady = false;
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosing event received");
        interstitialReady = false;
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialClosed event received");

        interstitialReady = false;

    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        MonoBehaviour.print("HandleInterstitialLeftApplication event received");
    }

    #endregion

    #region RewardBasedVideo callback handlers

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLoaded event received.");
        // The only place rewardedVideoReady becomes true.
        rewardedVideoReady = true;
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print(
            "HandleRewardBasedVideoFailedToLoad event received with message: "
                             + args.Message);
        // A failed load leaves the flag false, so the ShowAds methods skip the rewarded video.
        rewardedVideoReady = false;
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoOpened event received");
        rewardedVideoReady = false;
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoStarted event received");
        rewardedVideoReady = false;
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoClosed event received");
        rewardedVideoReady = false;
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // Reward type and amount are only logged here.
        string type = args.Type;
        double amount = args.Amount;
        print(
            "HandleRewardBasedVideoRewarded event received for "
                        + amount.ToString() + " " + type);
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
        print("HandleRewardBasedVideoLeftApplication event received");
        rewardedVideoReady = false;
    }

    #endregion
}
