/*
 * Checks, through separate player runs, when the login screen asks for a rating and when it covers
 * itself with a downloaded ad image. It also checks the rating threshold for each game type and
 * mode in process. The ad test points the player's http proxy at a local AdServer, which records
 * each request line and answers with an image or, after a delay, with 404. RateRuleTests builds
 * the rate listener by hand from inactive objects and activates it last, so its start logic sees
 * every field set. Its constructor and Dispose reset the static Global state it changes.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class RateAdsTests
{
    [Theory]
    [InlineData("Hexagon", "url market://details?id=com.garvovo.hexagon\n")]
    [InlineData("Quadrogon", "url market://details?id=com.garvovo.quadrogon\n")]
    public void RateDialogAfterAGoodResultRatesOnceOrCloses(string type, string url)
    {
        using (PlayerRun run = new PlayerRun())
        {
            // A fresh prefs file holds no result, so no dialog appears.
            Assert.DoesNotContain("object RateGameButton", run.Run(type, "show"));
            // A simple level 4 result is what wakes the dialog.
            run.SetResult("simple", 4, 100, 5);
            // Splitting on the login header puts the first show at index 1 and the show after
            // Cancel at index 2.
            string[] shows = run.Run(type, "show", "tap CancelRateGameButton", "show").Split("screen LoginScreen");
            Assert.Contains("object RateGameButton", shows[1]);
            Assert.DoesNotContain("object PlayBtn", shows[1]);
            Assert.Contains("object PlayBtn", shows[2]);
            Assert.DoesNotContain("object RateGameButton", shows[2]);
            // Cancel only closes the dialog for that run, so the next run still shows it. Tapping
            // Rate prints the rating url, returns to the menu and saves JustRated.
            string output = run.Run(type, "tap RateGameButton", "show");
            Assert.Contains(url, output);
            Assert.Contains("object PlayBtn", output);
            Assert.Equal("true", run.Pref("JustRated"));
            // Once rated, later runs do not ask again.
            Assert.DoesNotContain("object RateGameButton", run.Run(type, "show"));
        }
    }

    [Fact]
    public void AdImageCoversTheLoginScreenUntilClosedOrViewed()
    {
        using (PlayerRun run = new PlayerRun())
        using (AdServer server = new AdServer())
        {
            // With no proxy set, the server sees no request and no ad appears; Exit still opens
            // its confirmation.
            string output = run.Run("Hexagon", "wait 0.5", "show", "tap ExitBtn", "show");
            Assert.DoesNotContain("object EvlafenAdsImage", output);
            Assert.Contains("object PlayBtn", output);
            Assert.Contains("object YesExitGame", output);
            Assert.Empty(server.Requests);

            run.Proxy = server.Url;
            // Through the proxy, the image arrives within half a second and hides the menu, and
            // the shown flag is saved.
            string[] shows = run.Run("Hexagon", "wait 0.5", "show", "tap CloseAdsButton", "show").Split("screen LoginScreen");
            Assert.Contains("object EvlafenAdsImage\nobject CloseAdsButton", shows[1]);
            Assert.DoesNotContain("object PlayBtn", shows[1]);
            Assert.Equal("true", run.Pref("GameAdsShown"));
            Assert.Contains("object PlayBtn", shows[2]);
            Assert.DoesNotContain("object EvlafenAdsImage", shows[2]);

            // Tapping the image prints its url before the first show, but the ad stays until the
            // app is paused and resumed.
            shows = run.Run("Hexagon", "wait 0.5", "tap EvlafenAdsImage", "show", "pause", "resume", "show").Split("screen LoginScreen");
            Assert.Contains("url http://www.ads-host.example/\n", shows[0]);
            Assert.Contains("object EvlafenAdsImage", shows[1]);
            Assert.Contains("object PlayBtn", shows[2]);
            Assert.DoesNotContain("object EvlafenAdsImage", shows[2]);
            // Requests reach the proxy as absolute-URI GET lines for the Hexagon image; runs two
            // and three each make one.
            Assert.All(server.Requests, line => Assert.Equal("GET http://www.ads-host.example/Images/Hexagon.jpg HTTP/1.1", line));
            Assert.Equal(2, server.Requests.Count);
        }
        using (PlayerRun run = new PlayerRun())
        using (AdServer server = new AdServer(3000))
        {
            run.Proxy = server.Url;
            string output = run.Run("Hexagon", "wait 4", "show");
            Assert.DoesNotContain("object EvlafenAdsImage", output);
            Assert.Contains("object PlayBtn", output);
            Assert.Null(run.Pref("GameAdsShown"));
        }
    }

    // Answers every request on a loopback port with a 4x2 PNG, or after a delay with 404; used as the player's http proxy.
    sealed class AdServer : IDisposable
    {
        static readonly byte[] Png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAACCAIAAADwyuo0AAAAEElEQVR42mP4z8AARwzIHABvqgf5aN2vpwAAAABJRU5ErkJggg==");
        /// <summary>
        /// Port 0 lets the system pick a free port, which Url then reports.
        /// </summary>
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        readonly Task loop;
        readonly int missingAfterMs;
        /// <summary>
        /// Filled on the serving thread and read by the test thread.
        /// </summary>
        public readonly ConcurrentQueue<string> Requests = new ConcurrentQueue<string>();

        /// <summary>
        /// A negative value serves the image at once; zero or more waits that many milliseconds and
        /// then answers 404.
        /// </summary>
        public AdServer(int missingAfterMs = -1)
        {
            this.missingAfterMs = missingAfterMs;
            listener.Start();
            loop = Task.Run(Serve);
        }

        public string Url
        {
            get { return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        void Serve()
        {
            byte[] head = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + Png.Length + "\r\nConnection: close\r\n\r\n");
            byte[] missing = Encoding.ASCII.GetBytes("HTTP/1.1 404 Not Found\r\nContent-Length: 0\r\nConnection: close\r\n\r\n");
            try
            {
                while (true)
                {
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        // The two-second read timeout bounds how long a silent client can hold the
                        // single serving loop.
                        stream.ReadTimeout = 2000;
                        StreamReader reader = new StreamReader(stream);
                        // The first line is the request line; the lines after it, up to the blank
                        // line, are headers and are discarded.
                        Requests.Enqueue(reader.ReadLine());
                        while (!string.IsNullOrEmpty(reader.ReadLine()))
                        {
                        }
                        if (missingAfterMs >= 0)
                        {
                            Thread.Sleep(missingAfterMs);
                            stream.Write(missing, 0, missing.Length);
                            continue;
                        }
                        // Connection: close and a new client on each pass mean one request per
                        // connection.
                        stream.Write(head, 0, head.Length);
                        stream.Write(Png, 0, Png.Length);
                    }
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            listener.Stop();
            // Waits up to two seconds for the serving loop to finish.
            loop.Wait(2000);
        }
    }
}

[Collection("engine")]
public class RateRuleTests : IDisposable
{
    public RateRuleTests()
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(Path.GetTempPath(), "prefs-rules-" + Guid.NewGuid() + ".xml"));
        PlayerPrefs.DeleteAll();
        // Calls Dispose so each test starts from the default Global values, whatever ran before
        // it.
        Dispose();
    }

    public void Dispose()
    {
        PlayerPrefs.DeleteAll();
        Global.simpleResults.Clear();
        Global.hardResults.Clear();
        Global._3DResults.Clear();
        Global.type = GameType.Hexagon;
        Global.gType = GameMode.Simple;
        Global.GameIsUnlim = false;
        Global.GameWasRated = false;
    }

    /// <summary>
    /// Created inactive so that added components do not start before the test wires their fields.
    /// </summary>
    static GameObject Inactive(string name)
    {
        GameObject go = new GameObject(name);
        go.active = false;
        return go;
    }

    /// <summary>
    /// The thresholds set below are 4 for Hexagon and for Quadrogon simple and hard, and 3 for 3D.
    /// A result at the threshold in the current mode's list shows the dialog. A result below it,
    /// one in another mode's list, or an unlimited game does not.
    /// </summary>
    [Theory]
    [InlineData(GameType.Hexagon, GameMode.Simple, "simple", 4, false, true)]
    [InlineData(GameType.Hexagon, GameMode.Simple, "simple", 3, false, false)]
    [InlineData(GameType.Hexagon, GameMode.Simple, "simple", 7, true, false)]
    [InlineData(GameType.Quadrogon, GameMode.Simple, "simple", 4, false, true)]
    [InlineData(GameType.Quadrogon, GameMode.Hard, "hard", 4, false, true)]
    [InlineData(GameType.Quadrogon, GameMode.Hard, "hard", 3, false, false)]
    [InlineData(GameType.Quadrogon, GameMode.Hard, "simple", 7, false, false)]
    [InlineData(GameType.Quadrogon, GameMode.Quadrogon3D, "q3D", 3, false, true)]
    [InlineData(GameType.Quadrogon, GameMode.Quadrogon3D, "q3D", 2, false, false)]
    public void RateDialogWakesOnlyForAResultAtTheThresholdOfTheTypeAndMode(GameType type, GameMode mode, string results, int dimention, bool unlim, bool shown)
    {
        Global.type = type;
        Global.gType = mode;
        Global.GameIsUnlim = unlim;
        PlayerPrefs.SetString("results", "<results><" + results + "><level dimention=\"" + dimention + "\" time=\"100\" clicks_count=\"5\" best_time=\"100\" best_clicks_count=\"5\" /></" + results + "></results>");
        Global.ReadResults();

        GameObject ads = Inactive("FmcAdsCamera");
        ads.AddComponent<ImageLoaderAdsCamera>();
        ads.AddComponent<AdsLoaderTouchListener>();
        GameObject go = Inactive("RateDialogListener");
        RateDialogTouchListener rate = go.AddComponent<RateDialogTouchListener>();
        rate.evntListener = Inactive("EventListener").AddComponent<EventListener>();
        rate.RateDialog = Inactive("RateDialog");
        rate.ControlPanel = Inactive("ControlPanel");
        rate.RemoveAds = Inactive("RemoveAds");
        rate.ConfirmDialog = Inactive("ConfirmExit");
        rate.AdsLoader = ads;
        rate.LevelDimentionPlayedAfterRateDialogIsShowing_Hexagon = 4;
        rate.LevelDimentionPlayedAfterRateDialogIsShowing_QSimple = 4;
        rate.LevelDimentionPlayedAfterRateDialogIsShowing_QHard = 4;
        rate.LevelDimentionPlayedAfterRateDialogIsShowing_Q3D = 3;
        // Activation runs the listener's start logic, which decides whether RateDialog becomes
        // active.
        go.active = true;
        Assert.Equal(shown, rate.RateDialog.active);
    }
}
