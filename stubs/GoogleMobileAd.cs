// Plain stand-in for the Google Mobile Ad plug-in (no ad network): keeps the interstitial and banner state and
// raises the interstitial's events; each call logs one line.
using System;
using UnityEngine;

public static class GoogleMobileAd
{
    public static event Action OnInterstitialLoaded, OnInterstitialOpened, OnInterstitialClosed;
    public static bool IsInterstitialReady;
    public static int InterstitialsShown;

    public static void Init() => Debug.Log("GoogleMobileAd.Init");

    public static void LoadInterstitialAd()
    {
        IsInterstitialReady = true;
        Debug.Log("GoogleMobileAd interstitial loaded");
        OnInterstitialLoaded?.Invoke();
    }

    // The user closes the ad at once.
    public static void ShowInterstitialAd()
    {
        if (!IsInterstitialReady)
            return;
        IsInterstitialReady = false;
        InterstitialsShown++;
        Debug.Log("GoogleMobileAd interstitial shown");
        OnInterstitialOpened?.Invoke();
        OnInterstitialClosed?.Invoke();
    }

    public static GoogleMobileAdBanner CreateAdBanner(TextAnchor anchor, GADBannerSize size)
    {
        Debug.Log($"GoogleMobileAd banner created: {anchor} {size}");
        return new GoogleMobileAdBanner();
    }
}

public class GoogleMobileAdBanner
{
    public bool ShowOnLoad = true, IsVisible;

    public void Show()
    {
        IsVisible = true;
        Debug.Log("GoogleMobileAd banner shown");
    }

    public void Hide()
    {
        IsVisible = false;
        Debug.Log("GoogleMobileAd banner hidden");
    }
}

public enum GADBannerSize { SMART_BANNER }
