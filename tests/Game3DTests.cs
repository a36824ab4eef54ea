/*
 * Plays the cube mode as a player would, sending commands through Program.Execute and reading back
 * the console text they print, mostly show dumps. The constructor points PlayerPrefs at a fresh
 * temporary file, sets the shared Global flags for a Quadrogon game with 3D and no ads, and taps
 * Go3D on GameMode. Dispose puts the console, scene, prefs and flags back. Do, Codes, Line and
 * CameraZ turn command batches into text and values, and Solve uses them to restore a recorded
 * layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// These run the player's scenes in this process, with the Mode3D entitlement set by the test.
[Collection("engine")]
public class Game3DTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public Game3DTests()
    {
        // The variable must change before DeleteAll, which deletes the file at the path read then
        // and drops the cache, so each test starts empty on its own file.
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-3d-" + Guid.NewGuid() + ".xml"));
        PlayerPrefs.DeleteAll();
        Global._3DResults.Clear();
        Global.type = GameType.Quadrogon;
        Global.GameWith3DMode = true;
        Global.GameWithoutAds = true;
        Global.CenterLevelPlateIndex = 0;
        Scenes.Register();
        Console.SetOut(output);
        Engine.LoadScene("GameMode");
        Engine.Run(0.1f);
        Program.Execute("tap Go3D");
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.LoadScene("Levels");
        PlayerPrefs.DeleteAll();
        Global.type = GameType.Hexagon;
        Global.gType = GameMode.Simple;
        Global.GameWith3DMode = false;
        Global.GameWithoutAds = false;
    }

    string Do(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
        return output.ToString();
    }

    static Dictionary<int, string> Codes(string show)
    {
        // Maps the second field of each tile line to its fourth: 'tile 5 code 013 joined' gives 5
        // to 013. A repeated tile number makes ToDictionary throw.
        return show.Split('\n').Where(l => l.StartsWith("tile ")).Select(l => l.Split(' ')).ToDictionary(p => int.Parse(p[1]), p => p[3]);
    }

    static float CameraZ(string show)
    {
        return float.Parse(Line(show, "cube angles").Split(' ').Last());
    }

    static string Line(string show, string start)
    {
        return show.Split('\n').First(l => l.StartsWith(start));
    }

    // Taps every tile in view until its code is back, turning the cube between rounds.
    void Solve(Dictionary<int, string> target)
    {
        // Three right swipes, then one down, cycled by round % 4, bring other faces into view
        // between rounds. Twelve rounds is the cap if the game never finishes.
        string[] turns = { "swipe 400 240 520 240", "swipe 400 240 520 240", "swipe 400 240 520 240", "swipe 400 240 400 360" };
        for (int round = 0; round < 12 && !GFigure.game.GameFullFinished; round++)
        {
            Dictionary<int, string> codes = Codes(Do("show"));
            foreach (int i in codes.Keys.Where(i => codes[i] != target[i]))
            {
                // The condition does all the work. Each pass taps, waits 0.3 and reads the code
                // again, for at most four taps. A reply containing 'nothing' means the tile can't
                // be tapped from this view, so it is left for a later round.
                for (int k = 0; k < 4 && !Do("figure " + i).Contains("nothing") && Codes(Do("wait 0.3", "show"))[i] != target[i]; k++)
                {
                }
            }
            Do(turns[round % turns.Length]);
        }
    }

    [Fact]
    public void CubeIsBuiltTurnedZoomedAndWon()
    {
        Assert.Contains("plates 2 3\n", Do("show"));
        string show = Do("tap 400 240", "show");
        Assert.Contains("scene Game3D", show);
        // Read before the wait 4.5, during which the board changes, and while the tree check on
        // Figures[0] holds, so these codes are a joined layout for Solve to aim at.
        Dictionary<int, string> target = Codes(show);
        Assert.Equal(24, target.Count);
        Assert.True(GFigure.ControlFiguresProperConnectionsRecurs(GFigure.Figures[0], null));
        string angles = Line(Do("wait 4.5", "show"), "cube angles");
        Assert.NotEqual(angles, Line(Do("swipe 400 240 520 240", "show"), "cube angles"));
        float near = CameraZ(Do("pinch 3", "pinch 3", "show"));
        Assert.InRange(near, -3.5f, -3f);
        Assert.InRange(CameraZ(Do("pinch 0.2", "pinch 0.2", "pinch 0.2", "pinch 0.2", "show")), -6.6f, -6.2f);
        Solve(target);
        Assert.True(GFigure.game.GameFullFinished);
        Assert.Contains("object ReplayGameButton", Do("tap BackMenu", "wait 0.5", "show"));
        Assert.Contains("<q3D><level dimention=\"2\"", PlayerPrefs.GetString("results"));
    }

    [Fact]
    public void LeftCubeComesBackWithAnglesCameraAndTiles()
    {
        Do("tap 400 240", "wait 4.5", "swipe 400 240 520 240", "pinch 2");
        int i = 0;
        while (Do("figure " + i).Contains("nothing"))
        {
            i++;
        }
        string before = Do("wait 0.3", "show");
        Assert.Contains("text ClicksCountDisplay: 1", before);
        // Yes on the exit dialog saves the cube. Tapping the centre again and answering Yes
        // restores it, and the tiles, angles and the one click must come back unchanged.
        Do("tap BackMenu", "tap YesExitFromGameButton", "wait 0.5", "tap 400 240", "tap YesPlayNotFinishedGameButton");
        string after = Do("show");
        Assert.Equal(Codes(before), Codes(after));
        Assert.Equal(Line(before, "cube angles"), Line(after, "cube angles"));
        Assert.Contains("text ClicksCountDisplay: 1", after);
    }

    [Fact]
    public void EveryTileHasFourNeighboursThatTouchItAcrossFaces()
    {
        Do("tap 400 240");
        foreach (GFigure f in GFigure.Figures)
        {
            Assert.Equal(4, f.RoundFigures.Count);
            foreach (GFigure n in f.RoundFigures)
            {
                Assert.Contains(f, n.RoundFigures);
                float d = (n.transform.position - f.transform.position).magnitude;
                // A neighbour on the same face is 1 away. One across an edge lies on the next
                // face, each centre 0.5 from that edge, so the gap is sqrt(0.5^2 + 0.5^2) =
                // sqrt(0.5), about 0.707.
                Assert.True(Math.Abs(d - 1f) < 0.01f || Math.Abs(d - (float)Math.Sqrt(0.5)) < 0.01f, f.Index + "-" + n.Index + ": " + d);
            }
        }
    }
}
