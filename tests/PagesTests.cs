/*
 * Checks the page buttons and what hangs on them: saving and the blind on a page change, when a
 * button can be pressed, the stories page, the tutorial panels, interstitials and the review
 * prompt, the message window and the background scaler. Start saves a run with six starts and
 * loads Main; the tests click by name, where Host.Click returns false when the click cannot reach
 * the button, and check MainData, the page, active objects and printed events.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PagesTests : GameTest
{
    static void Start(int tutorial, int scenario, int clearNum = 0, bool sacrificeLater = false)
    {
        MainData.TutorialNo = tutorial;
        MainData.ScenarioNo = scenario;
        MainData.ClearNum = clearNum;
        MainData.CountBoot = 6;
        // An hour's wait hides the sacrifice button and shows the video button on the Click page.
        if (sacrificeLater) MainData.NextSacrificeTime = DateTime.Now.AddHours(1);
        MainData.SaveData();
        Load("Main");
        Host.Wait(0.1f);
    }

    static Button Find(string name) => GameObject.Find(name).GetComponent<Button>();
    static string SaveFile => Application.persistentDataPath + "/main.dat";

    /// <summary>Changes page between Items and Main until the review prompt shows.</summary>
    static void ChangePagesUntilTheReviewPrompt()
    {
        UnityEngine.Random.source = new System.Random(1);
        // With a fixed seed the prompt comes after the same number of page changes every run,
        // within 200.
        for (int i = 0; i < 200 && !Shown("PanelReview"); i++) Host.Click(i % 2 == 0 ? "ButtonItems" : "ButtonMain");
        Assert.True(Shown("PanelReview"));
    }

    [Fact]
    public void APageButtonSavesRunsTheBlindAndSetsWhichButtonsCanBePressed()
    {
        Start(7, 5);
        // False: Main's own button cannot be pressed on Main.
        Assert.False(Host.Click("ButtonMain"));
        File.Delete(SaveFile);

        Assert.True(Host.Click("ButtonClick"));
        Assert.True(File.Exists(SaveFile));
        Assert.Equal(MainSystem.PageMode.Click, MainSystem.CurrentPageMode);
        // Only the current page's button is locked.
        Assert.Equal((true, false, true, true), (Find("ButtonMain").interactable, Find("ButtonClick").interactable,
            Find("ButtonStories").interactable, Find("ButtonItems").interactable));
        BlindController blind = GameObject.Find("Blind").GetComponent<BlindController>();
        Host.Wait(0.3f);
        // The blind fades its eye first, then its background, and is gone by 1.1 s.
        Assert.InRange(blind.SpriteEye.color.a, 0.1f, 0.5f);
        Assert.Equal(1f, blind.SpriteBg.color.a);
        Host.Wait(0.4f);
        Assert.Equal(0f, blind.SpriteEye.color.a);
        Assert.InRange(blind.SpriteBg.color.a, 0.4f, 0.8f);
        Assert.True(Shown("Blind"));
        Host.Wait(0.4f);
        Assert.False(Shown("Blind"));

        Host.Click("ButtonMain");
        Host.Click("ButtonClick"); // each visit to the Click page loads a top banner in place of the last
        string[] lines = Output.ToString().Split('\n');
        // Three loads against two destroys: each banner but the last is destroyed, leaving one up.
        Assert.Equal((3, 2), (lines.Count(l => l.StartsWith("AdMob: banner Top") && l.EndsWith("loaded")), lines.Count(l => l == "AdMob: banner Top destroyed")));
    }

    [Fact]
    public void APageButtonDoesNothingOnItsOwnPageOrWhileAScenarioOrDialogIsOpen()
    {
        Start(7, 5, sacrificeLater: true);
        Host.Click("ButtonClick");
        Host.Wait(1.1f);
        File.Delete(SaveFile);
        // Invoked directly, since the locked button cannot be clicked: on its own page it saves
        // nothing and runs no blind.
        Find("ButtonClick").onClick.Invoke();
        Host.Wait(0.1f);

        Host.Click("ButtonMovie");
        // The open video dialog blocks the page buttons.
        Assert.False(Host.Click("ButtonStories"));
        Host.Click("ButtonCancel");
        // Set directly, as an open scenario has it.
        MainSystem.IsShowScenarioWindow = true;
        Host.Wait(0.1f);
        Assert.False(Host.Click("ButtonMain"));
        Assert.True(Host.Click("ButtonItems")); // only its listener keeps it from working

        // None of these changed the page, ran the blind or wrote the save deleted above.
        Assert.Equal(MainSystem.PageMode.Click, MainSystem.CurrentPageMode);
        Assert.False(Shown("Blind"));
        Assert.False(File.Exists(SaveFile));
    }

    [Fact]
    public void StoriesReplayAPassedScenarioAndReturn()
    {
        Start(7, 6);
        Assert.False(Shown("Stories"));
        Host.Click("ButtonStories");
        Assert.True(Stories.IsOpen);
        Assert.Equal(("Story 04", "？？？"), (GameObject.Find("Story04").GetComponent<Text>().text,
            GameObject.Find("Story05").GetComponent<Text>().text));
        GameObject blackOut = GameObject.Find("GameManager").GetComponent<UtageMessageResiever>().ObjectBlackOut;
        // Raised as a scenario would, to show that a replay lowers it again.
        blackOut.SetActive(true); // as the scenario raises it

        Host.Click("Story04");
        Assert.Contains("Utage: JumpScenario scene005", Output.ToString());
        // The scenario engine here ends a jump a frame later, so 0.2 s brings the page back to the
        // story list with the blackout off.
        Host.Wait(0.2f);
        Assert.Equal(MainSystem.PageMode.Story, MainSystem.CurrentPageMode);
        Assert.True(Shown("Stories"));
        Assert.False(blackOut.activeSelf);

        Host.Click("Story05");
        Host.Wait(0.2f);
        // A story not yet reached shows ？？？ and plays nothing.
        Assert.DoesNotContain("scene006", Output.ToString());
        Host.Click("ButtonItems");
        Assert.False(Stories.IsOpen);
    }

    [Fact]
    public void AfterAClearEveryTitleShowsAndPlays()
    {
        // After a clear, even at scenario 2, the last title shows and plays the epilogue.
        Start(7, 2, clearNum: 1);
        Host.Click("ButtonStories");
        Assert.Equal("Story 24", GameObject.Find("Story24").GetComponent<Text>().text);
        Host.Click("Story24");
        Assert.Contains("Utage: JumpScenario epilogue", Output.ToString());
    }

    [Fact]
    public void Tutorial1ShowsAtScenario3AndTutorial2OnTheClickPage()
    {
        Start(1, 2);
        Host.Wait(0.1f);
        // After 0.1 s the game has moved scenario 2 on to 3, where tutorial 1 shows.
        Assert.Equal(3, MainData.ScenarioNo);
        Assert.False(Host.Click("ButtonClick")); // the panel keeps the pages locked
        Host.Click("ButtonTutorial01");
        Assert.Equal(2, MainData.TutorialNo);
        Assert.False(Shown("PanelTutorial01(Clone)"));
        Host.Wait(1.1f);

        Host.Click("ButtonClick");
        Assert.True(Shown("PanelTutorial02(Clone)"));
        // Tutorial 2 shows on the Click page and locks the other pages until it is closed.
        Host.Wait(0.1f);
        Assert.False(Host.Click("ButtonMain"));
        Host.Click("ButtonTutorial02");
        Assert.Equal(3, MainData.TutorialNo);
        Assert.True(Host.Click("ButtonMain"));
    }

    [Fact]
    public void Tutorial3At30LiquidAndNoCreatureThen4AtTheFirstSacrifice()
    {
        // Thirty liquid and no creature on screen bring tutorial 3; tutorial 4 waits for the first
        // sacrifice.
        MainData.PaguNum = 30;
        Start(3, 3);
        Host.Click("ButtonClick");
        Host.Click("ButtonTutorial03");
        Assert.Equal(4, MainData.TutorialNo);
        Assert.False(Shown("PanelTutorial04(Clone)"));

        Host.Click("ButtonSacrifice");
        Host.Wait(0.1f);
        Host.Click("ButtonTutorial04");
        Assert.Equal(5, MainData.TutorialNo);
    }

    [Fact]
    public void Tutorial5WithNoCreatureThen6AfterAVideo()
    {
        // Tutorial 5 shows with no creature; the video played from the dialog brings tutorial 6,
        // and after it the Stories page opens.
        Start(5, 4, sacrificeLater: true);
        Host.Click("ButtonClick");
        Host.Click("ButtonTutorial05");
        Assert.Equal(6, MainData.TutorialNo);

        Host.Click("ButtonMovie");
        Host.Click("ButtonPlay");
        Host.Click("ButtonTutorial06");
        Assert.Equal(7, MainData.TutorialNo);
        Assert.True(Host.Click("ButtonStories"));
    }

    [Fact]
    public void NoTutorialShowsAfterAClear()
    {
        Start(2, 5, clearNum: 1);
        Host.Click("ButtonClick");
        Assert.False(Shown("PanelTutorial02(Clone)"));
    }

    [Fact]
    public void TheReviewPromptsPositiveAnswerOpensTheStore()
    {
        Start(7, 5);
        ChangePagesUntilTheReviewPrompt();
        Host.Click("ButtonPositive");
        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=com.example.darkworld&hl=ja", Output.ToString());
        // 1 for yes; the theory below has 0 for no and -1 for later.
        Assert.Equal(1, MainData.ReviewState);
    }

    [Theory]
    [InlineData("ButtonNegative", 0)]
    [InlineData("ButtonLater", -1)]
    public void TheReviewPromptsOtherAnswersClose(string button, int state)
    {
        Start(7, 5);
        ChangePagesUntilTheReviewPrompt();
        Host.Click(button);
        Assert.False(Shown("PanelReview"));
        Assert.Equal(state, MainData.ReviewState);
        Assert.DoesNotContain("OpenURL", Output.ToString());
    }

    [Fact]
    public void InterstitialsAndThePromptWaitForTutorial4AndThePromptForFiveStartsAndNoAnswer()
    {
        Start(4, 5);
        UnityEngine.Random.source = new System.Random(1);
        // At tutorial 4, forty page changes show no interstitial.
        for (int i = 0; i < 40; i++) Host.Click(i % 2 == 0 ? "ButtonItems" : "ButtonMain");
        Assert.DoesNotContain("interstitial shown", Output.ToString());

        // From tutorial 5 with five starts, an interstitial shows within a hundred changes.
        MainData.TutorialNo = 5;
        MainData.CountBoot = 5;
        for (int i = 0; i < 100; i++) Host.Click(i % 2 == 0 ? "ButtonItems" : "ButtonMain");
        Assert.Contains("nend: interstitial shown", Output.ToString());
        MainData.CountBoot = 6;
        // A 0 answer, as ButtonNegative leaves, keeps the prompt away even at six starts.
        MainData.ReviewState = 0;
        for (int i = 0; i < 100; i++) Host.Click(i % 2 == 0 ? "ButtonItems" : "ButtonMain");
        Assert.False(Shown("PanelReview"));
    }

    [Fact]
    public void TheMessageWindowClosesOnItsButton()
    {
        Start(7, 5);
        Host.Click("ButtonMessageClose");
        Assert.False(Shown("MessageWindow"));
    }

    [Fact]
    public void TheBackgroundScalerFitsItsSpriteToAQuarterOfTheCameraWidth()
    {
        Start(7, 5);
        var background = new GameObject("Background");
        background.AddComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("Item")[0];
        background.AddComponent<Test>();
        Host.Wait(0.1f);
        Assert.Equal(new Vector3(187.5f, 187.5f, 0f), background.transform.localScale); // 480 / 4 / 0.64

        // An orthographic size of 200 shows 400 units high and, at the 480 by 800 aspect, 240
        // wide: 240 / 4 / 0.64 = 93.75.
        Camera.main.orthographicSize = 200f;
        Host.Wait(0.1f);
        Assert.Equal(new Vector3(93.75f, 93.75f, 0f), background.transform.localScale);
    }
}
