/*
 * Checks that MainData's static fields round-trip through main.dat. One test sets every field,
 * saves, then resets the type so its static constructor loads the file again, and compares the
 * values. The other test loads with no file present and checks that the defaults hold.
 */
using System;
using UnityEngine;
using Xunit;

public class SaveLoadTests : GameTest
{
    [Fact]
    public void EveryFieldSurvivesSaveAndLoad()
    {
        MainData.CountBoot = 7; MainData.PaguNum = 42; MainData.DashStockNum = 3; MainData.DashNum = 5;
        MainData.ScenarioNo = 12; MainData.AutoMove = 0.25f; MainData.TutorialNo = 7; MainData.ResetNum = 2;
        MainData.ProgressDistance = 12345.678; MainData.ItemNum = 4; MainData.ClearNum = 1; MainData.ReviewState = 0;
        MainData.ShareNum = 2; MainData.ShareImageNo = 3; MainData.SacrificeNum = 6; MainData.SacrificeFakeStockNum = 1;
        MainData.IsNotification = false; MainData.IsNotificationDaytime = true;
        MainData.CurrentLastEventState = MainData.LastEventState.Rebirth; MainData.CurrentSoundState = MainData.SoundState.Off;
        var next = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Local);
        var share = new DateTime(2026, 2, 3, 4, 5, 6, DateTimeKind.Local);
        MainData.NextSacrificeTime = next; MainData.DatetimeLastShare = share;
        // The string key and the int key address the same item slot: "item003" is item 3 and
        // "item010" is item 10. The instance overload is used for the int key.
        MainData.AddDropItem("item003", 2);
        new MainData().AddDropItem(10, 1);
        MainData.SaveData();
        // SaveData stamps SaveTime, so it is captured here to check that the stamp itself is
        // written and read back.
        DateTime saved = MainData.SaveTime;

        Reset(typeof(MainData)); // a new run: the static constructor loads main.dat

        Assert.Equal((7, 42, 3, 5, 12, 0.25f, 7, 2), (MainData.CountBoot, MainData.PaguNum, MainData.DashStockNum,
            MainData.DashNum, MainData.ScenarioNo, MainData.AutoMove, MainData.TutorialNo, MainData.ResetNum));
        Assert.Equal((12345.678, 4, 1, 0, 2, 3, 6, 1), (MainData.ProgressDistance, MainData.ItemNum, MainData.ClearNum,
            MainData.ReviewState, MainData.ShareNum, MainData.ShareImageNo, MainData.SacrificeNum, MainData.SacrificeFakeStockNum));
        Assert.False(MainData.IsNotification);
        Assert.True(MainData.IsNotificationDaytime);
        Assert.Equal((MainData.LastEventState.Rebirth, MainData.SoundState.Off), (MainData.CurrentLastEventState, MainData.CurrentSoundState));
        Assert.Equal((next, share, saved), (MainData.NextSacrificeTime, MainData.DatetimeLastShare, MainData.SaveTime));
        // Two of item 3 were added by name and one of item 10 by number; item 4 was never added,
        // so it reads 0.
        Assert.Equal((2, 1, 0), (MainData.GetDropItemNum(3), MainData.GetDropItemNum("item010"), MainData.GetDropItemNum(4)));

        // Every start loads again (Splash, then Main): the walking bonus of found items stays their total.
        MainData.LoadData();
        MainData.LoadData();
        // 2 of item 3 plus 1 of item 10 gives 3, and the two extra loads must leave it at 3 rather
        // than adding the counts again on each load.
        Assert.Equal(3, MainData.DropItemTotalNum);
    }

    [Fact]
    public void WithNoFileTheDefaultsStay()
    {
        MainData.LoadData();

        // Loading alone must not create the file.
        Assert.False(System.IO.File.Exists(Application.persistentDataPath + "/main.dat"));
        // A small nonzero AutoMove and a ReviewState of -1 are the defaults, distinct from the 0
        // the other test saves.
        Assert.Equal((1, 0.00001f, -1, 0), (MainData.ScenarioNo, MainData.AutoMove, MainData.ReviewState, MainData.DropItemTotalNum));
        Assert.Equal(new DateTime(2015, 7, 7, 21, 51, 0), MainData.NextSacrificeTime);
        Assert.Empty(MainData.DropItemNum);
    }
}
