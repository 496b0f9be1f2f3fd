/*
 * Drives the ad object through booted scenes against the stubbed networks and reads the console to
 * see which ad each message shows. Said captures exactly what an action writes, and Shown keeps
 * only its " shown" lines. Chartboost's held ads and every HasFill switch are static, so
 * NothingHeld and NoChartboost drain them and switch them back. That way ads cached by an earlier
 * test cannot satisfy a later one.
 */
using System;
using System.Linq;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class AdTests : Harness
{
    const string Interstitial = "AdMob interstitial shown at YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";
    const string Rewarded = "AdMob rewarded video shown at YOUR_ADMOB_REWARDED_AD_UNIT_ID";

    [Fact]
    public void StartUpRequestsEachNetworkAndShowsTheBannerOnlyOnceLoaded()
    {
        // Draining first means the has... checks below can only pass on ads that this boot cached.
        NothingHeld();
        string said = Said(() => Boot());
        Assert.Contains("HandleInterstitialLoaded event received.", said);
        Assert.Contains("AdMob banner shown at Bottom", said);
        Assert.DoesNotContain("HandleAdOpened", said);
        Assert.True(Chartboost.hasInterstitial(CBLocation.MainMenu) && Chartboost.hasInterstitial(CBLocation.GameOver));
        Assert.True(Chartboost.hasInterstitial(CBLocation.LevelComplete) && Chartboost.hasRewardedVideo(CBLocation.LevelComplete));
        Assert.True(Chartboost.hasRewardedVideo(CBLocation.Achievements) && Chartboost.hasMoreApps(CBLocation.Default));
        Assert.True(Advertisement.IsReady());
        // With AdMob fill off, the next frame's answer raises OnAdFailedToLoad with "No fill". The
        // banner then stays unloaded, so its Show returns before writing.
        AdMobAd.HasFill = false;
        said = Said(() => Boot());
        Assert.Contains("HandleFailedToReceiveAd event received with message: No fill", said);
        Assert.DoesNotContain("AdMob banner shown", said);
    }

    [Theory]
    [InlineData("ShowAdsMainMenu", "Chartboost interstitial at MainMenu shown", "Unity Ads shown at mainmenudefault", Interstitial, Rewarded)]
    [InlineData("ShowAdsLevelComplete", "Chartboost interstitial at LevelComplete shown", "Unity Ads shown at LevelCompletedefault", Rewarded, Interstitial)]
    [InlineData("ShowAdsGameOver", "Chartboost interstitial at GameOver shown", "Unity Ads shown at the default placement", Rewarded, Interstitial)]
    public void EachMomentShowsOnlyTheFirstReadyNetwork(string moment, string chartboost, string unityAds, string admob, string lastAdmob)
    {
        // Each step takes away the network that just answered: a Chartboost show removes the held
        // ad, then NoChartboost empties the rest, and Unity Ads is switched off. The two AdMob ads
        // then show in the order given by the data.
        NothingHeld();
        GameObject ads = Boot();
        Assert.Equal(chartboost, Shown(ads, moment));
        NoChartboost();
        Assert.Equal(unityAds, Shown(ads, moment));
        // Unity Ads stays ready after a show, since IsReady checks only initialized and HasFill,
        // so it must be switched off before AdMob is reached.
        Advertisement.HasFill = false;
        Assert.Equal(admob, Shown(ads, moment));
        Assert.Equal(lastAdmob, Shown(ads, moment));
        // Both AdMob ads cleared loaded when shown, and no frame has run to answer a new load, so
        // nothing shows.
        Assert.Equal("", Shown(ads, moment));
    }

    [Fact]
    public void AdMobInterstitialShowsOnceAndIsRequestedOnlyWhenNoneIsReady()
    {
        GameObject ads = Boot();
        // No load line is expected, because the interstitial loaded at boot has not been shown
        // yet.
        Assert.DoesNotContain("HandleInterstitialLoaded", Said(() => CacheAndWait(ads)));
        Assert.Equal(Interstitial, Shown(ads, "ShowAdmobInterstitial"));
        Assert.Contains("Interstitial is not ready yet.", Said(() => ads.SendMessage("ShowAdmobInterstitial")));
        // Now that none is loaded, the request goes out and the frame in CacheAndWait answers it.
        Assert.Contains("HandleInterstitialLoaded", Said(() => CacheAndWait(ads)));
        Assert.Equal(Interstitial, Shown(ads, "ShowAdmobInterstitial"));
    }

    [Fact]
    public void StartupAdIsCachedFirstThenAdMobStandsInUntilItIsShown()
    {
        NothingHeld();
        // Scene 0 is created in this frame; the second frame answers the startup cache request.
        Application.LoadLevel(0);
        Frames(1);
        GameObject.Find("BootStrap").GetComponent<BootStrapScript>().CacheStartupAd();
        Frames(1);
        GameObject ads = GameObject.FindGameObjectWithTag("adsObject");
        Assert.True(Chartboost.hasInterstitial(CBLocation.Startup));
        // While the startup ad is cached but not yet shown, each call shows an AdMob ad instead:
        // first the interstitial, then the rewarded video.
        Assert.Equal(Interstitial, Shown(ads, "CacheChartboostStartupAd"));
        Assert.Equal(Rewarded, Shown(ads, "CacheChartboostStartupAd"));
        Assert.Equal("Chartboost interstitial at Startup shown", Shown(ads, "ShowChartboostStartupAd"));
    }

    [Fact]
    public void AchievementsVideoAndMoreAppsShowWhileHeld()
    {
        NothingHeld();
        GameObject ads = Boot();
        GoogleMobileAdsDemoScript script = ads.GetComponent<GoogleMobileAdsDemoScript>();
        Assert.True(script.HasVideoAdsAchievement());
        Assert.Equal("Chartboost rewarded video at Achievements shown", Shown(ads, "ShowVideoAdsAchievement"));
        // The show removed the held video, so the check turns false.
        Assert.False(script.HasVideoAdsAchievement());
        Assert.Equal("Chartboost more apps at Default shown", Shown(ads, "Show_More_Apps"));
    }

    [Fact]
    public void WatchedRewardedVideoLogsItsReward()
    {
        GameObject ads = Boot();
        NoChartboost();
        Advertisement.HasFill = false;
        // With Chartboost and Unity Ads out, the game-over moment reaches the AdMob rewarded video
        // first. Its Play raises OnAdRewarded with 10 coins.
        Assert.Contains("HandleRewardBasedVideoRewarded event received for 10 coins", Said(() => ads.SendMessage("ShowAdsGameOver")));
    }

    /// <summary>
    /// Boots once, so that what earlier tests left pending is answered, then uses up every
    /// Chartboost ad still held; the next boot starts with none.
    /// </summary>
    private void NothingHeld()
    {
        Boot();
        NoChartboost();
        // Fill is switched back on only after draining, so that late cache answers from earlier
        // boots could add nothing while the ads were being used up.
        Chartboost.HasFill = true;
    }

    private static void NoChartboost()
    {
        Chartboost.HasFill = false;
        // Shows every kind at every location; a show of an ad that is not held does nothing.
        foreach (CBLocation location in Enum.GetValues<CBLocation>())
        {
            Chartboost.showInterstitial(location);
            Chartboost.showRewardedVideo(location);
            Chartboost.showMoreApps(location);
        }
    }

    private static void CacheAndWait(GameObject ads)
    {
        ads.SendMessage("CacheInterstitialNew");
        // AdMob answers a load only through Host.NextFrame, so one frame must run before the
        // result is visible.
        Frames(1);
    }

    private string Said(Action act)
    {
        // The builder's length before the action marks where its text begins; the substring from
        // there is only what the action wrote.
        int start = output.GetStringBuilder().Length;
        act();
        return output.ToString().Substring(start);
    }

    /// <summary>
    /// The ads shown while the message runs, a line each.
    /// </summary>
    private string Shown(GameObject ads, string message)
    {
        // If no line matches, Join returns "", which the theory's last assertion expects.
        return string.Join("\n", Said(() => ads.SendMessage(message)).Split('\n').Where(line => line.Contains(" shown")));
    }
}
