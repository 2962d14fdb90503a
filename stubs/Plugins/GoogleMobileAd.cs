// Stand-in for the mobile ad service's plugin (an ad service, not rebuilt): no ads are fetched or shown;
// a banner counts as loaded at once and an interstitial as shown when one was readied.
using System;
using UnityEngine;

public enum GoogleGender { Male }

public static class GoogleMobileAd
{
    public static bool IsInited { get; private set; }
    public static event Action OnInterstitialOpened = delegate { };
    public static event Action OnInterstitialClosed = delegate { };
    static bool interstitialReady;

    public static void Init() { IsInited = true; }
    public static void SetGender(GoogleGender gender) { }
    public static void AddKeyword(string keyword) { }
    public static void SetBirthday(int year, AndroidMonth month, int day) { }
    public static void TagForChildDirectedTreatment(bool tag) { }

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size) { return new GoogleMobileAdBanner(); }

    public static void LoadInterstitialAd() { interstitialReady = true; }

    public static void ShowInterstitialAd()
    {
        if (!interstitialReady) return;
        interstitialReady = false;
        Console.WriteLine("ad: interstitial shown");
        OnInterstitialOpened();
        OnInterstitialClosed();
    }
}

public class GoogleMobileAdBanner
{
    public bool ShowOnLoad;
    public bool IsLoaded { get { return true; } }
    public bool IsOnScreen { get; private set; }
    public void Show() { IsOnScreen = true; Console.WriteLine("ad: banner shown"); }
    public void Hide() { IsOnScreen = false; }
}
