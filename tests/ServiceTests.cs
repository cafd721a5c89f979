// Google Play, ads, the web build and the utility components, run as their callers do.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using WebHost;
using Xunit;
using static GameRun;

public class ServiceTests
{
    /// <summary>
    /// Every call in these tests goes through the one shared manager instance, so the sign-in state
    /// set by one call carries into the next.
    /// </summary>
    private static GoogleServiceManager Gsm => GoogleServiceManager.Instance;

    /// <summary>
    /// The whole engine output so far, read after the calls so that assertions can look for lines
    /// that the game and the platform wrote in order.
    /// </summary>
    private static string Log => Engine.Output.ToString();

    [Fact]
    public void GooglePlayKeepsReportsOnlyWhenTheyReachTheSignedInUser()
    {
        using GameRun game = new GameRun(playGamesUser: "ann");
        SavesManager.Load().MapDataList.Add(new MapData { name = "1.2", time = 10, modifications = 2 });
        List<bool> results = new List<bool>();
        // Authenticate comes first so that the three reports after it reach a signed-in user; each
        // callback appends its success flag to results.
        Gsm.Authenticate(results.Add);
        Gsm.PostScore(500, "LEADERBOARD_ID_1_2", "1.2", results.Add);
        Gsm.PostGlobalScore(9000, "LEADERBOARD_ID_GLOBAL", results.Add);
        Gsm.ReportAchievement(AchievementsManager.HalfwayId, results.Add);
        Gsm.ShowLeaderboard("LEADERBOARD_ID_1_2");
        Gsm.ShowAllLeaderboards();
        Gsm.ShowAchievements();
        // From here on no user is signed in, so the three reports below each give false.
        Gsm.LogOut();
        Gsm.PostScore(400, "LEADERBOARD_ID_1_2", "1.2", results.Add);
        Gsm.PostGlobalScore(8000, "LEADERBOARD_ID_GLOBAL", results.Add);
        Gsm.ReportAchievement(AchievementsManager.FinishId, results.Add);
        // Four trues for authenticate, score, global score and achievement, then three falses for
        // the reports after logging out, in the order the calls were made.
        Assert.Equal(new[] { true, true, true, true, false, false, false }, results);
        Assert.False(Gsm.IsUserAuthenticated());
        SaveData save = SavesManager.Load();
        // Stays 500, not 400, because the 400 was posted after logging out and never reached the
        // user.
        Assert.Equal(500, save.MapDataList.Single().bestReportedScore);
        Assert.Equal(9000, save.BestOverallScoreReported);
        Assert.Equal(new[] { AchievementsManager.HalfwayId }, save.AchiReported);
        // These lines must appear consecutively in the log, the 1.2 board twice before the global
        // board and the achievement.
        Assert.Contains("Play Games leaderboard LEADERBOARD_ID_1_2: 500\nPlay Games leaderboard LEADERBOARD_ID_1_2: 500\n"
            + "Play Games leaderboard LEADERBOARD_ID_GLOBAL: 9000\nPlay Games achievement ACHIEVEMENT_ID_HALFWAY: 100%", Log);
    }

    [Fact]
    public void GooglePlayDebugHandlersWriteTheirTexts()
    {
        using GameRun game = new GameRun(playGamesUser: "ann");
        Text text = new GameObject("TestText").AddComponent<Text>();
        // The debug handlers write their messages into this text.
        Gsm.testText = text;
        // Runs one handler and returns what it left in the shared text, so each assertion pairs a
        // handler with its message.
        string Says(Action handler)
        {
            handler();
            return text.text;
        }
        Assert.Equal("Not authenticated local user", Says(Gsm.IsUserAuthenticatedDebugByLocalUserId));
        // The activate button only writes its message, so the check after it still finds no
        // authenticated local user.
        Assert.Equal("Activate button clicked", Says(Gsm.ActivateButtonClicked));
        Assert.Equal("Not authenticated local user", Says(Gsm.IsUserAuthenticatedDebugByLocalUserId));
        Assert.Equal("Not authenticated", Says(Gsm.IsUserAuthenticatedDebug));
        Assert.Equal("After Authenticate()", Says(Gsm.Authenticate));
        Assert.Equal("Authenticated", Says(Gsm.IsUserAuthenticatedDebug));
        Assert.Equal("Authenticated local user", Says(Gsm.IsUserAuthenticatedDebugByLocalUserId));
        // The internet check writes the name of the reachability value.
        Assert.Equal("ReachableViaLocalAreaNetwork", Says(Gsm.CheckInternetAvailable));
        Gsm.ShowLeaderboardTest();
        Assert.Equal("Log out", Says(Gsm.LogOutFromGooglePlay));
        Assert.Equal("Not authenticated", Says(Gsm.IsUserAuthenticatedDebug));
        Assert.Equal("Not authenticated local user", Says(Gsm.IsUserAuthenticatedDebugByLocalUserId));
        Assert.Contains("sukces\nPlay Games leaderboard LEADERBOARD_ID_PLACEHOLDER: no scores reported", Log);
        Gsm.GoBackClicked();
        // The scene change requested by GoBackClicked takes effect only after the game runs a
        // frame.
        game.Run("wait 0.1");
        Assert.Equal("0_levels", Application.loadedLevelName);
    }

    [Fact]
    public void OptionsSignInAndOffOnceTheInternetCheckFindsItsMarkerInThePagesFirst80Characters()
    {
        using GameRun game = new GameRun();
        UiMenuScript menu = UnityEngine.Object.FindObjectOfType<UiMenuScript>();
        // The page body, and the command that closes the options screen.
        const string body = "<html itemscope itemtype=\"http://schema.org/WebPage\"></html>", close = "click ReturnBtn";
        using (LocalPage page = new LocalPage(body))
        {
            // The wait lets the internet check finish before the option text is read.
            Assert.Contains("text GooglePlayOption: Sign in", game.Run("click OptionsBtn", "wait 0.1", "show"));
            Assert.True(menu.googlePlayButton.interactable);
            // Because the request goes through the proxy, the request line carries the full
            // address rather than a bare path.
            Assert.StartsWith("GET http://google.com/ HTTP/1.1", page.Request);
            // No Play Games user is set yet, so this sign-in fails.
            Assert.Contains("text GooglePlayPlatformText: Failed to login", game.Run("click GooglePlayBtn", "show"));
            Assert.Contains("button GooglePlayBtn", game.Run("click GooglePlatformMessageBtn", "show"));
            Environment.SetEnvironmentVariable("PLAY_GAMES_USER", "ann");
            Assert.Contains("text GooglePlayOption: Sign off", game.Run("click GooglePlayBtn", "show"));
            Assert.True(Social.localUser.authenticated);
            Assert.Contains("text GooglePlayOption: Sign off", game.Run(close, "click OptionsBtn", "wait 0.1", "show"));
        }
        // The page is gone by now, yet signing off still works: it needs no internet check.
        Assert.Contains("text GooglePlayOption: Sign in", game.Run("click GooglePlayBtn", "show"));
        Assert.False(Social.localUser.authenticated);
        // Sixty leading spaces push the same body's marker past the first 80 characters, so the
        // check fails and the option is disabled.
        using (new LocalPage(new string(' ', 60) + body))
        {
            game.Run(close, "click OptionsBtn", "wait 0.1");
            Assert.Equal("No internet connention", menu.googlePlayOption.text);
            Assert.False(menu.googlePlayButton.interactable);
        }
    }

    /// <summary>A server on this machine answering any request with the page; the game's requests go to it
    /// (through http_proxy) while it lives.</summary>
    private sealed class LocalPage : IDisposable
    {
        /// <summary>
        /// Port 0 lets the system pick a free port, which is read back once the listener is
        /// started.
        /// </summary>
        private readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        /// <summary>
        /// Keeps the earlier proxy setting so that Dispose can put it back.
        /// </summary>
        private readonly string proxy = Environment.GetEnvironmentVariable("http_proxy"), body;
        /// <summary>
        /// Every request received, joined in arrival order; it is written on the server thread and
        /// read by the test.
        /// </summary>
        public string Request = "";

        public LocalPage(string body)
        {
            this.body = body;
            // Must come before reading LocalEndpoint, because the port is known only once the
            // listener is bound.
            listener.Start();
            Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
            // A background thread does not keep the process alive if the page is never disposed.
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            try
            {
                // Serves one connection per pass until Dispose stops the listener.
                while (true)
                {
                    using TcpClient client = listener.AcceptTcpClient();
                    NetworkStream stream = client.GetStream();
                    byte[] buffer = new byte[8192];
                    int read;
                    string request = "";
                    // Reads until the blank line that ends the headers, or until the client
                    // closes; anything after the headers is ignored.
                    while (!request.EndsWith("\r\n\r\n") && (read = stream.Read(buffer)) > 0)
                    {
                        request += Encoding.ASCII.GetString(buffer, 0, read);
                    }
                    Request += request;
                    // Content-Length can use body.Length because ASCII writes one byte per
                    // character; Connection: close matches the client being disposed after each
                    // reply.
                    stream.Write(Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/html\r\nConnection: close\r\n"
                        + "Content-Length: " + body.Length + "\r\n\r\n" + body));
                }
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is System.IO.IOException)
            {
            }
        }

        public void Dispose()
        {
            // Stopping the listener makes the blocked accept throw, which the filter above
            // swallows, and that ends the server thread.
            listener.Stop();
            Environment.SetEnvironmentVariable("http_proxy", proxy);
        }
    }

    [Fact]
    public void AdsScriptStaysOneAcrossScenesAndRetriesAMissingBanner()
    {
        using GameRun game = new GameRun();
        // The singleton instance and the banner injected into it, so the test can watch the
        // banner's state.
        AdsScript ads = AdsScript.Instance;
        BannerView banner = new BannerView();
        ads.BannerView = banner;
        // Loading a scene must not add a second AdsScript, and the kept one shows its banner.
        Application.LoadLevel("0_main");
        game.Run("wait 0.1");
        Assert.Same(ads, Assert.Single(Engine.ActiveComponents<AdsScript>()));
        Assert.True(banner.IsShown);
        AdsScript.HideBanner();
        Assert.False(banner.IsShown);
        // The private list of coroutines running on ads, used to watch the banner retry.
        IList retries = (IList)typeof(MonoBehaviour).GetField("coroutines", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ads);
        // With no banner, after 25 seconds exactly one retry is pending.
        ads.BannerView = null;
        game.Run("wait 25");
        Assert.Single(retries);
        // Once a banner is back, the pending retry ends within 10 seconds.
        ads.BannerView = banner;
        game.Run("wait 10");
        Assert.Empty(retries);
    }

    [Fact]
    public void KongregateConnectsAtTheMainMenuAndWarnsOnASecondConnect()
    {
        using GameRun game = new GameRun(kongregateUser: "ann");
        KongregateAPI.Submit("NumberOfRotation", 3);
        // The wait lets the main menu connect to the API.
        Assert.Contains("console: OnKongregateAPILoaded", game.Run("wait 0.1"));
        Assert.Equal(("ann", "token-ann"), (KongregateAPI.Username, KongregateAPI.GameAuthToken));
        Assert.NotEqual(0, KongregateAPI.UserId);
        Assert.Contains("Warning: You are attempting to connect to Kongregate's API multiple times", game.Run("call KongregateAPI Connect"));
        Assert.Contains("Warning: You are attempting to submit a statistic without being connected", Log);
        Assert.Empty(WebPage.Statistics);
        using GameRun guest = new GameRun();
        guest.Run("wait 0.1");
        Assert.Equal((0, "Guest"), (KongregateAPI.UserId, KongregateAPI.Username));
    }

    [Fact]
    public void LoadingScreenIsOneOverlayAcrossScenes()
    {
        using GameRun game = new GameRun();
        Camera camera = Scenes.Obj("Camera", null, "MainCamera").AddComponent<Camera>();
        // Created inactive so that loadingTexture is set before the component wakes on
        // SetActive(true).
        GameObject first = Scenes.Inactive(new GameObject("LoadingScreen"));
        LoadingScreen screen = first.AddComponent<LoadingScreen>();
        screen.loadingTexture = new Texture2D();
        first.SetActive(true);
        // Waking adds a GUITexture showing the loading texture, hidden until show is called.
        GUITexture overlay = first.GetComponent<GUITexture>();
        Assert.Same(screen.loadingTexture, overlay.texture);
        Assert.False(overlay.enabled);
        screen.show();
        Assert.True(overlay.enabled);
        // show also raises the main camera's depth to 100.
        Assert.Equal(100, camera.depth);
        Application.LoadLevel("0_help");
        game.Run("wait 0.1");
        // A second LoadingScreen in the new scene is dropped, leaving the first as the only one,
        // with its overlay hidden again.
        new GameObject("LoadingScreen").AddComponent<LoadingScreen>();
        game.Run("wait 0.1");
        Assert.Same(screen, Assert.Single(Engine.ActiveComponents<LoadingScreen>()));
        Assert.False(overlay.enabled);
        screen.show();
        // The static hide reaches the kept instance.
        LoadingScreen.hide();
        Assert.False(overlay.enabled);
    }

    [Fact]
    public void EachRoundsRotationsReachTheWebPage()
    {
        using GameRun game = Level1();
        // Two turns, then six steps up that finish the round, so its rotation count of 2 is
        // submitted.
        game.Run(W, Turn, S, Turn);
        game.Run(Walk(Up, 6, Step));
        Assert.Contains("console: update rotations\nkongregate.stats.submit: NumberOfRotation = 2", Log);
        Assert.Equal(new object[] { 2 }, WebPage.Statistics["NumberOfRotation"]);
    }

    [Fact]
    public void FpsCounterAcceScriptAndFirstSceneScriptShowWhatTheyMeasure()
    {
        using GameRun game = Level1();
        game.Run("wait 0.1");
        Assert.False(UiRoundScript.Instance.fpsCounter.activeSelf);
        FpsCounter fps = new GameObject("FpsCounter").AddComponent<FpsCounter>();
        fps.FpsText = new GameObject("FpsText").AddComponent<Text>();
        new GameObject("Acce").AddComponent<AcceScript>();
        // Zero beforehand, so the assertion below proves that FirstSceneScript set NeverSleep.
        Screen.sleepTimeout = 0;
        new GameObject("First").AddComponent<FirstSceneScript>();
        Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
        game.Run("tilt 0.5 -1 0.25", "wait 0.5");
        Assert.Equal("50.00 FPS", fps.FpsText.text);
        // The tilt 0.5 -1 0.25 gives x 0.5, y -1 and z 0.25, and the labels are drawn in the order
        // X, Z, Y.
        Assert.Contains("X acce :0.5\nZ acce :0.25\nY acce :-1\n", GUI.Labels);
    }

    [Fact]
    public void BenchmarkPrintsTheAverageTimesOfTagAndNameLookups()
    {
        using GameRun game = new GameRun();
        // A tagged Player, so the lookups have something to find.
        Scenes.Obj("Player", null, "Player");
        new GameObject("Benchmark").AddComponent<Benchmark>();
        // Started before the frame, so the elapsed time bounds everything the benchmark measured.
        Stopwatch frame = Stopwatch.StartNew();
        string printed = game.Run("wait 0.02");
        long[] figures = printed.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(long.Parse).ToArray();
        Assert.Equal(2, figures.Length);
        // Ticks × 100 is nanoseconds, so the two figures, read as microseconds, must sum to no
        // more than the frame's wall time; 3 000 000 ticks (0.3 s) allows a sum of up to 300 000.
        Assert.True(figures.Sum() * 1000 <= frame.Elapsed.Ticks * 100, printed);
    }

    [Fact]
    public void TouchableTakesEveryRaycastAndDrawsNothing()
    {
        using GameRun game = new GameRun();
        Touchable touchable = new GameObject("Touchable").AddComponent<Touchable>();
        // Accepts even a point far outside any bounds.
        Assert.True(touchable.Raycast(new Vector2(-50, 5000), null));
        List<UIVertex> mesh = new List<UIVertex>();
        // The protected OnFillVBO is called through reflection; an empty mesh means nothing is
        // drawn.
        typeof(Touchable).GetMethod("OnFillVBO", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(touchable, new object[] { mesh });
        Assert.Empty(mesh);
    }

    [Fact]
    public void NormalControlTurnsThePlayerWithItsStepperThroughRotateHandler()
    {
        using GameRun game = Level1();
        game.Run("wait 0.1");
        RotateHandler rotate = new GameObject("RotateHandler").AddComponent<RotateHandler>();
        GameObject stepper = GameObject.Find("Stepper (1)");
        // No tilt direction, so only the keys drive this control.
        ControlDataWrapper cdw = new ControlDataWrapper { stepper = stepper, acceDirection = ControlDataWrapper.AcceDirection.none };
        rotate.StartCoroutine(new NormalControl(cdw).CheckInputs());
        // Stops the game's own control check, so only the started NormalControl reads the input.
        ControlHandler.Instance.StopCheckingControls();
        // The wait lets the 90° turn around x finish, after which the stepper is left without a
        // parent.
        Assert.Contains("rotation (90.0, 0.0, 0.0) stepper Stepper (1) modifications 0", game.Run("hold W 0.02", "wait 1.3", "show"));
        Assert.Equal(90f, stepper.transform.eulerAngles.x, 1);
        Assert.Null(stepper.transform.parent);
        // Sets the modificator and enables control again before the second turn; D then brings the
        // rotation back to zero.
        cdw.stepperRotationModificator = 1;
        cdw.enableControl = true;
        ControlHandler.Instance.StopCheckingControls();
        Assert.Contains("rotation (0.0, 0.0, 0.0) stepper Stepper (1) modifications 0", game.Run("hold D 0.02", "wait 1.3", "show"));
        // Counts both turns.
        Assert.Equal(2, cdw.RotateCounter);
    }
}
