/*
 * Runs the home screen against a local HTTP server posing as the ads server, reached by pointing
 * HttpClient's default proxy at it. The tests check the parser, the promo, the more-apps list and
 * the back key. Online picks a free port, starts the given server there and swaps the proxy only
 * for the length of the play action. The local Until paces frames against that server's answers,
 * and Play.Start gives each test a fresh first scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void ParseRefusesBrokenAnswers()
    {
        Parse parse = new Parse();
        // An HTML error page in place of JSON yields null, while cut-off JSON throws.
        Assert.Null(parse.GetFullScreen("<html>502 Bad Gateway</html>"));
        Assert.ThrowsAny<JsonException>(() => parse.GetMoreApp("{\"title\":"));
    }

    /// <summary>
    /// Steps frames until the condition holds, giving the ads-server stand-in real time to answer: frames
    /// are paced as the player's while VGLib's four answers are pending.
    /// </summary>
    static void Until(Func<bool> condition)
    {
        for (int frame = 0; !condition(); frame++)
        {
            // 1200 frames is about 19 seconds while answers are pending at 16 ms a frame, but only
            // a few seconds once all four are in.
            Assert.True(frame < 1200, "timed out");
            Player.Step();
            Thread.Sleep(VGLib.vgLib.finishLoadedAds < 4 ? 16 : 2);
        }
    }

    /// <summary>Plays with the given server started on a free port as the game's HTTP proxy.</summary>
    static void Online(Func<int, HttpListener> serve, Action play)
    {
        // Binding port 0 makes the system pick a free port, and the probe is stopped at once so
        // the server can take it.
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = serve(port);
        IWebProxy direct = HttpClient.DefaultProxy;
        // HttpClient requests that use the default proxy now go to the local server. The finally
        // block puts the direct setting back even when the test fails.
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        try
        {
            play();
        }
        finally
        {
            HttpClient.DefaultProxy = direct;
            server.Stop();
        }
    }

    [Fact]
    public void HomeScreenShowsThePromoAndMoreAppsFromTheAdsServerAndTheBackKeyClosesThem()
    {
        Online(AdsServer.Start, () =>
        {
            VGAdsController.isFirstTime = false;
            Play.Start();
            Assert.True(MusicController.music.audioSource.isPlaying);
            // The home scene can load before all three more-app entries arrive, so both are
            // awaited, and one more step lets the promo show.
            Until(() => Application.loadedLevelName == "HomeScene" && VGLib.vgLib.MoreApp.Count == 3);
            Player.Step();
            VGAdsController home = UnityEngine.Object.FindObjectOfType<VGAdsController>();
            Assert.True(home.FullScreen.activeSelf);

            // Opening the list pauses the music.
            home.gameObject.SendMessage("MoreAppShow");
            Assert.False(MusicController.music.audioSource.isPlaying);
            Item[] items = null;
            // Each item shows a Loading child until its image arrives, so the wait covers both the
            // count and the images.
            Until(() => (items = home.MoreApp.GetComponent<MoreApp>().MoreAppItem.Select(i => i.GetComponent<Item>()).ToArray()).Length == 3
            && items.All(i => i.transform.GetChild(1).name != "Loading"));
            // Long titles are cut short with an ellipsis.
            Assert.Equal(new[] { "Puzzle Garden", "Rocket Runner D...", "Word Hunt" }, items.Select(i => i.Title.text));
            items[2].gameObject.SendMessage("ItemClick");
            Assert.Equal("https://play.google.com/store/apps/details?id=com.example.words", Player.OpenedUrls.Last());

            // Escape closes the topmost layer first: the list, which resumes the music, then the
            // promo, and then the game asks to quit.
            Player.PressKey(KeyCode.Escape);
            Player.Step();
            Assert.False(home.MoreApp.activeSelf);
            Assert.True(MusicController.music.audioSource.isPlaying);
            Player.PressKey(KeyCode.Escape);
            Player.Step();
            // Unity's equality reports a destroyed object as null, so this checks that the promo
            // was destroyed and not just hidden.
            Assert.True(home.FullScreen == null);
            Player.PressKey(KeyCode.Escape);
            Player.Step();
            Assert.True(Player.QuitRequested);
        });
    }

    [Fact]
    public void PromoWithAFourLetterImageExtensionAndNoShareSectionLoadsAndIsCounted()
    {
        Online(port =>
        {
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://+:" + port + "/");
            server.Start();
            Task.Run(async () =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext context = await server.GetContextAsync();
                    string path = context.Request.Url.AbsolutePath;
                    // Paths ending in .jpeg get PNG bytes, the ad request gets JSON holding only a
                    // thumbnail and no share section, and every other request gets an empty array.
                    context.Response.OutputStream.Write(path.EndsWith(".jpeg") ? File.ReadAllBytes(Path.Combine(AppContext.BaseDirectory, "data", "fullscreen.png"))
                        : Encoding.UTF8.GetBytes(path.EndsWith("get_android_ad") ? "{\"thumbnailUrl\": \"http://ads-server.example/images/promo.jpeg\"}" : "[]"));
                    context.Response.Close();
                }
            });
            return server;
        }, () =>
        {
            Play.Start();
            // All four ad answers are still counted with this shorter promo answer.
            Until(() => VGLib.vgLib.finishLoadedAds == 4);
            Assert.NotNull(VGLib.vgLib.FullSceenImage);
        });
    }
}
