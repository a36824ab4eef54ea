/*
 * Checks game play end to end in two ways. GameTests and GameControlTests start the player through
 * PlayerRun, set its prefs, give it commands and split its printed text at 'screen Game'. Each
 * piece after the first then starts with one show dump and also holds what later commands printed
 * up to the next dump. GameRuleTests calls Game, GFigure and Global directly in this process,
 * builds levels with Level and, like Game3DTests, sits in the engine collection with a fresh prefs
 * file per test. Joined, Saved, OneTapOff, Start and TurnBack build the tile codes, saved-game XML
 * and command lists the others use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using Xunit;

public class GameTests
{
    // A joined 3x3 square board in Index order: the centre, the middle left, then round the ring.
    public static readonly string[] Joined = { "02", "0", "1", "013", "3", "0", "23", "123", "12" };

    // A saved game (7 s, 4 clicks, board turned by 90) with these tile codes.
    public static string Saved(params string[] codes)
    {
        // Each code becomes an f element in tile order: Saved("0", "13") puts <f c="0" /><f c="13"
        // /> inside fs.
        return "<game cAngle=\"90\"><score time=\"7000\" hodes=\"4\" /><fs>" + string.Concat(codes.Select(c => "<f c=\"" + c + "\" />")) + "</fs></game>";
    }

    // Joined, but tile 1 is one tap (or with magnet three steps) away.
    public static string OneTapOff(string code)
    {
        string[] codes = (string[])Joined.Clone();
        codes[1] = code;
        return Saved(codes);
    }

    // From the player's start to level 3 of the type and mode.
    public static string[] Start(string type, string mode, params string[] more)
    {
        // Hexagon goes from PlayBtn straight to Levels, as the login tests check, so mode is
        // ignored for it. Start("Quadrogon", "Hard", "show") gives tap PlayBtn, tap GoHard, tap
        // CenterPlateCollider, show.
        string[] start = type == "Hexagon" ? new[] { "tap PlayBtn" } : new[] { "tap PlayBtn", "tap Go" + mode };
        return start.Concat(new[] { "tap CenterPlateCollider" }).Concat(more).ToArray();
    }

    // Taps that turn every tile back: at the start GFigure turns tile I right by a count drawn from Random(I).
    static IEnumerable<string> TurnBack(int tiles, int sides)
    {
        for (int i = 0; i < tiles; i++)
        {
            // A seed gives the same sequence each time, so this repeats the game's draw only while
            // GFigure seeds System.Random with the tile index and draws in the same way.
            System.Random random = new System.Random(i);
            int turned = random.Next(1, 5);
            // Next(1, 5) gives 1 to 4, and a 3 is drawn again as 2 or 4, so a tile starts turned
            // 1, 2 or 4 steps.
            if (turned == 3)
            {
                turned = random.Next(1, 3) == 1 ? 2 : 4;
            }
            // Taps until the turn is a whole number of sides. A square tile turned 2 gets taps at
            // k = 2 and 3, reaching 4. A hexagon turned 1 gets five taps.
            for (int k = turned; k % sides != 0; k++)
            {
                yield return "figure " + i;
                yield return sides == 6 ? "wait 0.06" : "wait 0.14";
            }
        }
    }

    static Dictionary<int, string> Codes(string show)
    {
        // The space after the code is required and the code may be empty: 'tile 4 code 013 joined'
        // maps 4 to 013.
        return Regex.Matches(show, @"tile (\d+) code (\d*) ").ToDictionary(m => int.Parse(m.Groups[1].Value), m => m.Groups[2].Value);
    }

    [Theory]
    [InlineData("Hexagon", "Simple", 19)]
    [InlineData("Quadrogon", "Simple", 9)]
    [InlineData("Quadrogon", "Hard", 9)]
    public void PlayingTurnsTilesBackUntilTheBoardJoins(string type, string mode, int tiles)
    {
        using (PlayerRun run = new PlayerRun())
        {
            // TurnBack is lazy and runs when ToArray builds the command list. The first show is
            // taken at the start and the second after the wait 4.5, during which the board must
            // change.
            IEnumerable<string> play = Start(type, mode, "show", "wait 4.5", "show").Concat(TurnBack(tiles, type == "Hexagon" ? 6 : 4));
            string output = run.Run(type, play.Concat(new[] { "wait 0.5", "show", "tap BackMenu", "wait 0.4", "show" }).ToArray());
            string[] shows = output.Split("screen Game");
            Assert.Equal(tiles, Codes(shows[1]).Count);
            Assert.NotEqual(Codes(shows[1]), Codes(shows[2]));
            Assert.Equal(Enumerable.Repeat(" joined", tiles), Regex.Matches(shows[3], " (joined|apart)").Select(m => m.Value));
            Assert.Contains("audio GameCamera win volume 1", shows[3]);
            string clicks = Regex.Match(shows[3], @"text ClicksCountDisplay: (\d+)").Groups[1].Value;
            // The winning tap prints the score line before the third show, so it lands in
            // shows[2]. The name before the comma is empty because the run sets none.
            Assert.Matches("score posted: , " + clicks + ", 3, 00:", shows[2]);
            Assert.Contains("object ReturnToLevelsButton", shows[4]);
            // This is the first result for the level, so the dialog shows the same clicks as both
            // the last and the best.
            Assert.Contains("text ClicksTextYourResult: " + clicks + "\ntext ClicksTextBestResult: " + clicks + "\n", shows[4]);
            Assert.Matches("<" + mode.ToLower() + "><level dimention=\"3\" time=\"\\d+\" clicks_count=\"" + clicks + "\"", run.Pref("results"));
        }
    }

    [Theory]
    [InlineData("NextLevelToPlayButton", false, "camera size 2.96")]
    [InlineData("ReplayGameButton", false, "camera size 2.22")]
    [InlineData("ReturnToLevelsButton", true, "screen Levels")]
    public void ResultDialogGoesOnKeepsTheResultAndPostsOnlyBetterOnes(string button, bool betterBefore, string after)
    {
        using (PlayerRun run = new PlayerRun())
        {
            // The saved game is one tap from joined and already has 4 clicks and 7 s. The
            // finishing tap makes 5 clicks, and the time reads from 00:00:07 up.
            run.SetPref("3:Simple", OneTapOff("3"));
            if (betterBefore)
            {
                // This earlier result's best clicks, 2, beat this game's 5. The best stays 2 and
                // nothing is posted.
                run.SetResult("simple", 3, 5, 2);
            }
            string output = run.Run("Quadrogon", Start("Quadrogon", "Simple", "tap YesPlayNotFinishedGameButton", "wait 0.5", "figure 1", "wait 0.5", "tap BackMenu", "wait 0.4", "show", "tap " + button, "wait 0.2", "show", "wait 5.5"));
            string[] shows = output.Split("screen Game");
            Assert.Matches("text TimeTextYourResult: 00:00:(0[7-9]|1)", shows[1]);
            Assert.Contains("text ClicksTextYourResult: 5\ntext ClicksTextBestResult: " + (betterBefore ? 2 : 5) + "\n", shows[1]);
            Assert.Equal(!betterBefore, output.Contains("score posted: , 5, 3, 00:0"));
            // Only the text after the last screen dump is checked: next level and replay differ in
            // camera size, and leaving shows the Levels screen.
            Assert.Contains(after, output.Substring(output.LastIndexOf("screen ")));
            Assert.Contains("clicks_count=\"5\" best_time=\"" + (betterBefore ? "5" : ""), run.Pref("results"));
            Assert.Null(run.Pref("3:Simple"));
            // The level ended before the banner's delay: only the next game's banner is shown.
            Assert.Equal(after.StartsWith("camera") ? 1 : 0, Regex.Matches(output, "banner shown").Count);
        }
    }

    [Theory]
    [InlineData("YesPlayNotFinishedGameButton")]
    [InlineData("NoPlayNotFinishedGameButton")]
    public void SavedGameAsksYesRestoresItNoDropsIt(string button)
    {
        using (PlayerRun run = new PlayerRun())
        {
            run.SetPref("3:Hard", Saved(Joined));
            string[] shows = run.Run("Quadrogon", Start("Quadrogon", "Hard", "show", "tap " + button, "show")).Split("screen Game");
            Assert.Contains("object YesPlayNotFinishedGameButton", shows[1]);
            bool yes = button.StartsWith("Yes");
            Assert.Equal(yes, Codes(shows[2]).Values.SequenceEqual(Joined));
            Assert.Contains(yes ? "text TimeDisplay: 00:00:07\ntext ClicksCountDisplay: 4\n" : "text ClicksCountDisplay: 0\n", shows[2]);
            // The saved cAngle of 90 appears as angle 270 in the dump.
            Assert.Contains(yes ? "angle 270" : "angle 0", shows[2]);
            Assert.Equal(yes, run.Pref("3:Hard") != null);
        }
    }
}

// Jobs 15, 17, 18, 19 and 21 in a class of their own, so that they run beside the others.
public class GameControlTests
{
    [Fact]
    public void LeavingAsksReturnPlaysOnWithoutTheDialogsTimeAndYesSavesTheGame()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = run.Run("Hexagon", GameTests.Start("Hexagon", "Simple", "wait 4.5", "figure 0", "wait 0.2", "tap BackMenu", "wait 3.5", "show", "tap ReturnToGameButton", "wait 0.4", "show", "tap BackMenu", "tap YesExitFromGameButton"));
            string[] shows = output.Split("screen Game");
            Assert.Contains("object YesExitFromGameButton", shows[1]);
            Assert.Contains("board hidden", shows[1]);
            Assert.DoesNotContain("board hidden", shows[2]);
            // Had the 3.5 spent in the dialog been counted, the clock would read at least 00:00:04
            // (3.5 + 0.2 + 0.4), outside 0 to 3.
            Assert.Matches("text TimeDisplay: 00:00:0[0-3]\n", shows[2]);
            Assert.EndsWith("scene Levels\n", output);
            Assert.Matches("<score time=\"\\d+(\\.\\d+)?\" hodes=\"1\" />", run.Pref("3:Simple"));
        }
    }

    [Fact]
    public void PauseHidesTheBoardAndStopsTheClockUntilATouch()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string[] shows = run.Run("Quadrogon", GameTests.Start("Quadrogon", "Simple", "wait 4.5", "pause", "show", "wait 3", "resume", "show", "tap 400 240", "show")).Split("screen Game");
            Assert.Contains("text PausedMessage", shows[1]);
            Assert.Contains("board hidden", shows[1]);
            Assert.Contains("board hidden", shows[2]);
            Assert.DoesNotContain("board hidden", shows[3]);
            Assert.DoesNotContain("PausedMessage", shows[3]);
            // The wait 3 while paused must be left out, or the clock would read 00:00:03 or more.
            Assert.Matches("text TimeDisplay: 00:00:0[012]\n", shows[3]);
        }
    }

    [Fact]
    public void MenuKeyHidesTheMenuAndMagnetAndSoundAreKeptAcrossLevelsAndRuns()
    {
        using (PlayerRun run = new PlayerRun())
        {
            run.SetPref("3:Simple", GameTests.OneTapOff("1"));
            // The first MagnetMenu tap comes while the menu key has hidden the menu, so it prints
            // 'nothing to tap' into shows[1]. The second key press brings the menu back for the
            // magnet and sound taps. With the magnet on, one tap turns tile 1's code from 1 to 0.
            string output = run.Run("Quadrogon", GameTests.Start("Quadrogon", "Simple", "tap YesPlayNotFinishedGameButton", "wait 0.5", "show", "key menu", "wait 0.4", "tap MagnetMenu", "key menu", "wait 0.4", "tap MagnetMenu", "tap SoundMenu", "figure 1", "wait 0.5", "show", "tap BackMenu", "wait 0.4", "tap NextLevelToPlayButton", "show"));
            string[] shows = output.Split("screen Game");
            Assert.Contains("pressed sound", shows[1]);
            Assert.Contains("nothing to tap", shows[1]);
            Assert.Contains("tile 1 code 0 joined", shows[2]);
            Assert.Contains("audio GameCamera win volume 0", shows[2]);
            Assert.Contains("camera size 2.96", shows[3]);
            // A second Run of the same PlayerRun keeps its prefs, so magnet and sound must survive
            // a restart.
            string next = run.Run("Quadrogon", GameTests.Start("Quadrogon", "Simple", "wait 2.5", "show"));
            Assert.Contains("audio GameCamera mess volume 0", next);
            foreach (string show in new[] { shows[2], shows[3], next })
            {
                Assert.Contains("pressed magnet", show);
                Assert.DoesNotContain("pressed sound", show);
            }
            Assert.Equal("2", run.Pref("magnet"));
            Assert.Equal("False", run.Pref("sound"));
        }
    }

    [Fact]
    public void OneFingerDragsTheBoardWithinBoundsAndTwoZoomWithinLimits()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // The first swipe comes at the widest view, where the board must not move. After
            // zooming in, the long swipe may move it only as far as the bound.
            string[] shows = run.Run("Hexagon", GameTests.Start("Hexagon", "Simple", "wait 4.5", "swipe 200 240 600 240", "show", "pinch 4", "swipe 100 240 700 240", "show", "pinch 0.2", "show")).Split("screen Game");
            Assert.Contains("camera size 2.96\nboard at 0 0 ", shows[1]);
            Assert.Contains("camera size 1.25\n", shows[2]);
            float x = float.Parse(Regex.Match(shows[2], @"board at ([\d.]+) 0 ").Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture);
            // The bound follows the zoom: (2.96 - 1.25) / 1.48 = 1.71 / 1.48, about 1.155. The
            // pattern reads only a non-negative x, and the invariant culture makes '.' the decimal
            // point.
            Assert.InRange(x, 0.5f, (2.96f - 1.25f) / 1.48f);
            Assert.Contains("camera size 2.96\n", shows[3]);
        }
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void BannerComesAfterTheDelayAndGoesWhenTheLevelIsLeft(bool noAds)
    {
        using (PlayerRun run = new PlayerRun())
        {
            if (noAds)
            {
                // A full version in SavedScore means no ads, so no banner is shown or removed.
                run.SetPref("SavedScore", "<GameScore><FullVersion IsBay=\"True\" /></GameScore>");
            }
            string output = run.Run("Hexagon", GameTests.Start("Hexagon", "Simple", "wait 4", "show", "wait 1.5", "tap BackMenu", "tap YesExitFromGameButton"));
            int shown = output.IndexOf("banner shown");
            Assert.Equal(noAds, shown < 0);
            Assert.Equal(noAds, !output.Contains("banner removed"));
            if (!noAds)
            {
                // The banner must appear after the show at wait 4, so during the next 1.5, and
                // before the removal printed on leaving.
                Assert.InRange(shown, output.IndexOf("screen Game"), output.IndexOf("banner removed"));
            }
        }
    }
}

/// <summary>
/// Runs in this process with one-step rotation, and Dispose sets type, mode and start level back to
/// Hexagon, Simple and 3.
/// </summary>
[Collection("engine")]
public class GameRuleTests : IDisposable
{
    public GameRuleTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-rules-" + Guid.NewGuid() + ".xml"));
        PlayerPrefs.DeleteAll();
        Scenes.Register();
        Global.simpleResults.Clear();
        Global.hardResults.Clear();
        GFigure.rotationMode = TouchRotationMode.ByOneStep;
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteAll();
        Global.type = GameType.Hexagon;
        Global.gType = GameMode.Simple;
        Global.LevelToStart = 3;
    }

    /// <summary>
    /// Global type, mode and level must be set before Game loads. Figures is cleared first so the
    /// checks see only this level's tiles.
    /// </summary>
    static Game Level(string type, string mode, int level)
    {
        Global.type = (GameType)Enum.Parse(typeof(GameType), type);
        Global.gType = (GameMode)Enum.Parse(typeof(GameMode), mode);
        Global.LevelToStart = level;
        Engine.Frame();
        GFigure.Figures.Clear();
        Engine.LoadScene("Game");
        Engine.Frame();
        return GFigure.game;
    }

    [Theory]
    [InlineData("Hexagon", "Simple", 3, 19, 12)]
    [InlineData("Hexagon", "Simple", 4, 37, 18)]
    [InlineData("Quadrogon", "Simple", 3, 9, 8)]
    [InlineData("Quadrogon", "Hard", 4, 16, 0)]
    public void BoardIsBuiltForItsShapeAndItsRandomTreeJoinsEveryTile(string type, string mode, int level, int tiles, int edgeTiles)
    {
        HashSet<string> boards = new HashSet<string>();
        for (int i = 0; i < 20; i++)
        {
            Level(type, mode, level);
            boards.Add(string.Join(",", GFigure.Figures.Select(f => f.GetCode())));
            Assert.Equal(Enumerable.Range(0, tiles), GFigure.Figures.Select(f => f.Index));
            // Hexagon rings give 1 + 6 + 12 = 19 tiles with 12 on the edge at level 3, and 37 with
            // 18 at level 4. The 3x3 square has 8 edge tiles. Hard has none, as its edges wrap.
            Assert.Equal(edgeTiles, GFigure.Figures.Count(f => f.RoundFigures.Contains(null)));
            Assert.DoesNotContain(null, GFigure.Figures[0].RoundFigures);
            Assert.DoesNotContain("", GFigure.Figures.Select(f => f.GetCode()));
            Assert.True(GFigure.ControlFiguresProperConnectionsRecurs(GFigure.Figures[0], null));
        }
        // The 3x3 board has seven trees; one that never picks a tile's last neighbour makes only two.
        Assert.True(boards.Count > 2, boards.Count.ToString());
    }

    [Theory]
    [InlineData("Hexagon", "0", 1, 0, 0)]
    [InlineData("Hexagon", "45", 3, 2, 4)]
    [InlineData("Hexagon", "15", 19, 18, 5)]
    [InlineData("Hexagon", "25", 23, 22, 2)]
    [InlineData("Hexagon", "345", 5, 4, 3)]
    [InlineData("Hexagon", "025", 13, 12, 5)]
    [InlineData("Hexagon", "035", 17, 16, 5)]
    [InlineData("Hexagon", "135", 21, 20, 1)]
    [InlineData("Hexagon", "0125", 7, 6, 5)]
    [InlineData("Hexagon", "1345", 11, 10, 3)]
    [InlineData("Hexagon", "0235", 15, 14, 2)]
    [InlineData("Hexagon", "01235", 9, 8, 5)]
    [InlineData("Quadrogon", "3", 1, 0, 3)]
    [InlineData("Quadrogon", "03", 3, 2, 3)]
    [InlineData("Quadrogon", "13", 7, 6, 1)]
    [InlineData("Quadrogon", "013", 5, 4, 3)]
    public void TileCodeGivesItsAtlasFramesAndTurn(string type, string code, int apart, int joined, int step)
    {
        int tiles = type == "Hexagon" ? 19 : 9;
        PlayerPrefs.SetString("3:Simple", GameTests.Saved(Enumerable.Repeat(code, tiles).ToArray()));
        Game game = Level(type, "Simple", 3);
        game.OnPlayNotFinishedGamePressed();
        GFigure f = GFigure.Figures[1];
        Assert.Equal(code, f.GetCode());
        Assert.Same(type == "Hexagon" ? game.atlasHex : game.atlasQuadro, f.atlas);
        Assert.Equal(new[] { apart, joined, step }, new[] { f.N, f.C, f.TextureStep });
        // The expected turn is brought into 0 to 359. A hexagon at step 5 gives 180 - 300 = -120,
        // so 240. A square at step 3 gives -270, so 90.
        float angle = type == "Hexagon" ? 180 - step * 60 : -step * 90;
        Assert.Equal(((int)angle % 360 + 360) % 360, Mathf.RoundToInt(f.transform.localEulerAngles.z) % 360);
    }

    [Theory]
    [InlineData("Hexagon", "Simple", "2 2", false, 3)]
    [InlineData("Hexagon", "Simple", "2 2", true, 2)]
    [InlineData("Hexagon", "Simple", "0 1", false, 3)]
    [InlineData("Quadrogon", "Simple", "0 1", false, 3)]
    [InlineData("Quadrogon", "Simple", "0 1", true, 2)]
    [InlineData("Quadrogon", "Simple", "3 3", false, 2)]
    [InlineData("Quadrogon", "Hard", "3 3", false, 3)]
    public void TilesJoinOnlyWhereFacingBranchesMeetAcrossWrappedEdgesInHard(string type, string mode, string path, bool turnLast, int joined)
    {
        Level(type, mode, 3);
        int sides = type == "Hexagon" ? 6 : 4;
        Dictionary<GFigure, string> codes = GFigure.Figures.ToDictionary(t => t, t => "");
        GFigure f = GFigure.Figures[0];
        // Walks from the centre along the listed sides. The current tile gets the side and its
        // neighbour gets the opposite one, (side + sides/2) % sides. A null neighbour stops the
        // walk, and every tile off the path keeps an empty code.
        foreach (int side in path.Split(' ').Select(int.Parse))
        {
            codes[f] += side;
            GFigure next = f.RoundFigures[side];
            // Quadrogon '3 3' in Simple: the centre gets 3, its neighbour 1 then 3, and the next
            // step leaves the board, so 2 join. In Hard the step wraps to a third tile, which gets
            // 1, so 3 join.
            if (next == null)
            {
                break;
            }
            codes[next] += (side + sides / 2) % sides;
            f = next;
        }
        if (turnLast)
        {
            // Adding one to each digit turns the last tile so its branch no longer faces back. For
            // Quadrogon '0 1' its 3 becomes 0, leaving 2 joined.
            codes[f] = string.Concat(codes[f].Select(c => (c - '0' + 1) % sides));
        }
        foreach (KeyValuePair<GFigure, string> pair in codes)
        {
            GFigure.SetBusyIndexesByCode(pair.Key, pair.Value);
        }
        Assert.False(GFigure.ControlFiguresProperConnectionsRecurs(GFigure.Figures[0], null));
        Assert.Equal(joined, GFigure.Figures.Count(t => t.ConnectedToCenter));
        Assert.Equal(joined, GFigure.Figures.Count(t => t.GetComponent<exSprite>().index == t.C));
    }

    [Theory]
    [InlineData("Simple", 0, 0, 30, 12, true, 30, 12, 30, 12)]
    [InlineData("Simple", 30, 12, 20, 10, true, 20, 10, 20, 10)]
    [InlineData("Hard", 20, 10, 30, 12, false, 30, 12, 20, 10)]
    [InlineData("Hard", 20, 10, 25, 8, true, 25, 8, 20, 8)]
    public void ResultKeepsTheLastAndTheBestAndPostsOnlyNewOrBetter(string mode, int time0, int clicks0, int time, int clicks, bool posted, int last, int lastClicks, int best, int bestClicks)
    {
        GameMode gameMode = (GameMode)Enum.Parse(typeof(GameMode), mode);
        if (time0 > 0)
        {
            Global.RememberGameResult(3, gameMode, clicks0, time0, 0, 0, 0, null);
        }
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        // The console is caught only around the second call and is restored in finally even if
        // that call throws.
        Console.SetOut(output);
        try
        {
            Global.RememberGameResult(3, gameMode, clicks, time, 0, 0, 0, null);
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal(posted, output.ToString().Contains("score posted: " + Global.NickName + ", " + clicks + ", 3, 00:" + time));
        // Last time and clicks follow the latest game. Best time and best clicks are kept apart,
        // each the lowest so far. Hard 25/8 after 20/10 is posted, keeps best time 20 and takes
        // best clicks 8. Hard 30/12 after 20/10 is not posted.
        string kept = "<" + mode.ToLower() + "><level dimention=\"3\" time=\"" + last + "\" clicks_count=\"" + lastClicks + "\" best_time=\"" + best + "\" best_clicks_count=\"" + bestClicks + "\" />";
        Assert.Contains(kept, PlayerPrefs.GetString("results"));
    }

    [Theory]
    [InlineData("Hexagon", "Simple", true)]
    [InlineData("Quadrogon", "Hard", true)]
    [InlineData("Quadrogon", "Simple", false)]
    public void LeftGameIsSavedAndRestoredOrDropped(string type, string mode, bool resume)
    {
        Game game = Level(type, mode, 3);
        string[] codes = GFigure.Figures.Select(f => f.GetCode()).ToArray();
        Game.HodesCount = 3;
        // Sleeping past a second makes the saved time at least 1 s, which the resumed clock shows
        // as 00:00:01.
        Thread.Sleep(1100);
        // This saves the game under 3 and the mode, so the next Level finds it and raises the
        // dialog.
        game.SendMessage("ExitGameComplete");
        game = Level(type, mode, 3);
        Assert.True(game.IsPlayNotFinishedGameDialog);
        if (resume)
        {
            game.OnPlayNotFinishedGamePressed();
            game.Update();
            Assert.Equal(codes, GFigure.Figures.Select(f => f.GetCode()));
            Assert.Equal("3", game.ClicksCountDisplay.text);
            Assert.Equal("00:00:01", game.TimeDisplay.text);
        }
        else
        {
            game.OnCancelPlayNotFinishedGamePressed();
            Assert.False(PlayerPrefs.HasKey("3:" + mode));
            Assert.Equal(0, Game.HodesCount);
            Assert.Equal(codes.Length, GFigure.Figures.Count);
        }
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ClockLeavesOutPausesAndTheExitDialog(bool pause)
    {
        Game game = Level("Quadrogon", "Simple", 3);
        // With Initialized set, a 1.1 s pause or open exit dialog must leave the clock at 00:00:00
        // and the camera on again.
        Game.Initialized = true;
        if (pause)
        {
            game.OnApplicationPause(true);
            Thread.Sleep(1100);
            game.OnApplicationPause(false);
            Assert.True(game.IsWaitingForTouch);
            game.TouchedAfterPause();
        }
        else
        {
            game.OnBackPressed();
            Thread.Sleep(1100);
            game.OnCancelExitGamePressed();
        }
        game.Update();
        Assert.Equal("00:00:00", game.TimeDisplay.text);
        Assert.True(game.GameCamera.gameObject.active);
    }
}
