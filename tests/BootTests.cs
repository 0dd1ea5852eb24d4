/*
 * Checks the start from the Splash scene: the saved start count goes up by one, Main follows after
 * three seconds with its page, services and music, quitting writes the save, and a first start
 * sends the install count in the background.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void SplashCountsTheStartThenLoadsMainAfterThreeSeconds()
    {
        MainData.CountBoot = 4;
        MainData.SaveData();
        // Clearing the field after saving shows that the count is read back from the save, so the
        // saved 4 becomes 5.
        MainData.CountBoot = 0;

        Load("Splash");
        Host.Wait(2.9f);
        Assert.Equal(("Splash", 5), (Application.loadedLevelName, MainData.CountBoot));

        Host.Wait(0.2f);
        Assert.Equal("Main", Application.loadedLevelName);
        Host.Wait(0.1f);
        Assert.Equal(MainSystem.PageMode.Main, MainSystem.CurrentPageMode);
        Assert.NotNull(GameObject.Find("MainField"));
        Assert.Null(GameObject.Find("ClickField"));
        Assert.False(GameObject.Find("ButtonMain").GetComponent<UnityEngine.UI.Button>().interactable);
        string printed = Output.ToString();
        Assert.Contains("AdMob: banner Bottom", printed);
        Assert.Contains("UnityAds: Initialize", printed);
        Assert.Contains("GA: screen Main", printed);
        Assert.Contains("Audio: GameManager plays bgm_kanashiimori (loop)", printed);

        // Deleting the save first proves that Quit writes it.
        File.Delete(Application.persistentDataPath + "/main.dat");
        Host.Quit();
        Assert.True(File.Exists(Application.persistentDataPath + "/main.dat"));
    }

    [Fact]
    public void TheFirstStartSendsTheInstallCountInTheBackground()
    {
        Load("Splash");
        Host.Wait(0.1f);
        Assert.Contains("WWW: http://203.0.113.10/app/idcount/lunch.php?appid=", Output.ToString());
        Assert.DoesNotContain("OpenURL", Output.ToString());
    }
}
