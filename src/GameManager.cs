/*
 * Runs one parking level. On start it records the level in PlayerPrefs, activates the chosen car
 * and resets shared state. Each frame it counts down the mission clock, updates the timer text,
 * reacts to crash counts and decides the outcome. Parking succeeds when both static trigger flags
 * are set and the Communicator's car speed is under 1. A crash count of 3 or the clock running out
 * fails it. Button handlers restore Time.timeScale and reload scenes, and ad requests go by
 * SendMessage to an object tagged adsObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    Communicator stats;
    public GameObject[] cars;
    /// <summary>
    /// These are static, so they keep their values across scene loads. Start and the parking branch
    /// in Update clear them.
    /// </summary>
    public static bool isfrontTriggerCar = false, isRearTriggerCar;
    public GameObject controlsCanvas, secondaryCanvas;

    public GameObject MissionFailedText, missionCompletedText, music, NextlevelButton, damage_1, damage_2, damage_3;
    /// <summary>
    /// Total seconds shown on the timer text; missiontime starts at the same 180 and is what Update
    /// and the star rating use.
    /// </summary>
    private float timeLimit = 3 * 60;
    public GameObject[] stars;
    public Text timeElapsed, missionEndTime;
    public GameObject missionStars3, missionStars2, missionStars1, missionStars0;
    public GameObject SteeringHide;
    public float timeCount, timeCountMisionComplished;
    public float startTime;
    public bool missionFail;
    /// <summary>
    /// Counts down by scaled Time.deltaTime, so it stops while Time.timeScale is 0 (paused or
    /// finished).
    /// </summary>
    float missiontime = 180;
    public Text timeRunning;
    public GameObject pauseMenu, PauseButton, admobObject;
    /// <summary>
    /// True until the first end-of-level ad is shown, so at most one level-complete or level-failed
    /// ad is shown per scene load.
    /// </summary>
    public bool gameStatus;
    public AudioClip CrashVoice;
    public AudioClip parkingsound;

    // Use this for initialization
    void Start()
    {

        gameStatus = true;
        stats = Communicator.GetInstance();



        if (admobObject == null)
        {
            admobObject = GameObject.FindGameObjectWithTag("adsObject");

        }


        PlayerPrefs.SetInt("lastloadedLevel", Application.loadedLevel);
        PlayerPrefs.Save();
        PlayerPrefs.SetInt("last", Application.loadedLevel);
        PlayerPrefs.Save();
        stats.controlSettings = PlayerPrefs.GetInt("ControlSettings", 0);
        // SelectedCar must be a valid index into cars, or this throws; the default 0 activates the
        // first car.
        cars[PlayerPrefs.GetInt("SelectedCar", 0)].SetActive(true);

        controlsCanvas.SetActive(true);
        music = GameObject.Find("Music");
        CacheAllAds();

        stats.gameState = 0;
        // Time.timeScale is global and persists across scene loads, so it is reset here in case an
        // earlier scene froze it.
        Time.timeScale = 1;
        missionFail = false;
        isfrontTriggerCar = isRearTriggerCar = false;



    }


    // Update is called once per frame
    void Update()
    {
        missiontime -= Time.deltaTime;
        // The crash check runs before the outcome checks, so a third crash or a timeout sets
        // gameState to 5 in time for the failure branch below in the same frame, unless the
        // parking branch wins.
        CheckIfCrashed();
        CalculateAndPrintTime();

        // Retries the tag lookup every frame until the ad object exists, then caches ads once.
        if (admobObject == null)
        {
            admobObject = GameObject.FindGameObjectWithTag("adsObject");

            if (admobObject != null)
            {
                CacheAllAds();
            }

        }

        // Branch order sets priority: a successful park beats a crash failure, which beats a
        // timeout.
        if (isfrontTriggerCar && isRearTriggerCar && stats.carVelocity < 1)
        {
            AudioSource.PlayClipAtPoint(parkingsound, transform.position);
            GameEndGuiActive();
            Handheld.Vibrate();
            stats.gameState = 4;

            // Keeps the highest value: on scene 3 with 2 stored it becomes 4; with 5 stored it
            // stays 5.
            if (PlayerPrefs.GetInt("CompletedLevels") < (Application.loadedLevel + 1))
            {
                PlayerPrefs.SetInt("CompletedLevels", Application.loadedLevel + 1);
            }

            PlayerPrefs.Save();
            Time.timeScale = 0;
            // Clearing the flags stops this branch from repeating on the next frame.
            isfrontTriggerCar = false;
            isRearTriggerCar = false;
            PauseButton.SetActive(false);
            secondaryCanvas.SetActive(true);
            NextlevelButton.SetActive(true);
            missionCompletedText.SetActive(true);
            if (gameStatus)
            {


                ShowLevelCompleteAd();
                gameStatus = false;
            }
        }
        else if (stats.gameState == 5)
        {
            // Failure comes from CheckIfCrashed, which has already set Time.timeScale to 0.
            PauseButton.SetActive(false);
            secondaryCanvas.SetActive(true);

            MissionFailedText.SetActive(true);
            missionFail = false;
            if (gameStatus)
            {
                ShowLevelFailedAd();
                gameStatus = false;
            }
        }

        else if (missiontime <= 0)
        {
            Time.timeScale = 0;
            PauseButton.SetActive(false);
            secondaryCanvas.SetActive(true);

            MissionFailedText.SetActive(true);
            missionFail = false;
            if (gameStatus)
            {

                ShowLevelFailedAd();
                gameStatus = false;
            }

        }

    }



    /// <summary>
    /// Each damage overlay appears once, because its branch requires that overlay to be inactive.
    /// Only the exact counts 1, 2 and 3 match, so a count that skips a value skips that stage.
    /// </summary>
    public void CheckIfCrashed()
    {
        missionFail = false;

        if (stats.crashCount == 1 && !damage_1.gameObject.activeSelf)
        {
            AudioSource.PlayClipAtPoint(CrashVoice, transform.position);

            damage_1.gameObject.SetActive(true);
            Handheld.Vibrate();

        }
        else if (stats.crashCount == 2 && !damage_2.gameObject.activeSelf)
        {
            AudioSource.PlayClipAtPoint(CrashVoice, transform.position);
            damage_2.gameObject.SetActive(true);
            Handheld.Vibrate();
        }
        else if ((stats.crashCount == 3 || missiontime <= 0) && !damage_3.gameObject.activeSelf)
        {
            // The third stage also fires on timeout and ends the run: gameState 5, frozen time,
            // the final time copied and the zero-star result shown.
            AudioSource.PlayClipAtPoint(CrashVoice, transform.position);
            damage_3.gameObject.SetActive(true);
            stats.gameState = 5;
            Handheld.Vibrate();
            missionFail = true;
            Time.timeScale = 0;
            missionEndTime.text = timeElapsed.text;
            missionStars0.gameObject.SetActive(true);

        }

    }
    public void CalculateAndPrintTime()
    {
        // Remaining = timeLimit + startTime - timeSinceLevelLoad, rounded to whole seconds. Example:
        // 180 + 0 - 75.4 = 104.6, rounded 105, shown as "1 : 45" (floor of 105/60, 105 % 60).
        timeElapsed.text = "Time : " + Mathf.FloorToInt(Mathf.Round(timeLimit + startTime - Time.timeSinceLevelLoad) / 60) + " : " + (Mathf.Round(timeLimit + startTime - Time.timeSinceLevelLoad) % 60);
    }

    /// <summary>
    /// Star rating comes from the remaining mission seconds: 120 or more gives three stars, under
    /// 120 two, and under 60 one, with the later check overriding. Example: parked with 45 seconds
    /// left shows one star; with 130 left, three.
    /// </summary>
    public void GameEndGuiActive()
    {
        missionEndTime.text = timeElapsed.text;
        missionEndTime.gameObject.SetActive(true);
        if (missiontime >= 120)
        {
            missionStars3.gameObject.SetActive(true);
            missionStars2.gameObject.SetActive(false);
            missionStars1.gameObject.SetActive(false);
            missionStars0.gameObject.SetActive(false);
        }
        else if (missiontime < 120)
        {
            missionStars3.gameObject.SetActive(false);
            missionStars2.gameObject.SetActive(true);
            missionStars1.gameObject.SetActive(false);
            missionStars0.gameObject.SetActive(false);
        }


        if (missiontime < 60)
        {
            missionStars3.gameObject.SetActive(false);
            missionStars2.gameObject.SetActive(false);
            missionStars1.gameObject.SetActive(true);
            missionStars0.gameObject.SetActive(false);

        }

        else if (Time.timeSinceLevelLoad <= 0)
        {
            missionStars3.gameObject.SetActive(false);
            missionStars2.gameObject.SetActive(false);
            missionStars1.gameObject.SetActive(false);
            missionStars0.gameObject.SetActive(true);
        }



    }
    /// <summary>
    /// MainMenuPressed and MainMenu do the same thing: unfreeze time, call DestroyInstance on the
    /// Communicator, then load scene 1.
    /// </summary>
    public void MainMenuPressed()
    {
        Time.timeScale = 1;
        stats.DestroyInstance();
        Application.LoadLevel(1);

    }

    public void RestartPressed()
    {

        // Shows an interstitial by name, then resets state and reloads the current scene index.
        admobObject.SendMessage("ShowAdmobInterstitial");
        stats.gameState = 0;
        Time.timeScale = 1;
        stats.DestroyInstance();
        Application.LoadLevel(Application.loadedLevel);
        PauseButton.SetActive(true);
        secondaryCanvas.SetActive(false);
        NextlevelButton.SetActive(false);
        missionCompletedText.SetActive(false);

    }
    public void NextLevelPressed()
    {

        Time.timeScale = 1;
        stats.DestroyInstance();
        // The next level is the next build index, which must exist in the build settings.
        Application.LoadLevel(Application.loadedLevel + 1);

    }

    public void Pause()
    {
        // Sends the interstitial request before freezing time; admobObject must be set, since
        // there is no null check here.
        admobObject.SendMessage("ShowAdmobInterstitial");
        Time.timeScale = 0;
        pauseMenu.SetActive(true);

    }
    public void Resume()
    {

        Time.timeScale = 1;
        pauseMenu.SetActive(false);


    }
    public void Restart()
    {

        Time.timeScale = 1;
        stats.DestroyInstance();
        Application.LoadLevel(Application.loadedLevel);


    }
    public void MainMenu()
    {

        Time.timeScale = 1;
        stats.DestroyInstance();
        Application.LoadLevel(1);

    }


    /// <summary>
    /// When admobObject is null, these three methods only look it up by tag and send nothing, so
    /// that call's request is dropped.
    /// </summary>
    public void CacheAllAds()
    {
        if (admobObject != null)
        {
            admobObject.SendMessage("CacheInterstitialNew");
        }

        else
        {
            admobObject = GameObject.FindGameObjectWithTag("adsObject");
        }
    }

    public void ShowLevelCompleteAd()
    {
        if (admobObject != null)
        {
            admobObject.SendMessage("ShowAdsLevelComplete");
        }

        else
        {
            admobObject = GameObject.FindGameObjectWithTag("adsObject");
        }
    }

    public void ShowLevelFailedAd()
    {
        if (admobObject != null)
        {
            admobObject.SendMessage("ShowAdsGameOver");
        }

        else
        {
            admobObject = GameObject.FindGameObjectWithTag("adsObject");
        }
    }




}
