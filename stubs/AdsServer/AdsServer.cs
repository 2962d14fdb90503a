// Stand-in for the studio's ads server (a plain stand-in, not a rebuild): answers the POST paths the game's
// VGLib uses (get_android_ad, get_more_app, get_vote_url) with the JSON files in data/, and GET for the
// images those files name. The game reaches it as its HTTP proxy (http_proxy=http://127.0.0.1:PORT), so
// VGLib's URLs stay as written. Each request is printed with its form fields.
using System;
using System.IO;
using System.Net;
using System.Threading.Tasks;

public static class AdsServer
{
    static readonly string Data = Path.Combine(AppContext.BaseDirectory, "data");

    public static void Main(string[] args)
    {
        Start(int.Parse(args[0]));
        Console.WriteLine("ads-server: listening on port " + args[0]);
        Task.Delay(-1).Wait();
    }

    public static HttpListener Start(int port)
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add("http://+:" + port + "/");
        listener.Start();
        Task.Run(async () =>
        {
            while (listener.IsListening)
                Answer(await listener.GetContextAsync());
        });
        return listener;
    }

    static void Answer(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        string form = new StreamReader(request.InputStream).ReadToEnd();
        Console.WriteLine("ads-server: " + request.HttpMethod + " " + request.Url.AbsolutePath + (form.Length > 0 ? " " + WebUtility.UrlDecode(form) : ""));
        string name = Path.GetFileName(request.Url.AbsolutePath);
        string file = Path.Combine(Data, request.HttpMethod == "POST" ? name + ".json" : name);
        bool found = name.Length > 0 && File.Exists(file) && (request.HttpMethod == "POST") != file.EndsWith(".png");
        context.Response.StatusCode = found ? 200 : 404;
        context.Response.ContentType = found && file.EndsWith(".png") ? "image/png" : "application/json";
        if (found)
            context.Response.OutputStream.Write(File.ReadAllBytes(file));
        context.Response.Close();
    }
}
