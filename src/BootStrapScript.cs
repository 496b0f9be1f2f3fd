/*
 * Startup scene script that resets the saved level index, shows a level-complete ad, records this
 * scene as last, then loads scene 1.
 */
using UnityEngine;

public class BootStrapScript : MonoBehaviour
{
    public GameObject admobObject;
    private Communicator stats;

    // Use this for initialization
    void Start()
    {
        stats = Communicator.GetInstance();
        PlayerPrefs.SetInt("lastloadedLevel", 0);
        PlayerPrefs.Save();
        ShowLevelCompleteAd();
        PlayerPrefs.SetInt("last", Application.loadedLevel);
        PlayerPrefs.Save();
        Application.LoadLevel(1);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void CacheStartupAd()
    {
        admobObject.SendMessage("CacheChartboostStartupAd");
    }

    public void ShowLevelCompleteAd()
    {
        // Sent by name, so admobObject needs a component method with this exact name.
        admobObject.SendMessage("ShowAdsLevelComplete");
    }


}
