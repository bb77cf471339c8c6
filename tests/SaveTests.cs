/*
 * Checks what StarControl and HintControl save, by building a second component that loads from the
 * folder World.Fresh created, and checks that one Java wrapper constructor prints its class
 * lookup.
 */
using System;
using System.IO;
using Assets.SimpleAndroidNotifications;
using Com.Google.Android.Gms.Common.Api;
using Com.Google.Android.Gms.Games;
using UnityEngine;
using Xunit;

public class StarControlTests
{
    static StarControl NewStarControl() => new GameObject("StarControl").AddComponent<StarControl>();

    [Fact]
    public void StarsAreKeptPerModeOnlyRaisedAndReadBack()
    {
        World.Fresh();
        var stars = NewStarControl();
        stars.SetStar(EMode.Easy, 1, 2);
        // A lower result than the saved one is ignored.
        stars.SetStar(EMode.Easy, 1, 1);
        stars.SetStar(EMode.Easy, 2, 3);
        stars.SetStar(EMode.Normal, 1, 1);
        stars.SetStar(EMode.Easy, 1, 3);

        var reloaded = NewStarControl();
        Assert.Equal(new[] { 3, 3 }, reloaded.GetStars(EMode.Easy));
        Assert.Equal(new[] { 1 }, reloaded.GetStars(EMode.Normal));
        Assert.Empty(reloaded.GetStars(EMode.Hell));
        // 3 + 3 + 1 = 7.
        Assert.Equal(7, reloaded.GetTotalStars());
        Assert.Equal(EMode.Normal, reloaded.GetCurrentMode());
        Assert.Equal(1, reloaded.GetCurrentLevel());
    }

    [Fact]
    public void ADamagedSaveGivesEmptyData()
    {
        var dir = World.Fresh();
        // The save is cut off mid-array.
        File.WriteAllText(Path.Combine(dir, "Level.dat"), "{\"Easy\":[3,");
        var stars = NewStarControl();
        Assert.Empty(stars.GetStars(EMode.Easy));
        Assert.Equal(EMode.Easy, stars.GetCurrentMode());
        Assert.Equal(0, stars.GetCurrentLevel());
    }

    [Fact]
    public void AScoreIsReportedOnlyWhenSignedIn()
    {
        World.Fresh();
        var stars = NewStarControl();
        // Before sign-in no score is printed; after it, 2 + 2 = 4 is reported.
        Assert.DoesNotContain("reported", World.Output(() => stars.SetStar(EMode.Easy, 1, 2)));
        Social.localUser.Authenticate(ok => { });
        Assert.Contains("score 4 reported", World.Output(() => stars.SetStar(EMode.Easy, 2, 2)));
    }
}

public class HintControlTests
{
    static HintControl NewHintControl()
    {
        new GameObject("Notification").AddComponent<Notification>();
        return new GameObject("HintControl").AddComponent<HintControl>();
    }

    [Fact]
    public void UsingAndAddingHintsIsSavedAndCapped()
    {
        World.Fresh();
        var hints = NewHintControl();
        Assert.Equal(5, hints.HintCount);
        for (var i = 0; i < 5; i++) Assert.True(hints.UseHint());
        // At zero, UseHint refuses and the count stays 0.
        Assert.False(hints.UseHint());
        Assert.Equal(0, hints.HintCount);
        Assert.Contains(NotificationManager.Pending, n => n.Message == "Full Hints!! Use this for your level.");

        // AddToMax returns true yet stops the count at 5.
        Assert.True(hints.AddToMax(7));
        Assert.Equal(5, hints.HintCount);
        hints.AddHint(94);
        hints.AddHint(3);
        // 5 + 94 = 99, and the further 3 are capped at 99.
        Assert.Equal(99, hints.HintCount);
        Engine.Quit();
        // After Engine.Quit, a new HintControl reads 99 back.
        Assert.Equal(99, NewHintControl().HintCount);
    }

    [Fact]
    public void AHintIsRegainedOnceItsTimeHasPassed()
    {
        var dir = World.Fresh();
        using (var writer = new BinaryWriter(File.Create(Path.Combine(dir, "Hint.dat"))))
        {
            // The hint file holds a header string, the count and a DateTime in ToBinary form, here
            // one second in the past.
            writer.Write("HintData1");
            writer.Write(2);
            writer.Write(DateTime.Now.AddSeconds(-1).ToBinary());
        }
        var hints = NewHintControl();
        // The due regain is applied on load, raising 2 to 3.
        Assert.Equal(3, hints.HintCount);
        Engine.Run(2);
        Assert.Equal(3, hints.HintCount);
        // The next regain has not come after two seconds, but its timer is running, so HintTime is
        // no longer MAX.
        Assert.NotEqual(HintControl.MAX, hints.HintTime);
    }
}

public class JavaWrapperTests
{
    [Fact]
    public void TheConstructorAsksForItsJavaClass()
    {
        var printed = World.Output(() => new Games_BaseGamesApiMethodImpl<Result>(new GoogleApiClient()));
        // The class is printed in slash form, with $ before the nested class name.
        Assert.Contains("com/google/android/gms/games/Games$BaseGamesApiMethodImpl", printed);
    }
}
