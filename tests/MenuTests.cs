/*
 * Drives the built player end to end through PlayerRun and checks the menu screens it prints, then
 * checks the Levels screen's rules in process against Global. Each player test sends a list of
 * commands such as tap, swipe, wait and show, then splits the output at each "screen" header.
 * Index 0 holds what came before the first show. Index n holds the nth screen dump plus any scene
 * lines printed before the next show. LevelsRuleTests shares static Global state and PlayerPrefs,
 * so its constructor points prefs at a fresh file and its Dispose restores the Global fields the
 * tests change.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// A saved score that marks the game as rated; with it, Hexagon simple also offers plate 7, as
    /// the plate theory in LevelsRuleTests shows.
    /// </summary>
    const string Rated = "<GameScore><GetMark Mark=\"True\" /></GameScore>";

    [Fact]
    public void GameModeOpensLevelsOfEachModeAndGoesBack()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Quadrogon opens GameMode first; the last two Back taps go from GameMode's hard
            // levels back to GameMode and then to LoginScreen, which the final assert checks.
            string output = run.Run("Quadrogon", "tap PlayBtn", "tap Go3D", "show", "wait 3.2", "show", "tap GoSimple", "show", "tap Back", "tap GoHard", "show", "tap Back", "tap Back");
            string[] shows = output.Split("\nscreen ");
            Assert.StartsWith("GameMode\n", shows[1]);
            Assert.Contains("object Go3D", shows[1]);
            // The arrows sprite alternates with time: it is vertical at the first show and
            // horizontal after a 3.2 second wait.
            Assert.Contains("sprite ArrowsVertical", shows[1]);
            Assert.DoesNotContain("ArrowsHorizontal", shows[1]);
            Assert.Contains("sprite ArrowsHorizontal", shows[2]);
            Assert.DoesNotContain("ArrowsVertical", shows[2]);
            Assert.Contains("sprite LevelPlate: LevelPlatesQ 0", shows[3]);
            Assert.Contains("plates 3 4 5 6\n", shows[3]);
            // Unrated simple offers 3 to 6 and hard offers 3 to 5; the trailing newline stops a
            // longer list from matching as a prefix.
            Assert.Contains("plates 3 4 5\n", shows[4]);
            Assert.EndsWith("scene GameMode\nscene LoginScreen\n", output);
        }
    }

    [Fact]
    public void LevelsShowResultsSwipeToNeighboursAndStartTheCentreLevel()
    {
        using (PlayerRun run = new PlayerRun())
        {
            run.SetPref("SavedScore", Rated);
            run.SetPref("results", LevelsRuleTests.Results);
            string output = run.Run("Hexagon", "tap PlayBtn", "show", "swipe 500 240 300 240", "show", "swipe 300 240 500 240", "swipe 300 240 500 240", "show", "tap 400 240");
            string[] shows = output.Split("\nscreen ");
            // The centre plate is 3, which has no saved result, yet the texts show level 4's 130
            // and 100 as 00:02:10 and 00:01:40. The panel therefore shows the first saved level at
            // or above the centre one.
            Assert.Contains("text LastTime: 00:02:10\ntext BestTime: 00:01:40\ntext LastClicks: 9\ntext BestClicks: 5\n", shows[1]);
            // Split drops the newline in front of the next "screen", so the chunk ends without
            // one.
            Assert.EndsWith("plates 3 4 5 6 7\ncentre plate 3", shows[1]);
            // Dragging 200 pixels from right to left moves the centre to the next dimention, here
            // from 3 to 4.
            Assert.EndsWith("centre plate 4", shows[2]);
            // Two left-to-right drags from 4 pass 3 and wrap to the last plate, 7; tapping the
            // screen centre then starts that level and loads Game.
            Assert.Contains("centre plate 7\nscene Game", shows[3]);
        }
    }

    [Fact]
    public void LevelsSoundButtonTogglesTheMusicAndIsKeptAndTopIsAsked()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // On a fresh prefs file the music plays at volume 1 with Sound pressed; one tap stops
            // it and stores "False".
            string[] shows = run.Run("Hexagon", "tap PlayBtn", "show", "tap Sound", "show", "tap Top").Split("\nscreen ");
            Assert.Contains("audio AudioPlayer music volume 1", shows[1]);
            Assert.Contains("pressed Sound", shows[1]);
            Assert.DoesNotContain("AudioPlayer", shows[2]);
            Assert.DoesNotContain("pressed Sound", shows[2]);
            Assert.EndsWith("scene Top is not part of this code\n", shows[2]);
            Assert.Equal("False", run.Pref("sound"));
            // The second run reuses the same prefs file, so the music stays off on the login
            // screen until Sound is tapped again.
            shows = run.Run("Hexagon", "show", "tap PlayBtn", "tap Sound", "show").Split("\nscreen ");
            Assert.DoesNotContain("AudioPlayer", shows[1]);
            Assert.Contains("audio AudioPlayer music volume 1", shows[2]);
            Assert.Contains("pressed Sound", shows[2]);
            Assert.Equal("True", run.Pref("sound"));
        }
    }

    [Fact]
    public void AboutGoesBackToLevels()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Back on About prints the Levels scene line before the next show, so that line ends
            // the first chunk.
            string[] shows = run.Run("Hexagon", "tap PlayBtn", "tap Info", "show", "tap Back", "show").Split("\nscreen ");
            Assert.StartsWith("About\n", shows[1]);
            Assert.Contains("object Back", shows[1]);
            Assert.EndsWith("scene Levels", shows[1]);
            Assert.StartsWith("Levels\n", shows[2]);
        }
    }
}

[Collection("engine")]
public class LevelsRuleTests : IDisposable
{
    /// <summary>
    /// Simple holds dimentions 4 and 6 and hard holds 5, with no 3D list; these times and clicks
    /// set the expected values here and in MenuTests.
    /// </summary>
    public const string Results = "<results><simple><level dimention=\"4\" time=\"130\" clicks_count=\"9\" best_time=\"100\" best_clicks_count=\"5\" /><level dimention=\"6\" time=\"200\" clicks_count=\"2\" best_time=\"200\" best_clicks_count=\"2\" /></simple><hard><level dimention=\"5\" time=\"300\" clicks_count=\"1\" best_time=\"300\" best_clicks_count=\"1\" /></hard></results>";

    public LevelsRuleTests()
    {
        // The variable is process-wide, and the "engine" collection keeps these classes from
        // running in parallel, so each test gets its own prefs file.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-levels-" + Guid.NewGuid() + ".xml"));
        PlayerPrefs.DeleteAll();
        Scenes.Register();
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteAll();
        // Restores the defaults the other tests expect, since Global is static and outlives this
        // instance.
        Global.type = GameType.Hexagon;
        Global.gType = GameMode.Simple;
        Global.GameWasRated = false;
        Global.CenterLevelPlateIndex = 0;
        Global.simpleResults.Clear();
        Global.hardResults.Clear();
        Global._3DResults.Clear();
    }

    [Theory]
    [InlineData(GameType.Hexagon, GameMode.Simple, false, "3 4 5 6")]
    [InlineData(GameType.Hexagon, GameMode.Simple, true, "3 4 5 6 7")]
    [InlineData(GameType.Quadrogon, GameMode.Hard, false, "3 4 5")]
    [InlineData(GameType.Quadrogon, GameMode.Quadrogon3D, true, "2 3 4")]
    public void PlatesComeFromTheListOfTypeAndModeRatedOnlyAfterRating(GameType type, GameMode mode, bool rated, string dimentions)
    {
        Global.type = type;
        Global.gType = mode;
        Global.GameWasRated = rated;
        Engine.LoadScene("Levels");
        // Plates are sorted by their start index so the order follows the list rather than the
        // scene.
        LevelPlate[] plates = GameObject.Find("LevelsPlatesContainer").GetComponent<ELTouchControl>().LevelsPlates.Select(p => p.GetComponent<LevelPlate>()).OrderBy(p => p.initLevelsPlatesListIndex).ToArray();
        Assert.Equal(dimentions, string.Join(" ", plates.Select(p => p.dimention)));
        // Each plate's sprite frame must equal its list index.
        Assert.All(plates, p => Assert.Equal(p.initLevelsPlatesListIndex, p.GetComponent<exSprite>().index));
        Assert.Equal(type == GameType.Quadrogon ? "LevelPlatesQ" : "LevelPlatesH", plates[0].GetComponent<exSprite>().atlas.name);
        // The highest plate offered is also the highest level that may be started.
        Assert.Equal(plates.Last().dimention, Global.MaxLevelToStart);
    }

    /// <summary>
    /// One swipe centres level 4, which has 9 clicks and a time of 130. Two swipes centre level 5,
    /// which has no simple result, so Top gets zeros. Unlike the panel, Top uses an exact match.
    /// </summary>
    [Theory]
    [InlineData(1, 4, 9, 130)]
    [InlineData(2, 5, 0, 0)]
    public void CentrePlateHandsItsLevelToGameAndItsResultToTop(int swipes, int level, int clicks, long time)
    {
        PlayerPrefs.SetString("results", Results);
        Global.ReadResults();
        Engine.LoadScene("Levels");
        for (int i = 0; i < swipes; i++)
        {
            Program.Execute("swipe 500 240 300 240");
        }
        Program.Execute("tap 400 240");
        Assert.Equal(level, Global.LevelToStart);
        // Hexagon simple plates start at 3, so the stored index is the dimention minus 3.
        Assert.Equal(level - 3, Global.CenterLevelPlateIndex);
        // Reloading Levels must keep the centre index, because Top reads its level from the
        // reloaded scene.
        Engine.LoadScene("Levels");
        Program.Execute("wait 0.1");
        Program.Execute("tap Top");
        Assert.Equal(new long[] { level, clicks, time }, new long[] { Global.Top99_Level, Global.Top99_HodsCount, Global.Top99_TimeMilliseconds });
    }

    /// <summary>
    /// The exact lookup needs both dimention and mode: 4 simple is found, while 5 simple and 4 hard
    /// are not. The at-least lookup returns the lowest saved level not below the dimention: 3 gives
    /// 4, 5 gives 6 and 7 gives none. In hard, 3 gives 5, and 3D has no list at all.
    /// </summary>
    [Theory]
    [InlineData(false, 4, GameMode.Simple, 4)]
    [InlineData(false, 5, GameMode.Simple, 0)]
    [InlineData(false, 4, GameMode.Hard, 0)]
    [InlineData(true, 3, GameMode.Simple, 4)]
    [InlineData(true, 5, GameMode.Simple, 6)]
    [InlineData(true, 7, GameMode.Simple, 0)]
    [InlineData(true, 3, GameMode.Hard, 5)]
    [InlineData(true, 2, GameMode.Quadrogon3D, 0)]
    public void ResultsAreFoundByLevelAndMode(bool atLeast, int dimention, GameMode mode, int found)
    {
        PlayerPrefs.SetString("results", Results);
        Global.ReadResults();
        LevelResults lr = atLeast ? Global.GetLevelResultsMoreEqualsThisDimention(dimention, mode) : Global.GetLevelResults(dimention, mode);
        // A missing result is mapped to 0.
        Assert.Equal(found, lr == null ? 0 : lr.dimention);
    }

    /// <summary>
    /// 2130 s is 35 min 30 s. 90061 is one day plus 3661 s, and only then is a day field added; the
    /// hours field always shows.
    /// </summary>
    [Theory]
    [InlineData(59, "00:00:59")]
    [InlineData(2130, "00:35:30")]
    [InlineData(3661, "01:01:01")]
    [InlineData(90061, "01:01:01:01")]
    public void SavedTimeIsShownAsDaysHoursMinutesSeconds(long time, string shown)
    {
        Assert.Equal(shown, Global.GetTimeAsString(time));
    }

    /// <summary>
    /// Minutes and seconds always show, while hours and days show only when non-zero in these
    /// cases: 5 s, 3 min and 2 h give 02:03:05.
    /// </summary>
    [Theory]
    [InlineData(5, 3, 0, 0, "03:05")]
    [InlineData(5, 3, 2, 0, "02:03:05")]
    [InlineData(5, 3, 2, 1, "01:02:03:05")]
    public void PostedTimeDropsLeadingZeroUnits(int seconds, int minutes, int hours, int days, string shown)
    {
        Assert.Equal(shown, Global.GetTimeAsStr(seconds, minutes, hours, days));
    }
}
