/*
 * Drives the Main page: walking by itself and by upward swipes with stage, item and share bonuses,
 * the distance gauge, reaching a stage's point, dashes, sparkles that give items, and the items
 * page. StartMain saves the run, loads Main and runs one frame; the tests then wait in frames or
 * seconds and check MainData, screen positions, active objects and printed events.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MainFieldTests : GameTest
{
    /// <summary>
    /// One frame of the 30-a-second steps that the waits count in.
    /// </summary>
    const float Frame = 1f / 30f;

    /// <summary>Saves the run the session starts from, loads Main and runs its first frame.</summary>
    static void StartMain(int stage, double distance, int tutorial = 7, int stock = 0, int dashes = 0)
    {
        MainData.TutorialNo = tutorial; MainData.ScenarioNo = stage; MainData.ProgressDistance = distance;
        MainData.DashStockNum = stock; MainData.DashNum = dashes;
        MainData.SaveData();
        Load("Main");
        Host.Wait(Frame);
    }

    /// <summary>
    /// The gauge marker's height in screen pixels; it rises as the distance grows within the stage.
    /// </summary>
    static float MarkerY => Camera.main.WorldToScreenPoint(GameObject.Find("DistanceGaugeMarker").transform.position).y;

    [Fact]
    public void SwipingUpWalksWithTheBonusesStepsAndLeavesFootprints()
    {
        MainData.AddDropItem("item001", 1);
        StartMain(5, 9);
        float marker = MarkerY;
        double before = MainData.ProgressDistance;
        // The walk over these frames is taken off below, so only the swipe's share is compared.
        Host.Wait(32 * Frame); // as many frames as the swipe: walking by itself
        double walked = MainData.ProgressDistance - before;
        Assert.True(0 < walked);

        before = MainData.ProgressDistance;
        Host.Swipe(240, 600, 200, 1);
        // 400 px over 30 dragged frames: px / 1000 plus the stage bonus 0.8 * 1.15^(5 - 2), and 0.01 an item a frame.
        double swipe = 0.4 * (1 + 0.8 * Math.Pow(1.15, 3)) + 30 * 0.01;
        Assert.Equal(swipe, MainData.ProgressDistance - before - walked, 3);
        Assert.True(marker < MarkerY);
        Assert.Contains("Audio: MainField plays se_ashioto (loop)", Output.ToString());
        Assert.Contains("Audio: MainField stops se_ashioto", Output.ToString());
        GameObject foot = GameObject.Find("FootLeft(Clone)");
        Assert.True(foot.transform.position.y < -250f); // sliding down from the prefab's place as it fades
        Host.Wait(1.1f);
        Assert.False(Shown("FootLeft(Clone)") || Shown("FootRight(Clone)"));

        // After a share the swipe gives twice as much, while the walk stays the same.
        MainField.OnStartShareDash(); // what a finished share calls
        before = MainData.ProgressDistance;
        Host.Swipe(240, 600, 200, 1);
        Assert.Equal(2 * swipe, MainData.ProgressDistance - before - walked, 3);
    }

    [Fact]
    public void WalkingStopsAtMaxDistance()
    {
        // At 0.001 short of the end, one frame's walk is clipped to exactly MaxDistance.
        StartMain(24, MainSystem.MaxDistance - 0.001);
        Assert.Equal(MainSystem.MaxDistance, MainData.ProgressDistance);
    }

    [Fact]
    public void BeforeStage3TheGaugeMarkerStaysAtItsStart()
    {
        StartMain(1, 0);
        Assert.Equal(0f, MarkerY);
    }

    [Fact]
    public void ReachingTheStagePointPlaysTheNextScenario()
    {
        // At 0.01 short of stage 5's point at 17, the scenario starts within a few frames; the
        // loop allows 60.
        StartMain(5, 16.99);
        AudioSource bgm = SoundManager.Instance.GetComponentsInChildren<AudioSource>().First(a => a.clip?.name == "bgm_kanashiimori");
        for (int i = 0; i < 60 && !MainSystem.IsShowScenarioWindow; i++) Host.Wait(Frame);
        Assert.Contains("Utage: JumpScenario scene005", Output.ToString());
        Assert.True(bgm.volume < 1f); // fading out

        // The scenario engine here ends a jump a frame later, so two frames close the window: the
        // stage goes to 6 and is saved, the music comes back to full and Story 04's title unlocks.
        Host.Wait(2 * Frame);
        Assert.False(MainSystem.IsShowScenarioWindow);
        Assert.Equal(6, MainData.ScenarioNo);
        Assert.True(bgm.isPlaying && bgm.volume == 1f);
        Assert.Contains("\"scenario_no\":6", File.ReadAllText(Application.persistentDataPath + "/main.dat"));
        Assert.True(Host.Click("ButtonStories"));
        Assert.Equal(("Story 04", "？？？"), (GameObject.Find("Story04").GetComponent<Text>().text, GameObject.Find("Story05").GetComponent<Text>().text));
    }

    [Fact]
    public void ADashJumpsAheadOverASecondThenTheBuyButtonShows()
    {
        StartMain(5, 10, stock: 1);
        Assert.False(Shown("ButtonPurchaseDash"));
        Assert.True(Host.Click("ButtonDash"));
        Host.Wait(0.5f);
        // Half way through the second, about half of the 4 that the dash adds.
        Assert.InRange(MainData.ProgressDistance, 11.5, 12.5);
        Host.Wait(0.6f);
        // In whole numbers 5 / 2 is 2, so the dash adds 8 / 2 = 4 to 10.
        Assert.Equal(14, MainData.ProgressDistance, 0.01); // (17 - 9) / (5 / 2)
        // The stock is spent and the dash counted, so the dash button hides and the buy button
        // shows.
        Assert.Equal((0, 1), (MainData.DashStockNum, MainData.DashNum));
        Assert.False(Shown("ButtonDash"));
        Assert.True(Shown("ButtonPurchaseDash"));
        Assert.Equal("0", GameObject.Find("TextDashBadge").GetComponent<Text>().text);
    }

    [Fact]
    public void WithNoStockAndNoDashYetNeitherDashNorBuyButtonShows()
    {
        StartMain(5, 10);
        Assert.False(Shown("ButtonDash") || Shown("ButtonPurchaseDash") || Shown("PanelDashBadge"));
    }

    [Fact]
    public void TappingASparkleFindsItsItem()
    {
        // The seed makes the sparkle's item and place the same every run.
        UnityEngine.Random.source = new System.Random(4);
        StartMain(4, 5, tutorial: 5);
        GameObject flare = GameObject.Find("Flare(Clone)");
        int itemNo = flare.GetComponent<Flare>().ItemNo;
        Vector3 at = Camera.main.WorldToScreenPoint(flare.transform.position);
        Host.Tap(at.x, at.y);
        Host.Wait(0.5f);

        Assert.Contains("Utage: JumpScenario GetItem001", Output.ToString());
        Assert.False(Shown("Flare(Clone)"));
        Assert.Equal(1, MainData.GetDropItemNum(itemNo));
        // D2 pads the number, so item 3 reads Item 03; the sprites are numbered from 0, so item 3
        // shows Item_2.
        Assert.Equal("Item " + itemNo.ToString("D2") + "を手に入れた\n移動速度が上昇した", GameObject.Find("TextGetItem").GetComponent<Text>().text);
        Assert.Equal("Item_" + (itemNo - 1), GameObject.Find("ImageGetItem").GetComponent<Image>().sprite.name);
        Assert.True(Host.Click("ButtonGetItemClose"));
        Assert.False(Shown("PanelDialogGetItem"));

        Host.Wait(170f); // the next one comes 180 to 300 s later
        Assert.False(Shown("Flare(Clone)"));
        Host.Wait(140f);
        Assert.True(Shown("Flare(Clone)"));
    }

    [Fact]
    public void TheItemsPageListsFoundItemsByNameAndPicture()
    {
        MainData.AddDropItem("item003", 1);
        StartMain(5, 10);
        Assert.False(Shown("FieldItemList"));
        MainData.AddDropItem("item007", 1); // found on Main, as a tapped sparkle counts it

        Assert.True(Host.Click("ButtonItems"));
        // The list has a slot per item in item order, so index 2 is item 3; the 48 items not found
        // read ？？？.
        GameObject list = GameObject.Find("FieldItemList");
        Text[] names = list.GetComponentsInChildren<Text>();
        Image[] pictures = list.GetComponentsInChildren<Image>();
        Assert.Equal(50, names.Length);
        Assert.Equal(("Item 03", "Item_2"), (names[2].text, pictures[2].sprite?.name));
        Assert.Equal(("Item 07", "Item_6"), (names[6].text, pictures[6].sprite?.name));
        Assert.Equal(48, names.Count(t => t.text == "？？？"));

        Assert.True(Host.Click("ButtonMain"));
        Assert.False(Shown("FieldItemList"));
    }

    /// <summary>
    /// From stage 3 the gauge spans the stage from the last point to its own; at stage 5, 15 is
    /// three quarters of 9 to 17 and the marker stands at 600. With whole-number halves the dash in
    /// stage 3 adds 4 / 1 and in stage 4 adds 5 / 2, and from 15 it would reach 19, so it stops at
    /// 17.
    /// </summary>
    [Theory]
    [InlineData(3, 0.0, 0f, 4.0)]    // stage 3 runs from 0 to point003 = 4; a dash covers 4 / (3 / 2)
    [InlineData(4, 4.0, 0f, 6.5)]    // stage 4 runs from point003 = 4 to point004 = 9; a dash covers 5 / (4 / 2)
    [InlineData(5, 15.0, 600f, 17.0)] // 15 + (17 - 9) / (5 / 2) is past point005 = 17: the dash stops there
    public void ADashCoversThePartOfTheStageTheGaugeSpansAndStopsAtItsPoint(int stage, double from, float marker, double to)
    {
        StartMain(stage, from, stock: 1);
        Assert.Equal(marker, MarkerY, 0);
        Assert.True(Host.Click("ButtonDash"));
        Host.Wait(1.1f);
        Assert.Equal(to, MainData.ProgressDistance, 0.01);
    }
}
