/*
 * Runs as a persistent singleton that fetches promotional data from an ad server and sets up
 * Google Mobile Ads and Google Analytics at game start. Start posts app and device details to
 * fetch a full-screen promo and a more-apps list, each parsed by Parse. It then downloads the
 * promo image and a share picture in coroutines, and finishLoadedAds is increased as each step
 * ends or is skipped. The banner and an interstitial are requested at startup. The interstitial is
 * reloaded after every close and, outside early levels, shown no more often than every
 * INTERSTITIAL_DELAY minutes. Other scripts reach all of this through the static vgLib field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


public class VGLib : MonoBehaviour
{
    private const string urlFreeScreen = "http://ads-server.example/product/index.php/global_advertise/get_android_ad";
    private const string urlMoreApp = "http://ads-server.example/product/index.php/global_advertise/get_more_app";
    private const string urlRate = "http://ads-server.example/product/index.php/global_advertise/get_vote_url";
    /// <summary>
    /// Minutes, compared against TotalMinutes in ShowInterstitial.
    /// </summary>
    private const float INTERSTITIAL_DELAY = 2f;

    public DataInfo dataInfo;
    public string packageName;
    #region VARIABLES
    public static VGLib vgLib;
    public string APPID_ANDROID;
    public string APPID_IOS;
    public string APPID_WP;
    /// <summary>
    /// Each request or image step adds 1 when it finishes or is skipped. Once every coroutine is
    /// done, the count is 4 on all paths: the more-apps request, the full-screen request, its image
    /// and the share picture.
    /// </summary>
    public int finishLoadedAds;
    public string RateURL;
    public List<MoreVo> MoreApp;
    public Texture2D FullSceenImage;
    public GoogleAnalyticsV3 GA;
    public bool _isInterstitialshow;
    private String appId;
    GoogleMobileAdBanner banner;
    /// <summary>
    /// Static and initially DateTime.MinValue, so the first ShowInterstitial call always passes the
    /// time check.
    /// </summary>
    private static DateTime lastShowTime;
    public static bool isConnectedToInternet;
    public TextAnchor textAnchor = TextAnchor.LowerCenter;
    public GADBannerSize bannerSize = GADBannerSize.BANNER;

    public string VERSION_CODE = "1";
    public string VERSION_NAME = "1.0";
    public string UUID = "000000000000000";
    public string MERCHANTID = "1";
    #endregion

    /// <summary>
    /// The first instance survives scene loads and becomes vgLib; any later copy is destroyed.
    /// </summary>
    void Awake()
    {
        if (vgLib == null)
        {
            DontDestroyOnLoad(gameObject);
            vgLib = this;
        }
        else if (vgLib != this)
        {
            Destroy(gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {

        // Check platform to change appID
        PlatformDependent();
        // appId must be set before these coroutines start, because each one reads it into its form
        // before its first yield.
        StartCoroutine(GetFullScreen());
        StartCoroutine(GetMoreApp());

        // Admod
        InitAdmob();
        GA.StartSession();
    }

    private void PlatformDependent()
    {
        // Only the Android ID is used; APPID_IOS and APPID_WP are not read here.
        appId = APPID_ANDROID;
    }

    IEnumerator GetFullScreen()
    {
        WWWForm form = new WWWForm();
        form.AddField("appId", appId);
        form.AddField("uuid", UUID);
        form.AddField("merchantId", MERCHANTID);
        form.AddField("versionCode", VERSION_CODE);
        form.AddField("versionName", VERSION_NAME);
        form.AddField("screenWidth", Screen.width.ToString());
        form.AddField("screenHigh", Screen.height.ToString());

        WWW www = new WWW(urlFreeScreen, form);
        yield return www;
        // Counts the full-screen request itself, whether or not it succeeded.
        finishLoadedAds++;

        if (www.error == null)
        {
            Parse parse = new Parse();
            dataInfo = parse.GetFullScreen(www.text);

            if (dataInfo != null && !String.IsNullOrEmpty(dataInfo.thumbnailUrl))
            {
                // stream fullSceen Image
                try
                {
                    // IELoadImageFullScreen adds its own 1 when the download ends. The catch and
                    // the else branch add it here instead, so the total comes out the same.
                    StartCoroutine(IELoadImageFullScreen(dataInfo.thumbnailUrl));
                }
                catch (Exception)
                {
                    finishLoadedAds += 1;
                }
            }
            else
            {
                finishLoadedAds += 1;
            }

            if (dataInfo != null)
            {
                if (dataInfo.twiter_share != null)
                {
                    if (!String.IsNullOrEmpty(dataInfo.twiter_share.picture))
                    {
                        // picture holds URLs separated by ';'. Random.Range with int bounds
                        // excludes the upper bound, so for "a;b" index 0 or 1 is picked.
                        string[] urls = dataInfo.twiter_share.picture.Split(';');
                        // The texture is created and stored before the download starts, so it can
                        // be referenced at once; IELoadImageAndAddToList fills it in place.
                        dataInfo.twiter_share.twitterImage = new Texture2D(1, 1, TextureFormat.RGB24, false);

                        String _url = urls[UnityEngine.Random.Range(0, urls.Length)];
                        StartCoroutine(IELoadImageAndAddToList(_url, dataInfo.twiter_share.twitterImage));
                    }
                    else
                        finishLoadedAds += 1;
                }
                else
                    finishLoadedAds += 1;
            }
            else
            {
                finishLoadedAds += 1;
            }

        }
        else
        {
            // A failed request skips both image steps, so their two counts are added here.
            finishLoadedAds++;
            finishLoadedAds += 1;
        }
    }

    IEnumerator IELoadImageFullScreen(string URL)
    {
        // A URL whose last dot comes before its last slash, such as a.b/c/d, is treated as having
        // no file extension and replaced with null.
        if (URL.LastIndexOf('.') < URL.LastIndexOf('/'))
            URL = null;
        WWW imgurl = new WWW(URL);
        yield return imgurl;
        finishLoadedAds++;

        if (imgurl.error == null)
        {
            // LoadImage resizes the 1x1 placeholder to the decoded image; the WWW is disposed on
            // both branches.
            FullSceenImage = new Texture2D(1, 1, TextureFormat.RGB24, false);
            FullSceenImage.LoadImage(imgurl.bytes);
            imgurl.Dispose();
        }
        else
        {
            Debug.Log(imgurl.error);
            imgurl.Dispose();
        }
    }

    /// <summary>
    /// Counts only after the result is known, and writes into a texture the caller already holds.
    /// </summary>
    IEnumerator IELoadImageAndAddToList(string URL, Texture2D destination)
    {
        if (URL.LastIndexOf('.') < URL.LastIndexOf('/'))
            URL = null;
        WWW imgurl = new WWW(URL);
        yield return imgurl;

        if (imgurl.error == null)
        {
            destination.LoadImage(imgurl.bytes);
            imgurl.Dispose();
            finishLoadedAds += 1;

        }
        else
        {
            Debug.Log(imgurl.error);
            imgurl.Dispose();
            finishLoadedAds += 1;
        }
    }

    /// <summary>
    /// Counts as soon as the response arrives; a parse failure leaves MoreApp unchanged.
    /// </summary>
    IEnumerator GetMoreApp()
    {
        WWWForm form = new WWWForm();
        form.AddField("appId", appId);
        form.AddField("screenWidth", Screen.width.ToString());
        form.AddField("screenHigh", Screen.height.ToString());

        WWW www = new WWW(urlMoreApp, form);
        yield return www;

        finishLoadedAds++;
        if (www.error == null)
        {
            Parse parse = new Parse();
            try
            {
                MoreApp = parse.GetMoreApp(www.text);
            }
            catch (Exception)
            {

            }
        }
    }

    /// <summary>
    /// Posts only appId, and on success stores the parsed value in RateURL. Rate below builds its
    /// store link from packageName instead.
    /// </summary>
    IEnumerator GetRateUrl()
    {
        WWWForm form = new WWWForm();
        form.AddField("appId", appId);

        WWW www = new WWW(urlRate, form);
        yield return www;

        if (www.error == null)
        {
            Parse parse = new Parse();
            RateURL = parse.GetRateUrl(www.text);
        }
    }

    public void Rate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + packageName);
    }

    public bool isRateURLReady()
    {
        // Returns true without checking RateURL.
        return true;
    }

    private void InitAdmob()
    {
        //	It is recommended that you do this whenever your game/app starts
        if (!GoogleMobileAd.IsInited)
        {
            // Init runs only if the plugin is not yet initialised. InitAdmob is called once, from
            // the singleton's Start, so the handlers below are added once.
            GoogleMobileAd.Init();
        }
        //	Predefine ad targeting parameters here if you like
        //	This keywords and birthday are used for all ad requests e.g. via RequestBanner() and via RequestInterstitial()

        GoogleMobileAd.SetGender(GoogleGender.Male);
        GoogleMobileAd.AddKeyword("game");
        GoogleMobileAd.SetBirthday(1989, AndroidMonth.MARCH, 18);
        GoogleMobileAd.TagForChildDirectedTreatment(false);
        //	Register for interstitial ad events you're interested in
        GoogleMobileAd.OnInterstitialClosed += this.OnInterstitialClosed;
        GoogleMobileAd.OnInterstitialOpened += this.OnInterstitialOpened;

        RequestBanner();
        RequestInterstitial();
    }

    public static bool IsInternetConnection()
    {
        // Only local-network or carrier-data reachability counts as connected; the static flag is
        // rewritten on every call.
        isConnectedToInternet = false;
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork ||
           Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            isConnectedToInternet = true;
        }
        return isConnectedToInternet;
    }

    public void RequestBanner()
    {
        try
        {
            // ShowOnLoad is false, so the banner loads hidden until ShowBanner. If creation
            // throws, Invoke retries this method after 5 seconds, and keeps retrying until it
            // succeeds.
            banner = GoogleMobileAd.CreateAdBanner(textAnchor, bannerSize);
            banner.ShowOnLoad = false;
        }
        catch (Exception)
        {
            Invoke("RequestBanner", 5);
        }

    }

    public void RequestInterstitial()
    {
        try
        {
            // Skipped while _isInterstitialshow is true; ShowInterstitial clears that flag.
            if(!_isInterstitialshow)
            GoogleMobileAd.LoadInterstitialAd();
        }
        catch (Exception)
        {

        }
    }

    public void ShowInterstitial()
    {
        // Shows when at least 2 minutes have passed since the last attempt, or on levels below 3
        // outside bonus mode. At level 1 it shows every time, but at level 5 only after 2 minutes
        // have elapsed.
        if ((DateTime.Now - lastShowTime).TotalMinutes >= INTERSTITIAL_DELAY || (GlobalData.currentLevel < 3 && GlobalData.gameMode != GlobalData.GameMode.BONUS_MODE))
        {
            try
            {
                GoogleMobileAd.ShowInterstitialAd();
                _isInterstitialshow = false;

            }
            catch (Exception)
            {

            }
            // Set after the try, so a show that throws still restarts the 2-minute wait.
            lastShowTime = DateTime.Now;
        }
    }

    public void ShowBanner()
    {
        try
        {
            // Nothing is shown while the banner is unloaded or still null; any exception is caught
            // here.
            if (banner.IsLoaded)
            {
                banner.ShowOnLoad = true;
                banner.Show();
            }
        }
        catch (Exception)
        {

        }
    }

    public void HideBanner()
    {
        try
        {
            // Hides when loaded or already on screen, and clears ShowOnLoad so a later load does
            // not show it.
            if (banner.IsLoaded || banner.IsOnScreen)
            {
                banner.ShowOnLoad = false;
                banner.Hide();
            }
        }
        catch (Exception)
        {

        }
    }

    //	Event handling section
    public void OnInterstitialClosed()
    {
        // Restores the volume muted by OnInterstitialOpened and preloads the next interstitial.
        AudioController.SetGlobalVolume(1f);
        RequestInterstitial();
    }

    public void OnInterstitialOpened()
    {
        AudioController.SetGlobalVolume(0f);
    }

    public void SendLogScreen(String name)
    {
        try
        {
            GA.LogScreen(name);
        }
        catch (Exception)
        {

        }
    }

    public void SendEvent(String label, String category = "Social")
    {
        try
        {
            // Every event is logged with action Click and value 1, and the category defaults to
            // Social.
            GA.LogEvent(new EventHitBuilder()
                .SetEventAction("Click")
                .SetEventCategory(category)
                .SetEventLabel(label)
                .SetEventValue(1)
                .Validate());
        }
        catch (Exception)
        {

        }
    }
}
