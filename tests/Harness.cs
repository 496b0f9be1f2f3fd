using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ChartboostSDK;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

// Engine state is static, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh on the example's scenes, with every network filling, the
/// console captured and a Spy beside the ad object.
/// </summary>
public abstract class Harness
{
    protected readonly StringWriter output = new StringWriter();
    protected Spy spy;

    protected Harness()
    {
        Console.SetOut(output);
        AdMobAd.HasFill = Chartboost.HasFill = Advertisement.HasFill = true;
        GameManager.isfrontTriggerCar = GameManager.isRearTriggerCar = false;
        Communicator.GetInstance().DestroyInstance();
        Host.scenes = (Action[])Program.Scenes.Clone();
        Host.scenes[0] = () =>
        {
            // A fresh boot: the last boot's persistent ad object goes first.
            UnityEngine.Object.Destroy(GameObject.FindGameObjectWithTag("adsObject"));
            Program.Boot();
            spy = GameObject.FindGameObjectWithTag("adsObject").AddComponent<Spy>();
        };
    }

    protected static void Frames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            Host.RunFrame(1 / 60f);
        }
    }

    /// <summary>
    /// Boots and opens the menu; returns the ad object.
    /// </summary>
    protected GameObject Boot()
    {
        Application.LoadLevel(0);
        Frames(2);
        return GameObject.FindGameObjectWithTag("adsObject");
    }

    /// <summary>
    /// Boots, opens the level as the menu would and runs its first frame; the Spy keeps only
    /// what the level asks.
    /// </summary>
    protected GameManager Level(int index)
    {
        Boot();
        spy.asked.Clear();
        Application.LoadLevel(index);
        Frames(1);
        return GameObject.Find("GameManager").GetComponent<GameManager>();
    }

    protected int Count(string text)
    {
        return output.ToString().Split('\n').Count(line => line.Contains(text));
    }
}

/// <summary>
/// Records the messages that reach the ad object.
/// </summary>
public class Spy : MonoBehaviour
{
    public readonly List<string> asked = new List<string>();
    void CacheInterstitialNew() => asked.Add(nameof(CacheInterstitialNew));
    void ShowAdsLevelComplete() => asked.Add(nameof(ShowAdsLevelComplete));
    void ShowAdsGameOver() => asked.Add(nameof(ShowAdsGameOver));
    void ShowAdmobInterstitial() => asked.Add(nameof(ShowAdmobInterstitial));
}
