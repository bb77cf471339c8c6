/*
 * Plays the game end to end. Each test builds a Game, optionally from a save string that lists the
 * stars earned per level in each mode. It then sends text commands: click with a scene path, drag
 * with start and end world coordinates, wait with seconds, and focus. It reads the scene back
 * through the statically imported Game helpers. Do returns what was printed meanwhile, so store,
 * analytics and share calls are checked in that text, and each test ends with NoErrors.
 */
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using static Game;

/// <summary>Each job of the game, played through the host's scenes and commands.</summary>
public class MenuTests
{
    /// <summary>
    /// Easy's level buttons are named by level number and hold Unlocked or Current children, while
    /// a locked mode shows a Lock child with its star count.
    /// </summary>
    const string Easy = "Canvas/Level/Scroll View/Viewport/Content/Easy/";

    [Fact]
    public void TheMenuShowsTheCurrentLevelItsStarsAndTheLocks()
    {
        var game = new Game("{\"Easy\":[2,1]}");
        // Easy is finished but 3 stars do not open Normal (4), so its last level stays current.
        Assert.Equal("2", Text("Canvas/Menu/Level"));
        Assert.True(Active(Easy + "1/Unlocked"));
        // Easy level 1 earned 2 stars, so Star1 and Star2 are full and Star3 is empty.
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { 1, 2, 3 }.Select(i => Fill(Easy + "1/Unlocked/Star" + i)));
        Assert.Equal("继续", Text(Easy + "2/Current/Go"));
        // The total is 2 + 1 = 3 stars, shown against Normal's 4 and Hard's 8.
        Assert.Equal("3/4", Text("Canvas/Level/Scroll View/Viewport/Content/Normal/Lock/Stars"));
        Assert.Equal("3/8", Text("Canvas/Level/Scroll View/Viewport/Content/Hard/Lock/Stars"));
        // The reply to clicking the text is read from the printed output that Do returns.
        Assert.Contains("privacy policy", game.Do("click Canvas/Text"));
        game.NoErrors();
    }

    [Fact]
    public void TheLevelListAndTheSettingsOpenAndClose()
    {
        var game = new Game();
        game.Do("click Canvas/Menu/Levels");
        Assert.True(Active("Canvas/Level"));
        Assert.False(Active("Canvas/Menu"));
        // Opening the settings hides both the menu and Canvas/Text, and closing them brings both
        // back.
        game.Do("click Canvas/Level/Back", "click Canvas/Menu/Setting");
        Assert.True(Active("Canvas/Setting"));
        Assert.False(Active("Canvas/Menu"));
        Assert.False(Active("Canvas/Text"));
        game.Do("click Canvas/Setting/Close");
        Assert.True(Active("Canvas/Menu") && Active("Canvas/Text"));
        Assert.False(Active("Canvas/Setting") || Active("Canvas/Level"));
        game.NoErrors();
    }

    [Fact]
    public void TheMusicAndSoundSwitchesAreKept()
    {
        var game = new Game();
        game.Do("click Canvas/Menu/Setting", "click Canvas/Setting/Music");
        Assert.Equal("MusicOff", At("Canvas/Setting/Music").GetComponent<Image>().sprite.name);
        Assert.Equal("SoundOn", At("Canvas/Setting/Sound").GetComponent<Image>().sprite.name);

        // A new Player on the same Dir starts again from the saved files, so the music switch
        // turned off before must still read off.
        game.Player = new Host.Player(game.Dir);
        game.Do("click Canvas/Menu/Setting", "click Canvas/Setting/Sound");
        Assert.Equal("MusicOff", At("Canvas/Setting/Music").GetComponent<Image>().sprite.name);
        Assert.Equal("SoundOff", At("Canvas/Setting/Sound").GetComponent<Image>().sprite.name);
        // With music and sound both off, every AudioSource on AudioController ends muted.
        Assert.Equal(new[] { true, true }, At("AudioController").gameObject.GetComponents<AudioSource>().Select(s => s.mute));
        game.NoErrors();
    }

    [Fact]
    public void RemovingAdsIsAnsweredUnpaidUnlessTheStoreApproves()
    {
        var game = new Game();
        // Started holds what startup printed, and the store must have initialised.
        Assert.Contains("OnInitialized: PASS", game.Started);
        Assert.False(Active("Canvas/Menu/RemoveAds"));
        // While ApprovePurchases is false, a purchase is answered with PaymentDeclined and ads
        // stay on.
        Assert.Contains("PaymentDeclined", World.Output(() => IAPManager.Instance.BuyRemoveAds()));
        Assert.False(Admob.Instance.IsNoAds);
        // ApprovePurchases and IsNoAds are static, so the finally block resets both for the tests
        // that follow.
        UnityPurchasing.ApprovePurchases = true;
        try
        {
            IAPManager.Instance.BuyRemoveAds();
            Assert.True(Admob.Instance.IsNoAds);
            Assert.True(IAPManager.Instance.IsBoughtRemoveAds());
        }
        finally
        {
            UnityPurchasing.ApprovePurchases = false;
            Admob.Instance.IsNoAds = false;
        }
        game.NoErrors();
    }

    [Fact]
    public void TheLeaderboardSignsInReportsTheStarsAndShowsTheBoard()
    {
        // Easy stars 3 + 2 = 5 are the score reported once the leaderboard click has signed in.
        var game = new Game("{\"Easy\":[3,2]}");
        var log = game.Do("click Canvas/Menu/Leaderboard");
        Assert.Contains("signed in", log);
        Assert.Contains("score 5 reported to LEADERBOARD_ID_PLACEHOLDER", log);
        Assert.Contains("Leaderboard: LEADERBOARD_ID_PLACEHOLDER", log);

        // Three stars on a level that had two add one to the score, not three.
        log = game.Do("click Canvas/Menu/Levels", "wait 1", "click " + Easy + "2/Unlocked", "wait 1", "drag -1 -2 0 0.25", "drag 1 -2 0 -0.75");
        // The reported score is 5 - 2 + 3 = 6.
        Assert.Contains("score 6 reported", log);
        game.NoErrors();
    }

    [Fact]
    public void TheDailyAndComeBackNotificationsAreScheduledAtStart()
    {
        new Game();
        var messages = NotificationManager.Pending.Select(n => n.Message).ToArray();
        // Startup schedules three daily messages and one come-back message, all within three days.
        Assert.Equal(3, messages.Count(m => m == "How are you today? Pass any level?"));
        Assert.Equal(1, messages.Count(m => m == "Too hard for you? Hahaha"));
        Assert.All(NotificationManager.Pending, n => Assert.InRange(n.Delay.TotalDays, 0, 3));
    }
}

public class LevelTests
{
    const string Play = "click Canvas/Menu/Play";
    /// <summary>
    /// These two drags place both pieces of Easy level 2 and fill its grid.
    /// </summary>
    const string SolveEasy2a = "drag -1 -2 0 0.25", SolveEasy2b = "drag 1 -2 0 -0.75";
    static string LevelDat(Game game) => File.ReadAllText(Path.Combine(game.Dir, "Level.dat"));

    [Fact]
    public void PlayOrALevelButtonOpensTheLevelWithItsTitlePiecesAndCountdown()
    {
        // Easy level 1 is done, so Play opens level 2.
        var game = new Game("{\"Easy\":[3]}");
        game.Do(Play, "wait 5");
        Assert.Equal("关卡 2", Text("Canvas/Gameplay/Title"));
        Assert.NotEqual(Piece(1).NodeColor, Piece(2).NodeColor);
        Assert.Equal(Piece(2).NodeColor, Piece(2).GetComponent<SpriteRenderer>().color);
        // After five seconds the first star's countdown fill has dropped to about half.
        Assert.InRange(Fill("Canvas/Gameplay/Stars/Star1"), 0.4f, 0.6f);

        game.Do("click Canvas/Gameplay/Back", "wait 2", "click Canvas/Menu/Levels", "wait 1", "click Canvas/Level/Scroll View/Viewport/Content/Easy/1/Unlocked", "wait 1");
        Assert.Equal("关卡 1", Text("Canvas/Gameplay/Title"));
        // Easy level 1 is played as the tutorial.
        Assert.IsType<LevelTutorial>(Level.Instance);
        game.NoErrors();
    }

    [Fact]
    public void DraggingGuidesPlacesSendsBackAndPicksUp()
    {
        var game = new Game("{\"Easy\":[3]}");
        game.Do(Play, "wait 1");
        // The empty cell color is taken before any piece touches the grid.
        var empty = Cell(0, 0).Sprite.color;
        var color = Piece(1).NodeColor;
        // Holding piece 1 over (0, 0.25) shows where it would land: cells (0,1) and (1,1) take its
        // color at half alpha, and (0,0) keeps the empty color.
        Hold(-1, -2);
        Hold(0, 0.25f);
        var guide = color;
        guide.a = 0.5f;
        Assert.Equal(new[] { guide, guide, empty }, new[] { Cell(0, 1), Cell(1, 1), Cell(0, 0) }.Select(c => c.Sprite.color));

        // Dropping at the held point places the piece, marks its cells used and snaps it to (0,
        // 1).
        game.Do("drag 0 0.25 0 0.25");
        Assert.True(Cell(0, 1).IsUsed && Cell(1, 1).IsUsed);
        Assert.Equal(color, Cell(1, 1).Sprite.color);
        Assert.Equal(new Vector3(0, 1), Piece(1).transform.position);

        // Neither drop fits the grid, so piece 2 stays at its start (1, -2) and cell (0,0) stays
        // free.
        game.Do("drag 1 -2 1 0.25", "drag 1 -2 5 5");
        Assert.Equal(new Vector3(1, -2), Piece(2).transform.position);
        Assert.False(Cell(0, 0).IsUsed);

        // Dragging a placed piece off the grid frees its cells, restores their empty color and
        // sends the piece back to its start.
        game.Do("drag 0 1 -3 -3");
        Assert.False(Cell(0, 1).IsUsed || Cell(1, 1).IsUsed);
        Assert.Equal(empty, Cell(1, 1).Sprite.color);
        Assert.Equal(new Vector3(-1, -2), Piece(1).transform.position);
        game.NoErrors();
    }

    [Fact]
    public void AFullGridCompletesTheLevelWithStarsSavedAndShown()
    {
        var game = new Game("{\"Easy\":[3]}");
        // The three-second wait lets the completion panel appear.
        var log = game.Do(Play, "wait 1", SolveEasy2a, SolveEasy2b, "wait 3");
        Assert.Contains("Analytics: complete level Easy 2", log);
        Assert.Equal("太棒了", Text("Canvas/Complete/Complete"));
        // A quick solve earns all three stars and hides Replay.
        Assert.Equal(1f, Fill("Canvas/Complete/Stars/Star3"));
        Assert.False(Active("Canvas/Complete/Replay"));
        // The save for Easy level 2 is raised from none to 3 stars.
        Assert.Contains("\"Easy\":[3,3]", LevelDat(game));

        game.Do("click Canvas/Complete/Menu", "wait 2");
        Assert.Equal(1f, Fill("Canvas/Level/Scroll View/Viewport/Content/Easy/2/Unlocked/Star3"));
        game.NoErrors();
    }

    [Fact]
    public void ASlowSolveGivesTwoStarsAndOffersAReplay()
    {
        var game = new Game("{\"Easy\":[3]}");
        // Waiting 11 seconds before solving costs one star, and Replay is offered.
        game.Do(Play, "wait 11", SolveEasy2a, SolveEasy2b, "wait 3");
        Assert.Equal("出色完成", Text("Canvas/Complete/Complete"));
        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { 1, 2, 3 }.Select(i => Fill("Canvas/Complete/Stars/Star" + i)));
        Assert.Contains("\"Easy\":[3,2]", LevelDat(game));

        // Replay opens the same level again with an empty grid.
        game.Do("click Canvas/Complete/Replay", "wait 2");
        Assert.Equal("关卡 2", Text("Canvas/Gameplay/Title"));
        Assert.False(Cell(0, 1).IsUsed);
        game.NoErrors();
    }

    [Fact]
    public void RestartNextAndTheLastLevelOfAModeLeadingToTheMenu()
    {
        var game = new Game();
        // A fresh game starts on the one-piece tutorial, and Next moves on to Easy level 2.
        game.Do(Play, "wait 1", "drag 0 -2 0 -0.75", "wait 3", "click Canvas/Complete/Next", "wait 2");
        Assert.Equal("关卡 2", Text("Canvas/Gameplay/Title"));

        // Restart sends the placed piece back and frees its cells.
        game.Do(SolveEasy2a, "click Canvas/Gameplay/Restart", "wait 2");
        Assert.Equal(new Vector3(-1, -2), Piece(1).transform.position);
        Assert.False(Cell(0, 1).IsUsed);

        // Next after Easy's last level leads to the scrolled level list rather than another level,
        // and the menu's level number moves on to 3.
        game.Do(SolveEasy2a, SolveEasy2b, "wait 3", "click Canvas/Complete/Next", "wait 3");
        Assert.True(Active("Canvas/Level"));
        Assert.NotEqual(0f, At("Canvas/Level/Scroll View/Viewport/Content").localPosition.y);
        Assert.Equal("3", Text("Canvas/Menu/Level"));
        game.NoErrors();
    }

    [Fact]
    public void AfterTheLastVeryHardLevelTheThanksPanelShows()
    {
        // Every mode but VeryHard's second level is finished, so Next after it shows the thanks
        // panel.
        var game = new Game("{\"Easy\":[3,3],\"Normal\":[3,3],\"Hard\":[3,3],\"VeryHard\":[3]}");
        game.Do(Play, "wait 1", "drag -1 -2 -2 -0.75", "drag 1 -2 2 -0.75", "wait 3", "click Canvas/Complete/Next", "wait 2");
        Assert.True(Active("Canvas/Thanks"));
        Assert.Equal("恭喜", Text("Canvas/Thanks/Title"));
        game.NoErrors();
    }

    [Fact]
    public void HintsAreCountedUsedRegainedAndGivenByTheVideo()
    {
        var game = new Game("{\"Easy\":[3]}");
        game.Do(Play, "wait 1");
        // A new player has 5 hints, and the timer shows MAX while hints are full.
        Assert.Equal("5", Text("Canvas/Gameplay/Hint/Value"));
        Assert.Equal(HintControl.MAX, Text("Canvas/Gameplay/Hint/Time"));

        // A hint spends one and places piece 1 on its target (0, 1). The timer then counts down in
        // minutes and seconds, between 4:50 and 4:59, and the full-hints notification is
        // scheduled.
        game.Do("click Canvas/Gameplay/Hint", "wait 2");
        Assert.Equal("4", Text("Canvas/Gameplay/Hint/Value"));
        Assert.Equal(new Vector3(0, 1), Piece(1).transform.position);
        Assert.True(Cell(1, 1).IsUsed);
        Assert.Matches("^4:5[0-9]$", Text("Canvas/Gameplay/Hint/Time"));
        Assert.Contains(NotificationManager.Pending, n => n.Message == "Full Hints!! Use this for your level.");

        // The video adds three hints, 4 to 7.
        game.Do("click Canvas/Gameplay/Hint/Video");
        Assert.Equal("7", Text("Canvas/Gameplay/Hint/Value"));
        game.NoErrors();
    }

    [Fact]
    public void TheTutorialAcceptsOnlyItsFirstPieceOnItsTarget()
    {
        var game = new Game();
        // The tutorial refuses piece 1 anywhere but its target, so the piece returns and cell
        // (1,0) stays free.
        game.Do(Play, "wait 1", "drag 0 -2 1 -0.75");
        Assert.Equal(new Vector3(0, -2), Piece(1).transform.position);
        Assert.False(Cell(1, 0).IsUsed);

        // Only the target drop completes the tutorial, and the placed piece is then deactivated.
        Assert.Contains("Analytics: complete tutorial 1", game.Do("drag 0 -2 0 -0.75"));
        Assert.True(Cell(1, 0).IsUsed);
        Assert.False(Piece(1).IsActive);
        game.NoErrors();
    }

    [Fact]
    public void RatingOpensTheStoreAndGivesFiveHintsOnce()
    {
        var game = new Game("{\"Easy\":[3]}");
        game.Do(Play, "wait 1", "click Canvas/Complete/Rate");
        Assert.True(Active("Canvas/Rate/GetHint"));
        // focus stands for returning to the app after the store opens, and that return grants 5
        // hints, 5 to 10, and closes the panel.
        var log = game.Do("click Canvas/Rate/Rate", "focus");
        Assert.Contains("[OpenURL] https://play.google.com/store/apps/details?id=com.flow.color.route", log);
        Assert.Equal("10", Text("Canvas/Gameplay/Hint/Value"));
        Assert.False(Active("Canvas/Rate"));

        // The reward is given once, so the offer is gone and the count stays 10.
        game.Do("click Canvas/Complete/Rate", "click Canvas/Rate/Rate", "focus");
        Assert.False(Active("Canvas/Rate/GetHint"));
        Assert.Equal("10", Text("Canvas/Gameplay/Hint/Value"));
        game.NoErrors();
    }

    [Fact]
    public void SharingWritesThePngAndOpensTheShareSheet()
    {
        var game = new Game("{\"Easy\":[3]}");
        game.Do(Play, "wait 1", SolveEasy2a, SolveEasy2b, "wait 3");
        var file = Path.Combine(game.Dir, "cache", "xxxxx.png");
        Assert.Contains("files " + file, game.Do("click Canvas/Complete/Share", "wait 1"));
        var png = File.ReadAllBytes(file);
        // The file starts with the standard PNG signature.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // Bytes 16 to 23 are the IHDR width and height, big-endian: 4 × 256 + 56 = 1080 each.
        Assert.Equal(new byte[] { 0, 0, 4, 56, 0, 0, 4, 56 }, png.Skip(16).Take(8));
        // After focus a second share prints a Share line.
        Assert.Contains("Share:", game.Do("focus", "click Canvas/Complete/Share", "wait 1"));
        game.NoErrors();
    }
}
