using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

public class HomeTests
{
    [Fact]
    public void ParseRefusesBrokenAnswers()
    {
        Parse parse = new Parse();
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
            Assert.True(frame < 1200, "timed out");
            Player.Step();
            Thread.Sleep(VGLib.vgLib.finishLoadedAds < 4 ? 16 : 2);
        }
    }

    [Fact]
    public void HomeScreenShowsThePromoAndMoreAppsFromTheAdsServerAndTheBackKeyClosesThem()
    {
        TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        HttpListener server = AdsServer.Start(port);
        IWebProxy direct = HttpClient.DefaultProxy;
        HttpClient.DefaultProxy = new WebProxy("http://127.0.0.1:" + port);
        try
        {
            VGAdsController.isFirstTime = false;
            Play.Start();
            Assert.True(MusicController.music.audioSource.isPlaying);
            Until(() => Application.loadedLevelName == "HomeScene" && VGLib.vgLib.MoreApp.Count == 3);
            Player.Step();
            VGAdsController home = UnityEngine.Object.FindObjectOfType<VGAdsController>();
            Assert.True(home.FullScreen.activeSelf);

            home.gameObject.SendMessage("MoreAppShow");
            Assert.False(MusicController.music.audioSource.isPlaying);
            Item[] items = null;
            Until(() => (items = home.MoreApp.GetComponent<MoreApp>().MoreAppItem.Select(i => i.GetComponent<Item>()).ToArray()).Length == 3
            && items.All(i => i.transform.GetChild(1).name != "Loading"));
            Assert.Equal(new[] { "Puzzle Garden", "Rocket Runner D...", "Word Hunt" }, items.Select(i => i.Title.text));
            items[2].gameObject.SendMessage("ItemClick");
            Assert.Equal("https://play.google.com/store/apps/details?id=com.example.words", Player.OpenedUrls.Last());

            Player.PressKey(KeyCode.Escape);
            Player.Step();
            Assert.False(home.MoreApp.activeSelf);
            Assert.True(MusicController.music.audioSource.isPlaying);
            Player.PressKey(KeyCode.Escape);
            Player.Step();
            Assert.True(home.FullScreen == null);
            Player.PressKey(KeyCode.Escape);
            Player.Step();
            Assert.True(Player.QuitRequested);
        }
        finally
        {
            HttpClient.DefaultProxy = direct;
            server.Stop();
        }
    }
}
