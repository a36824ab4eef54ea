/*
 * Checks the startup and login screens by running the player through PlayerRun with chosen prefs
 * and reading its printed text, split at 'screen LoginScreen' where one screen's dumps are
 * compared. StartupRuleTests instead adds the startup reader to a new GameObject in this process,
 * with its own prefs file, and resets the Global flags afterwards.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LoginTests
{
    /// <summary>
    /// {0} fills IsBay. True is the full version, which hides RemoveAddsBtn, as the login screen
    /// test shows.
    /// </summary>
    const string Score = "<GameScore><FullVersion IsBay=\"{0}\" /><GetMark Mark=\"False\" /><NickName Name=\"Bob\" /><Mode3D Mode=\"False\" /></GameScore>";

    [Fact]
    public void StartReadsSavedStateAndDropsSessionKeys()
    {
        using (PlayerRun run = new PlayerRun())
        {
            run.SetPref("SavedScore", string.Format(Score, "False"));
            run.SetPref("GameAdsShown", "true");
            run.SetPref("JustRated", "true");
            // A bare show is enough: by then startup has read the saved name and dropped the two
            // session keys.
            string output = run.Run("Hexagon", "show");
            Assert.Contains("scene StartupLoader\nscene LoginScreen", output);
            Assert.Contains("text NameText: Bob", output);
            Assert.Null(run.Pref("GameAdsShown"));
            Assert.Null(run.Pref("JustRated"));
        }
    }

    [Theory]
    [InlineData("Hexagon", 0)]
    [InlineData("Quadrogon", 1)]
    public void LoginScreenShowsTypeAndRemoveAdsOnlyWithAds(string type, int frame)
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = run.Run(type, "show");
            Assert.Contains("sprite Logo: Logos " + frame, output);
            Assert.Contains("sprite Label: Labels " + frame, output);
            Assert.Contains("object RemoveAddsBtn", output);
            // The second Run of the same PlayerRun starts again with this pref.
            run.SetPref("SavedScore", string.Format(Score, "True"));
            Assert.DoesNotContain("object RemoveAddsBtn", run.Run(type, "show"));
        }
    }

    [Fact]
    public void NameKeepsAllowedCharactersUpToThirteen()
    {
        using (PlayerRun run = new PlayerRun())
        {
            // Each type command gives the keyboard its text. The trailing '!' is dropped. '!!!'
            // keeps nothing, so the placeholder shows, yet the next run still shows the earlier
            // name, so nothing was stored.
            string output = run.Run("Hexagon", "tap EnterNameBtn", "type Ann_1!", "show", "tap EnterNameBtn", "type !!!", "show");
            string[] shows = output.Split("screen LoginScreen");
            Assert.Contains("text NameText: Ann_1\n", shows[1]);
            Assert.Contains("text NameText: Type your name here ...", shows[2]);
            Assert.Contains("text NameText: Ann_1\n", run.Run("Hexagon", "show"));
            run.Run("Hexagon", "tap EnterNameBtn", "type A.b c_defghijklmnop");
            // At most 13 characters are kept, and '.', space and '_' are allowed: 'A.b c_defghij'
            // is the first 13.
            Assert.Contains("text NameText: A.b c_defghij\n", run.Run("Hexagon", "show"));
        }
    }

    [Theory]
    [InlineData("Hexagon", "scene Levels")]
    [InlineData("Quadrogon", "scene GameMode")]
    public void PlayGoesToTheTypesNextScreen(string type, string scene)
    {
        using (PlayerRun run = new PlayerRun())
        {
            Assert.Contains(scene, run.Run(type, "tap PlayBtn", "wait 0.5"));
        }
    }

    [Fact]
    public void ExitAsksAndQuitsOnlyOnYes()
    {
        using (PlayerRun run = new PlayerRun())
        {
            string output = run.Run("Hexagon", "tap ExitBtn", "show", "tap NoExitGame", "show", "tap ExitBtn", "tap CancelExitGame", "show", "tap ExitBtn", "tap YesExitGame", "show");
            string[] shows = output.Split("screen LoginScreen");
            Assert.Contains("object YesExitGame", shows[1]);
            Assert.DoesNotContain("object PlayBtn", shows[1]);
            Assert.Contains("object PlayBtn", shows[2]);
            Assert.DoesNotContain("object YesExitGame", shows[2]);
            Assert.Contains("object PlayBtn", shows[3]);
            // Yes quits, so the last show prints no LoginScreen dump, and three dumps give four
            // pieces.
            Assert.Equal(4, shows.Length);
            Assert.EndsWith("quit\n", output);
        }
    }

    [Theory]
    [InlineData("Hexagon", "url market://details?id=com.garvovo.hexagonunlim")]
    [InlineData("Quadrogon", "url market://details?id=com.garvovo.quadrogonunlim")]
    public void RemoveAdsOpensTheUnlimitedStorePage(string type, string url)
    {
        using (PlayerRun run = new PlayerRun())
        {
            Assert.Contains(url, run.Run(type, "tap RemoveAddsBtn"));
        }
    }
}

[Collection("engine")]
public class StartupRuleTests : IDisposable
{
    public StartupRuleTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-rules-" + Guid.NewGuid() + ".xml"));
        PlayerPrefs.DeleteAll();
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteAll();
        Global.GameIsUnlim = false;
        Global.GameWithoutAds = false;
        Global.GameWith3DMode = false;
    }

    [Fact]
    public void UnlimitedBuildForcesNoAdsAnd3DAndSavesThem()
    {
        Global.GameIsUnlim = true;
        // The checks follow AddComponent directly, so the reader is expected to have done its work
        // when added. An unlimited build must turn on no ads and 3D and write both into
        // SavedScore.
        new GameObject("StartupLoader").AddComponent<GlobalStartupSettingsReader>();
        Assert.True(Global.GameWithoutAds);
        Assert.True(Global.GameWith3DMode);
        Assert.Contains("<FullVersion IsBay=\"True\" />", PlayerPrefs.GetString("SavedScore"));
        Assert.Contains("<Mode3D Mode=\"True\" />", PlayerPrefs.GetString("SavedScore"));
    }
}
