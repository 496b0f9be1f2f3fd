using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start: it does Unity's part and no more. It builds the scenes as plain objects and runs
/// frames, so that every script runs from its own Awake, OnEnable, Start, Update and messages, and
/// plays one level: dotnet run --project example -- SECONDS CRASHES.
/// </summary>
public static class Program
{
    /// <summary>
    /// The build settings: boot, the main menu (whose scripts are not part of this code) and two
    /// levels.
    /// </summary>
    public static readonly Action[] Scenes = { Boot, Menu, Level, Level };

    public static void Main(string[] args)
    {
        float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 50;
        int crashes = args.Length > 1 ? int.Parse(args[1]) : 0;
        Host.scenes = Scenes;
        Application.LoadLevel(0);
        Host.RunFrame(1 / 60f);
        Host.RunFrame(1 / 60f);
        // The menu opens the first level.
        Application.LoadLevel(2);
        Host.RunFrame(1 / 60f);
        GameManager manager = GameObject.Find("GameManager").GetComponent<GameManager>();
        Collider car = GameObject.FindGameObjectWithTag("Player").GetComponent<Collider>();
        int frames = (int)(seconds * 60);
        for (int frame = 1; frame <= frames; frame++)
        {
            // What physics and the car's own scripts would do.
            if (frame == frames / 3 || frame == 2 * frames / 3)
            {
                GameObject.Find(frame == frames / 3 ? "CheckPoint 1" : "CheckPoint 2")?.SendMessage("OnTriggerEnter", car);
            }
            if (frame % 60 == 0 && frame / 60 <= crashes)
            {
                Communicator.GetInstance().crashCount++;
            }
            if (frame == frames)
            {
                Communicator.GetInstance().carVelocity = 0;
                GameManager.isfrontTriggerCar = true;
                GameManager.isRearTriggerCar = true;
            }
            Host.RunFrame(1 / 60f);
        }
        GameObject[] starGroups = { manager.missionStars3, manager.missionStars2, manager.missionStars1, manager.missionStars0 };
        Console.WriteLine("Mission end time: " + manager.missionEndTime.text);
        Console.WriteLine("Stars shown: " + starGroups.FirstOrDefault(s => s.activeSelf)?.name);
        Console.WriteLine("Mission completed shown: " + manager.missionCompletedText.activeSelf);
        Console.WriteLine("Mission failed shown: " + manager.MissionFailedText.activeSelf);
        Console.WriteLine("CompletedLevels: " + PlayerPrefs.GetInt("CompletedLevels"));
        manager.NextLevelPressed();
        Host.RunFrame(1 / 60f);
        Console.WriteLine("Level loaded: " + Application.loadedLevel);
    }

    public static void Boot()
    {
        GameObject ads = new GameObject("Ads") { tag = "adsObject" };
        ads.AddComponent<GoogleMobileAdsDemoScript>();
        new GameObject("BootStrap").AddComponent<BootStrapScript>().admobObject = ads;
    }

    public static void Menu()
    {
    }

    /// <summary>
    /// Placeholders for what the inspector sets; the ad object is left unset, so the manager
    /// finds it by its tag.
    /// </summary>
    public static void Level()
    {
        GameManager manager = new GameObject("GameManager").AddComponent<GameManager>();
        manager.cars = new[] { Car("Car 1"), Car("Car 2") };
        manager.controlsCanvas = Hidden("Controls Canvas");
        manager.secondaryCanvas = Hidden("Secondary Canvas");
        manager.MissionFailedText = Hidden("Mission Failed");
        manager.missionCompletedText = Hidden("Mission Completed");
        manager.NextlevelButton = Hidden("Next Level");
        manager.damage_1 = Hidden("Damage 1");
        manager.damage_2 = Hidden("Damage 2");
        manager.damage_3 = Hidden("Damage 3");
        manager.stars = new[] { Hidden("Star 1"), Hidden("Star 2"), Hidden("Star 3") };
        manager.timeElapsed = new GameObject("Time Elapsed").AddComponent<Text>();
        manager.missionEndTime = Hidden("Mission End Time").AddComponent<Text>();
        manager.timeRunning = new GameObject("Time Running").AddComponent<Text>();
        manager.missionStars3 = Hidden("Three Stars");
        manager.missionStars2 = Hidden("Two Stars");
        manager.missionStars1 = Hidden("One Star");
        manager.missionStars0 = Hidden("No Stars");
        manager.SteeringHide = new GameObject("Steering");
        manager.pauseMenu = Hidden("Pause Menu");
        manager.PauseButton = new GameObject("Pause Button");
        manager.CrashVoice = new AudioClip { name = "CrashVoice" };
        manager.parkingsound = new AudioClip { name = "parkingsound" };
        new GameObject("Music");
        CheckPoint first = new GameObject("CheckPoint 1").AddComponent<CheckPoint>();
        CheckPoint second = new GameObject("CheckPoint 2").AddComponent<CheckPoint>();
        first.CheckPointSound = second.CheckPointSound = new AudioClip { name = "CheckPointSound" };
        first.nextCheckPoint = second.gameObject;
        second.gameObject.SetActive(false);
    }

    private static GameObject Car(string name)
    {
        GameObject car = Hidden(name);
        car.tag = "Player";
        car.AddComponent<Collider>();
        return car;
    }

    private static GameObject Hidden(string name)
    {
        GameObject hidden = new GameObject(name);
        hidden.SetActive(false);
        return hidden;
    }
}
