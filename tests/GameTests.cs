using UnityEngine;
using Xunit;

public class GameTests : Harness
{
    [Fact]
    public void BootRecordsLevelZeroAsksForAnAdAndOpensTheMenu()
    {
        PlayerPrefs.SetInt("lastloadedLevel", 5);
        PlayerPrefs.SetInt("last", 5);
        Application.LoadLevel(0);
        Frames(1);
        Assert.Equal(0, PlayerPrefs.GetInt("lastloadedLevel"));
        Assert.Equal(0, PlayerPrefs.GetInt("last"));
        Assert.Equal(new[] { "ShowAdsLevelComplete" }, spy.asked);
        Frames(1);
        Assert.Equal(1, Application.loadedLevel);
        Assert.Null(GameObject.Find("BootStrap"));
        Assert.NotNull(GameObject.FindGameObjectWithTag("adsObject"));
    }
}
