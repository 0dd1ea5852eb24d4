/*
 * Drives the Click page: creatures appear, wander and die on a tap for liquid that becomes dash
 * stocks, and the timed, stocked and video-unlocked sacrifices gather them. Tests save a state to
 * MainData, load Main, click buttons and tap screen points, then check statics, the save file,
 * printed events and active objects.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class ClickFieldTests : GameTest
{
    /// <summary>A save past the tutorials, on scenario 5, then the Click page.</summary>
    static void OpenClickPage(int sacrificeNum, int stock, DateTime nextSacrifice)
    {
        MainData.TutorialNo = 7; MainData.ScenarioNo = 5; MainData.ProgressDistance = 10; MainData.DashNum = 1;
        MainData.SacrificeNum = sacrificeNum; MainData.SacrificeFakeStockNum = stock;
        MainData.NextSacrificeTime = nextSacrifice;
        MainData.SaveData();
        Load("Main");
        Host.Wait(1f);
        Assert.True(Host.Click("ButtonClick"));
        Host.Wait(1f);
    }

    /// <summary>
    /// The offsets put the world origin at screen point (240, 400): a creature at (-40, 100) is
    /// tapped at (200, 500).
    /// </summary>
    static void TapOn(GameObject pagu) => Host.Tap(pagu.transform.position.x + 240f, pagu.transform.position.y + 400f);

    static string SaveFile() => File.ReadAllText(Application.persistentDataPath + "/main.dat");

    /// <summary>The next 6-hour mark after t, as the timed sacrifice sets it.</summary>
    static DateTime NextMark(DateTime t) => t.Date.AddHours(t.Hour / 6 * 6 + 6);

    [Fact]
    public void CreaturesAppearAndWanderATapKillsOneForTenLiquidAndAHundredMakeADashStock()
    {
        UnityEngine.Random.source = new System.Random(5);
        // Ninety liquid, so the ten from one kill make the hundred that becomes a dash stock,
        // leaving 0.
        MainData.TutorialNo = 2; MainData.ScenarioNo = 3; MainData.PaguNum = 90;
        MainData.SaveData();
        Load("Main");
        Host.Wait(1f);

        Assert.True(Host.Click("ButtonClick"));
        Assert.Equal(3, ClickField.ClickPagus.Count);
        GameObject pagu = ClickField.ClickPagus[0];
        TapOn(pagu);
        Assert.Equal(Pagu.State.Deth, pagu.GetComponent<Pagu>().CurrentState);
        Assert.Equal("Deth", pagu.GetComponent<Animator>().state);
        Assert.Contains("Analytics: ClickPagu Action=Click, Type=Pagu", Output.ToString());
        Host.Wait(0.3f);
        Assert.Equal(10, PlayerLoop.objects.Count(o => o.name == "Soul(Clone)"));
        Host.Wait(0.2f);
        Assert.Equal((1, 0), (MainData.DashStockNum, MainData.PaguNum));
        Assert.Equal("1", PlayerLoop.objects.Single(o => o.name == "TextDashBadge").GetComponent<Text>().text);
        Host.Wait(0.8f);
        // A destroyed object equals null through UnityEngine.Object's == while the reference
        // remains, so == is used and not Assert.Null.
        Assert.True(pagu == null);

        Vector3[] before = ClickField.ClickPagus.Select(p => p.transform.position).ToArray();
        Host.Wait(120f);
        Assert.Equal(5, ClickField.ClickPagus.Count);
        Assert.All(ClickField.ClickPagus, p => Assert.Equal(Pagu.State.Move, p.GetComponent<Pagu>().CurrentState));
        Assert.NotEqual(before[0], ClickField.ClickPagus[0].transform.position);
    }

    [Fact]
    public void TheTimedSacrificeGathersTheCreaturesForFiveSecondsAndSetsTheNextSixHourMark()
    {
        UnityEngine.Random.source = new System.Random(5);
        // A past next time makes the timed sacrifice available; the 30 s let creatures appear.
        OpenClickPage(0, 0, new DateTime(2015, 7, 7));
        Host.Wait(30f);
        GameObject[] there = ClickField.ClickPagus.ToArray();
        Assert.NotEmpty(there);
        DateTime before = DateTime.Now;
        Assert.True(Host.Click("ButtonSacrifice"));

        // Either mark passes, as the clock can cross one between reading before and the click.
        Assert.Contains(MainData.NextSacrificeTime, new[] { NextMark(before), NextMark(DateTime.Now) });
        Assert.True(ClickField.IsSacrificeMode);
        Assert.False(Shown("ButtonSacrifice"));
        Assert.Contains("\"sacrifice_num\":1", SaveFile());
        Assert.Contains("\"next_sacrifice_time\":\"" + MainData.NextSacrificeTime.ToBinary() + "\"", SaveFile());
        GameObject offering = GameObject.Find("Sacrifice(Clone)");

        // At 3.5 s five creatures gather, each aiming within 50 of the origin, and those there at
        // the click already stand within it.
        Host.Wait(3.5f);
        Assert.Equal(5, ClickField.ClickPagus.Count);
        Assert.All(ClickField.ClickPagus.Select(p => p.GetComponent<Pagu>()), p =>
        {
            Assert.Equal(Pagu.State.Sacrifice, p.CurrentState);
            Assert.True(Math.Abs(p.mTargetPosition.x) <= 50f && Math.Abs(p.mTargetPosition.y) <= 50f);
        });
        Assert.All(there, p => Assert.True(Math.Max(Math.Abs(p.transform.position.x), Math.Abs(p.transform.position.y)) <= 50f));

        // At 5.5 s the gathering is over: they wander again, the offering has dropped to y -50 and
        // plays Lost, and the button stays hidden with the next mark ahead.
        Host.Wait(2f);
        Assert.False(ClickField.IsSacrificeMode);
        Assert.All(ClickField.ClickPagus, p => Assert.Equal(Pagu.State.Move, p.GetComponent<Pagu>().CurrentState));
        Assert.Equal(-50f, offering.transform.position.y, 2);
        Assert.Equal("Lost", offering.GetComponent<Animator>().state);
        Assert.False(Shown("ButtonSacrifice"));
        Host.Wait(4f);
        Assert.True(offering == null);
    }

    [Fact]
    public void TheStockedSacrificeUsesAStockThenTheBuyButtonOpensThePurchasePage()
    {
        UnityEngine.Random.source = new System.Random(5);
        // The next time a day ahead hides the timed sacrifice, and one stock hides the buy button.
        OpenClickPage(1, 1, DateTime.Now.AddDays(1));
        Host.Wait(30f);
        Assert.False(Shown("ButtonPurchaseDoll"));
        GameObject pagu = ClickField.ClickPagus[0];
        TapOn(pagu);
        while (pagu != null) Host.Wait(1f / 30f); // the click comes between its removal and the next sweep
        Assert.True(Host.Click("ButtonSacrificeFake"));

        // The stock falls to 0 and SacrificeNum stays 1: the stocked sacrifice does not add to it.
        Assert.Equal((0, 1), (MainData.SacrificeFakeStockNum, MainData.SacrificeNum));
        Assert.True(ClickField.IsSacrificeMode && Shown("SacrificeFake(Clone)"));
        Assert.Contains("\"sacrifice_fake_num\":0", SaveFile());

        Host.Wait(118f / 30f);
        TapOn(ClickField.ClickPagus[0]); // removed in the frame before the sacrifice ends
        // With no stock left the stocked button hides, its badge reads 0, and the buy button opens
        // its page in place of the Click page.
        Host.Wait(1.3f);
        Assert.False(Shown("ButtonSacrificeFake"));
        Assert.Equal("0", GameObject.Find("TextSacrificeFakeBadge").GetComponent<Text>().text);
        Assert.True(Host.Click("ButtonPurchaseDoll"));
        Assert.Equal(MainSystem.PageMode.PurchaseDoll, MainSystem.CurrentPageMode);
        Assert.False(Shown("ClickField"));
    }

    [Fact]
    public void TheVideoDialogCancelsOrPlaysAndOnlyAFinishedVideoMakesASacrificeAvailable()
    {
        DateTime next = DateTime.Now.AddDays(1);
        // One sacrifice done and the next a day ahead: the video button shows in place of the
        // sacrifice button.
        OpenClickPage(1, 0, next);
        Assert.False(Shown("ButtonSacrifice"));

        Assert.True(Host.Click("ButtonMovie"));
        Assert.True(Shown("PanelDialogMovie(Clone)"));
        Assert.False(Host.Click("ButtonMain"));
        Assert.True(Host.Click("ButtonCancel"));
        Assert.False(Shown("PanelDialogMovie(Clone)"));
        Assert.Equal(MainSystem.PageMode.Click, MainSystem.CurrentPageMode);

        Advertisement.nextResult = ShowResult.Skipped;
        Assert.True(Host.Click("ButtonMovie") && Host.Click("ButtonPlay"));
        Assert.Contains("UnityAds: Show video, Skipped", Output.ToString());
        Assert.Equal(next, MainData.NextSacrificeTime);
        Assert.False(Shown("ButtonSacrifice"));

        // A finished video closes the dialog, moves the next time to now or before and swaps the
        // video button for the sacrifice button.
        Advertisement.nextResult = ShowResult.Finished;
        Assert.True(Host.Click("ButtonMovie") && Host.Click("ButtonPlay"));
        Assert.False(Shown("PanelDialogMovie(Clone)"));
        Assert.True(MainData.NextSacrificeTime <= DateTime.Now);
        Assert.False(Shown("ButtonMovie"));
        Assert.True(Host.Click("ButtonSacrifice"));
        Assert.Equal(2, MainData.SacrificeNum);
    }

    [Fact]
    public void FromEachQuarterOfTheDayTheNextSacrificeIsTheNextSixHourMark()
    {
        // ClickField reads the real clock in the local zone: the zone is set so that the local hour falls in each
        // quarter of the day in turn (mid-quarter, so the test's own minutes cannot cross a mark).
        string zone = Environment.GetEnvironmentVariable("TZ");
        try
        {
            OpenClickPage(0, 0, new DateTime(2015, 7, 7));
            foreach (int hour in new[] { 3, 9, 15, 21 })
            {
                // The UTC offset that makes the local hour equal hour, kept in -11..12: at 10 UTC,
                // hour 3 gives -7, then 17, then -7.
                int offset = ((hour - DateTime.UtcNow.Hour) % 24 + 24) % 24;
                if (offset > 12) offset -= 24;
                // Etc/GMT names carry the opposite sign, so -7 is Etc/GMT+7, seven hours behind
                // UTC; the cache is cleared so DateTime.Now uses the new zone.
                Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
                TimeZoneInfo.ClearCachedData();
                DateTime now = DateTime.Now;
                Assert.Equal(hour, now.Hour);

                Assert.True(Host.Click("ButtonSacrifice"));
                // Each hour is three into its quarter, so hour - 3 + 6 is the next mark: 3 gives
                // 6, 21 gives midnight after.
                Assert.Equal(now.Date.AddHours(hour - 3 + 6), MainData.NextSacrificeTime);
                // A past next time and the wait through the gathering let the next zone's click
                // start another.
                MainData.NextSacrificeTime = new DateTime(2015, 7, 7);
                Host.Wait(5.2f);
            }
        }
        finally
        {
            // Restored in finally, so a failed assert still leaves later tests the original zone.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }
    }

    [Fact]
    public void WithoutAStockThereIsNoStockedSacrificeOnlyTheBuyButton()
    {
        OpenClickPage(1, 0, DateTime.Now.AddDays(1));
        Assert.True(Shown("ButtonPurchaseDoll"));
        Assert.False(Shown("ButtonSacrificeFake"));

        // A tap that reaches the hidden button all the same starts nothing.
        PlayerLoop.objects.Single(o => o.name == "ButtonSacrificeFake").GetComponent<Button>().onClick.Invoke();
        Host.Wait(0.1f);
        // The button came from all objects, as GameObject.Find sees only active ones; its listener
        // took no stock and started nothing.
        Assert.Equal(0, MainData.SacrificeFakeStockNum);
        Assert.False(ClickField.IsSacrificeMode || Shown("SacrificeFake(Clone)"));
    }

    [Fact]
    public void TapsOnADyingCreatureAreIgnored()
    {
        UnityEngine.Random.source = new System.Random(5);
        // Liquid starts at 0, so one kill shows as 10.
        MainData.TutorialNo = 2; MainData.ScenarioNo = 3;
        MainData.SaveData();
        Load("Main");
        Host.Wait(1f);
        Assert.True(Host.Click("ButtonClick"));
        GameObject pagu = ClickField.ClickPagus[0];
        TapOn(pagu);
        Host.Wait(0.4f);
        Assert.Equal(10, MainData.PaguNum);

        TapOn(pagu);
        // Even with the touch flag set again, taps on the same dying creature add no liquid and no
        // second event.
        GameObject.Find("GameManager").GetComponent<MainSystem>().setIsPaguTouch(true); // the game's own setter
        TapOn(pagu);
        Host.Wait(0.4f);
        Assert.Equal(10, MainData.PaguNum);
        Assert.Single(Output.ToString().Split('\n'), l => l.StartsWith("Analytics: ClickPagu"));
    }
}
