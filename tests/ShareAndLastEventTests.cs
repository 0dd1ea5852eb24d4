/*
 * Drives the Main scene through a test host to check the daily share and its hints, the
 * wrong-answer dialog, and the final clear event. Each case writes MainData, saves it and loads
 * Main, so the scene starts from that save. Host clicks, swipes and waits supply input and time,
 * while the Output log records the Twitter, Utage and audio calls. Walking speed is measured as
 * the distance one fixed swipe gains, so the share bonus shows as a ratio to a plain swipe.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;
using VoxelBusters.NativePlugins;
using Xunit;

public class ShareAndLastEventTests : GameTest
{
    /// <summary>A walker past the tutorials who has dashed once, at stage 5, with the given shares and next share time.</summary>
    static void LoadMain(int shareNum, DateTime nextShare, int dashNum = 1, int tutorialNo = 7)
    {
        // Saving before Load matters because the scene starts from main.dat. DatetimeLastShare
        // works as the time from which the next share is allowed, so a past time makes a share
        // available now.
        MainData.TutorialNo = tutorialNo; MainData.ScenarioNo = 5; MainData.ProgressDistance = 10;
        MainData.DashStockNum = 2; MainData.DashNum = dashNum;
        MainData.ShareNum = shareNum; MainData.DatetimeLastShare = nextShare;
        MainData.SaveData();
        Load("Main");
        Host.Wait(0.1f);
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so a hidden object is looked up in the player
    /// loop's full list; Single throws unless exactly one object has the name.
    /// </summary>
    static GameObject Inactive(string name) => PlayerLoop.objects.Single(o => o.name == name);

    static string Text(string name) => GameObject.Find(name).GetComponent<Text>().text;

    /// <summary>The distance an upward swipe of two seconds walks.</summary>
    static double SwipeDistance()
    {
        double before = MainData.ProgressDistance;
        Host.Swipe(240f, 700f, 100f, 2f);
        return MainData.ProgressDistance - before;
    }

    [Fact]
    public void ShareButtonOpensTheHintsAndADoneShareRevealsOneMoreAndDoublesWalkingFor30Seconds()
    {
        LoadMain(1, DateTime.Now.AddDays(-1));
        double plain = SwipeDistance();

        Assert.True(Host.Click("ButtonShare"));
        // With one share made, only the first hint is shown and the second is still masked.
        Assert.Equal(("ガゾウハアルバシヨヲシメシテイル", "？？？"), (Text("Hint1"), Text("Hint2")));
        Assert.True(Host.Click("ButtonHintShare"));

        Assert.Matches("Twitter: .*https://images.example/hint[123] -> DONE", Output.ToString());
        Assert.Equal(2, MainData.ShareNum);
        // A completed share moves the next allowed share about a day ahead.
        Assert.InRange(MainData.DatetimeLastShare, DateTime.Now.AddHours(23.9), DateTime.Now.AddHours(24));
        Assert.Null(GameObject.Find("PanelDialogShareHint"));
        Assert.NotNull(GameObject.Find("EffectFrame"));
        // While the bonus lasts, the same swipe walks about twice as far.
        Assert.InRange(SwipeDistance() / plain, 1.9, 2.0);

        // The next opening shows the second hint; today's share is made.
        Assert.True(Host.Click("ButtonShare"));
        Assert.Equal("コタエハジツザイスルケンゾウブツ", Text("Hint2"));
        // The share button is gone because the next allowed share is now in the future, and the
        // message states the once-a-day limit instead.
        Assert.Null(GameObject.Find("ButtonHintShare"));
        Assert.Equal("※シェアは1日1回までです。", Text("TextHintMessage"));
        Assert.True(Host.Click("ButtonHintClose"));
        Assert.Null(GameObject.Find("PanelDialogShareHint"));

        Host.Wait(30f);
        // After the 30 seconds the ratio is back near one and the effect frame has been removed.
        Assert.InRange(SwipeDistance() / plain, 0.95, 1.1);
        Assert.Null(GameObject.Find("EffectFrame"));
    }

    [Fact]
    public void WrongAnswerDialogOffersTheShareUntilFourWereMadeAndCloses()
    {
        LoadMain(3, DateTime.Now.AddDays(-1));
        // The dialog stays inactive until it is opened, so it is reached through Inactive.
        var dialog = Inactive("PanelDialogFaultAnswer").GetComponent<UiPanelDialogFaultAnswer>();

        dialog.OpenDialog(); // as the scenario's content would
        Host.Wait(0.1f);
        Assert.Equal("こたえが間違っています。\n\n※シェアをするとヒントを見ることが出来ます。", Text("TextFaultMessage"));
        Assert.True(Host.Click("ButtonFaultShare"));
        // The fourth share is counted and sets ShareDash to 1; a cancelled share leaves it at 0.
        Assert.Equal((4, 1f), (MainData.ShareNum, MainField.ShareDash));
        Assert.Null(GameObject.Find("PanelDialogFaultAnswer"));

        dialog.OpenDialog();
        Host.Wait(0.1f);
        // Once four shares are made, the share button and the hint line of the message are
        // dropped.
        Assert.Null(GameObject.Find("ButtonFaultShare"));
        Assert.Equal("　　こたえが間違っています。", Text("TextFaultMessage"));
        Assert.True(Host.Click("ButtonFaultClose"));
        Assert.Null(GameObject.Find("PanelDialogFaultAnswer"));
    }

    [Fact]
    public void LastEventForcesTheItemsPageThenTheClearPlaysEpilogueAndRebirthAndResetsTheRun()
    {
        // Scenario 25 at MaxDistance places the run at its last event, so Main opens on the items
        // page with the main controls hidden.
        MainData.TutorialNo = 7; MainData.ScenarioNo = 25; MainData.ProgressDistance = MainSystem.MaxDistance;
        MainData.SaveData();
        Load("Main");
        Host.Wait(0.2f);

        Assert.Equal(MainSystem.PageMode.Item, MainSystem.CurrentPageMode);
        Assert.NotNull(GameObject.Find("FieldItemList"));
        Assert.True(new[] { "MainField", "ButtonMain", "ButtonClick", "ButtonStories", "ButtonDash" }.All(n => GameObject.Find(n) == null));
        // Click returns false because ButtonItems cannot be found while the items page is forced.
        Assert.False(Host.Click("ButtonItems"));

        // The scenario's content raises the clear.
        MainSystem.OnChangeLastEventState(MainData.LastEventState.ClearScenario);
        NoiseAndScratches noise = Camera.main.GetComponent<NoiseAndScratches>();
        // The clear raises the grain noise at once.
        Assert.Equal(5f, noise.grainIntensityMax);
        Host.Wait(0.9f);
        Assert.DoesNotContain("epilogue", Output.ToString());
        // The epilogue jump comes just after 0.9 seconds: polling up to six frames of 1/30 second
        // covers the window up to about 1.1 seconds.
        for (int i = 0; i < 6 && !Output.ToString().Contains("Utage: JumpScenario epilogue"); i++) Host.Wait(1f / 30);
        Assert.Equal((MainSystem.PageMode.Main, 5f), (MainSystem.CurrentPageMode, noise.scratchIntensityMax));

        Host.Wait(1f / 30);
        // One frame later the state is Rebirth, the scratches stop, and the window and page
        // buttons are hidden while the rebirth scenario starts.
        Assert.Equal(MainData.LastEventState.Rebirth, MainData.CurrentLastEventState);
        Assert.Equal(0f, noise.scratchIntensityMax);
        Assert.True(new[] { "MessageWindow", "ButtonItems", "ButtonMain" }.All(n => GameObject.Find(n) == null));
        Assert.EndsWith("Utage: JumpScenario rebirth", Output.ToString().TrimEnd());

        Host.Wait(1f / 30);
        // One more frame reaches Finish: the run restarts at scenario 1 with no distance, ClearNum
        // counts this clear as 1, the controls return and bgm_kanashiimori loops.
        Assert.Equal(MainData.LastEventState.Finish, MainData.CurrentLastEventState);
        Assert.Equal((1, 0d, 1), (MainData.ScenarioNo, MainData.ProgressDistance, MainData.ClearNum));
        Assert.True(new[] { "MessageWindow", "ButtonItems", "ButtonMain", "ButtonClick", "ButtonStories" }.All(n => GameObject.Find(n) != null));
        Assert.EndsWith("Audio: GameManager plays bgm_kanashiimori (loop)", Output.ToString().TrimEnd());
    }

    [Theory]
    [InlineData(0, 7, -1)] // never dashed
    [InlineData(1, 6, -1)] // tutorials not done
    [InlineData(1, 7, 1)]  // today's share made: the next one is an hour on
    public void ShareButtonIsOfferedOnlyAfterADashTheTutorialsAndOncePerDay(int dashNum, int tutorialNo, int hoursToNextShare)
    {
        // Each case breaks one condition: no dash yet, tutorial 6 rather than 7, or a next allowed
        // share one hour ahead.
        LoadMain(1, DateTime.Now.AddHours(hoursToNextShare), dashNum, tutorialNo);

        Assert.Null(GameObject.Find("ButtonShare"));
    }

    [Fact]
    public void CancelledShareCountsNothingAndKeepsTodaysShare()
    {
        DateTime yesterday = DateTime.Now.AddDays(-1);
        LoadMain(1, yesterday);
        // The fake composer returns CANCELLED for the next share.
        Twitter.nextResult = eTwitterComposerResult.CANCELLED;

        Host.Click("ButtonShare");
        Assert.True(Host.Click("ButtonHintShare"));

        Assert.Null(GameObject.Find("PanelDialogShareHint"));
        // A cancelled share still closes the dialog but changes no count, time or bonus, so the
        // share is offered again.
        Assert.Equal((1, yesterday, 0f), (MainData.ShareNum, MainData.DatetimeLastShare, MainField.ShareDash));
        Assert.True(Host.Click("ButtonShare"));
        Assert.NotNull(GameObject.Find("ButtonHintShare"));
    }

    [Fact]
    public void HintsStopAtFourAndNoMoreShareIsOffered()
    {
        // Five shares is past the four hints, so every hint is shown and neither a share button
        // nor a message follows.
        LoadMain(5, DateTime.Now.AddDays(-1));

        Assert.True(Host.Click("ButtonShare"));

        Assert.Equal("シェアニモヒントガカクサレテイル", Text("Hint4"));
        Assert.Null(GameObject.Find("ButtonHintShare"));
        Assert.Equal("", Text("TextHintMessage"));
    }
}
