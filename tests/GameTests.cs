/*
 * Plays the boot and level scenes frame by frame and checks the game's rules only through what can
 * be observed: active objects, PlayerPrefs, Time, Communicator, counted console lines and the
 * messages recorded in spy.asked. Level(n) opens scene n and returns its GameManager. A single
 * long Host.RunFrame is used to move the level clock by many seconds at once.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests : Harness
{
    [Fact]
    public void BootRecordsLevelZeroAsksForAnAdAndOpensTheMenu()
    {
        // Both values are preset to 5, so reading 0 afterwards shows that boot wrote them and that
        // this is not GetInt's default.
        PlayerPrefs.SetInt("lastloadedLevel", 5);
        PlayerPrefs.SetInt("last", 5);
        Application.LoadLevel(0);
        Frames(1);
        Assert.Equal(0, PlayerPrefs.GetInt("lastloadedLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("last"));
        Assert.Equal(new[] { "ShowAdsLevelComplete" }, spy.asked);
        // The second frame finishes loading the menu. Host.RunFrame keeps only objects passed to
        // DontDestroyOnLoad, so the ad object survives and BootStrap does not.
        Frames(1);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Null(GameObject.Find("BootStrap"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("adsObject"));
    }

    [Fact]
    public void CheckpointFiresForThePlayerOnlyAndOpensTheNext()
    {
        Level(2);
        GameObject first = GameObject.Find("CheckPoint 1");
        // The cone keeps the default "Untagged" tag, so the checkpoint must ignore it.
        first.SendMessage("OnTriggerEnter", new GameObject("Cone").AddComponent<Collider>());
        Assert.Same(first, GameObject.Find("CheckPoint 1"));
        // Find skips inactive objects, so this shows that CheckPoint 2 is still switched off.
        Assert.Null(GameObject.Find("CheckPoint 2"));
        Collider car = GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>();
        first.SendMessage("OnTriggerEnter", car);
        Assert.Null(GameObject.Find("CheckPoint 1"));
        GameObject.Find("CheckPoint 2").SendMessage("OnTriggerEnter", car);
        Assert.Null(GameObject.Find("CheckPoint 2"));
        Assert.Equal(2, Count("Sound: CheckPointSound"));
    }

    [Fact]
    public void LevelStartAppliesSavedSettingsAndCachesAds()
    {
        // Car index 1 should be the only active car. timeScale is preset to 0 to prove that the
        // level start sets it back to 1.
        PlayerPrefs.SetInt("SelectedCar", 1);
        PlayerPrefs.SetInt("ControlSettings", 2);
        Time.timeScale = 0;
        GameManager manager = Level(3);
        Assert.Equal(new[] { false, true }, manager.cars.Select(car => car.activeSelf));
        Assert.Equal(2, Communicator.GetInstance().controlSettings);
        Assert.Equal(3, PlayerPrefs.GetInt("lastloadedLevel"));
        Assert.Equal(3, PlayerPrefs.GetInt("last"));
        Assert.True(manager.controlsCanvas.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Same(spy.gameObject, manager.admobObject);
        Assert.Equal(new[] { "CacheInterstitialNew" }, spy.asked);
    }

    [Fact]
    public void ClockCountsDownAndStopsWhilePaused()
    {
        GameManager manager = Level(2);
        // The expected texts imply a 180 second limit. About 75.4 s have passed, so about 104.6 s
        // remain, shown as 1 : 45.
        Host.RunFrame(75.4f - 1 / 60f);
        Assert.Equal("Time : 1 : 45", manager.timeElapsed.text);
        manager.Pause();
        // While paused timeScale is 0, so deltaTime is 0 and even a 30 second frame leaves the
        // clock unchanged.
        Host.RunFrame(30);
        Assert.Equal("Time : 1 : 45", manager.timeElapsed.text);
    }

    [Fact]
    public void CrashesShowDamageOnceAndTheThirdFailsTheMission()
    {
        GameManager manager = Level(2);
        Communicator stats = Communicator.GetInstance();
        stats.crashCount = 1;
        // Several frames at the same count should give one damage step, one vibration and one
        // sound, not one per frame.
        Frames(3);
        Assert.Equal(new[] { true, false, false }, new[] { manager.damage_1, manager.damage_2, manager.damage_3 }.Select(d => d.activeSelf));
        Assert.Equal(1, Count("Vibrate"));
        Assert.Equal(1, Count("Sound: CrashVoice"));
        stats.crashCount = 2;
        Frames(3);
        Assert.True(manager.damage_2.activeSelf);
        Assert.Equal(2, Count("Vibrate"));
        Assert.False(manager.MissionFailedText.activeSelf);
        stats.crashCount = 3;
        Frames(5);
        Assert.True(manager.damage_3.activeSelf);
        Assert.Equal(3, Count("Vibrate"));
        Assert.Equal(5, stats.gameState);
        Assert.Equal(0, Time.timeScale);
        // The crash ends the level almost at once, so the full 3 minutes still show.
        Assert.Equal("Time : 3 : 0", manager.missionEndTime.text);
        Assert.True(manager.missionStars0.activeSelf);
        Assert.True(manager.MissionFailedText.activeSelf);
        Assert.Equal(new[] { "CacheInterstitialNew", "ShowAdsGameOver" }, spy.asked);
    }

    [Theory]
    [InlineData(30, 3)]
    [InlineData(90, 2)]
    [InlineData(150, 1)]
    public void ParkingEndsTheLevelWithStarsByTimeLeft(float seconds, int stars)
    {
        PlayerPrefs.SetInt("CompletedLevels", 0);
        GameManager manager = Level(2);
        // One long frame uses up the given seconds: 30, 90 and 150 s should earn 3, 2 and 1 stars.
        Host.RunFrame(seconds);
        Communicator.GetInstance().carVelocity = 0.5f;
        GameManager.isfrontTriggerCar = GameManager.isRearTriggerCar = true;
        Frames(3);
        GameObject[] groups = { manager.missionStars0, manager.missionStars1, manager.missionStars2, manager.missionStars3 };
        // Exactly one star group may be active: the one whose index equals the expected star
        // count.
        Assert.Equal(new[] { stars }, Enumerable.Range(0, 4).Where(i => groups[i].activeSelf));
        Assert.True(manager.missionEndTime.gameObject.activeSelf && manager.secondaryCanvas.activeSelf);
        Assert.True(manager.missionCompletedText.activeSelf && manager.NextlevelButton.activeSelf);
        Assert.False(manager.PauseButton.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.False(GameManager.isfrontTriggerCar || GameManager.isRearTriggerCar);
        Assert.Equal(1, Count("Sound: parkingsound"));
        Assert.Equal(1, Count("Vibrate"));
        Assert.Equal(new[] { "CacheInterstitialNew", "ShowAdsLevelComplete" }, spy.asked);
        // Finishing level 2 raises CompletedLevels from 0 to 3.
        Assert.Equal(3, PlayerPrefs.GetInt("CompletedLevels"));
    }

    [Fact]
    public void NotParkedWhileMovingOrOnOneTriggerAndProgressNeverDrops()
    {
        PlayerPrefs.SetInt("CompletedLevels", 5);
        GameManager manager = Level(2);
        // A speed of 1 counts as moving even with both triggers set, unlike the 0.5 above.
        Communicator.GetInstance().carVelocity = 1;
        GameManager.isfrontTriggerCar = GameManager.isRearTriggerCar = true;
        Frames(1);
        Communicator.GetInstance().carVelocity = 0;
        GameManager.isRearTriggerCar = false;
        Frames(1);
        Assert.False(manager.missionCompletedText.activeSelf);
        GameManager.isRearTriggerCar = true;
        Frames(1);
        Assert.True(manager.missionCompletedText.activeSelf);
        // Progress already at 5 is not lowered by completing level 2.
        Assert.Equal(5, PlayerPrefs.GetInt("CompletedLevels"));
    }

    [Fact]
    public void TimeOutFailsTheMissionAndAsksForOneAd()
    {
        GameManager manager = Level(2);
        // One second before the limit nothing has failed. The following frames cross the limit,
        // and the game-over ad must be asked for only once.
        Host.RunFrame(179);
        Assert.False(manager.MissionFailedText.activeSelf);
        Frames(70);
        Assert.True(manager.MissionFailedText.activeSelf && manager.secondaryCanvas.activeSelf);
        Assert.Equal(new[] { "CacheInterstitialNew", "ShowAdsGameOver" }, spy.asked);
    }

    [Fact]
    public void PauseShowsTheMenuWithAnAdAndResumeHidesIt()
    {
        GameManager manager = Level(2);
        manager.Pause();
        Assert.True(manager.pauseMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "CacheInterstitialNew", "ShowAdmobInterstitial" }, spy.asked);
        manager.Resume();
        Assert.False(manager.pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartNextAndMenuButtonsLoadTheirSceneWithFreshState()
    {
        (Action<GameManager> press, int scene)[] buttons =
        {
            (m => m.Restart(), 2), (m => m.RestartPressed(), 2), (m => m.NextLevelPressed(), 3),
            (m => m.MainMenu(), 1), (m => m.MainMenuPressed(), 1)
        };
        // Each button is pressed in a fresh level, after its state has been dirtied as a finished
        // level would leave it.
        foreach ((Action<GameManager> press, int scene) in buttons)
        {
            GameManager manager = Level(2);
            Communicator.GetInstance().crashCount = 2;
            Time.timeScale = 0;
            // The car was on both triggers, moving, when the level ended.
            GameManager.isfrontTriggerCar = GameManager.isRearTriggerCar = true;
            press(manager);
            Frames(1);
            Assert.Equal(scene, Application.loadedLevel);
            Assert.Null(GameObject.Find("Mission Completed"));
            Assert.Equal(1, Time.timeScale);
            // After the load, GetInstance returns a fresh Communicator whose crash count is 0.
            Assert.Equal(0, Communicator.GetInstance().crashCount);
        }
    }
}
