/*
 * Keeps one ad manager alive across scenes, then sends the player to the "Game" scene when a saved
 * run is in progress and to "Lobby" otherwise. Awake sets up three ad sources in turn. The first
 * is a Google Mobile Ads interstitial that reloads after each close. The second is a top smart
 * banner that starts hidden and that other code shows or hides. The third is IronSource rewarded
 * video, whose reward callback reads GameController.adSate to decide what the player gets.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ADController : MonoBehaviour
{
    public static ADController instance;
    GoogleMobileAdBanner banner;

    void Awake()
    {
        // Kept across scene loads so the static instance and its SDK event handlers stay valid
        // after Start switches scenes.
        DontDestroyOnLoad(this);
        instance = this;
        GoogleMobileAd.Init();

        InitInterstitial();
        InitBanner();
        InitIronSource();
    }

    void Start()
    {
        // Reads DataController.instance, so DataController must have run its Awake before this
        // Start.
        if (DataController.instance.InGame == true)
        {
            SceneManager.LoadScene("Game");
        }
        else
        {
            SceneManager.LoadScene("Lobby");
        }
    }
    #region 전면광고

    void InitInterstitial()
    {
        GoogleMobileAd.OnInterstitialLoaded += OnInterstitialsLoaded;
        GoogleMobileAd.OnInterstitialOpened += OnInterstitialsOpen;
        GoogleMobileAd.OnInterstitialClosed += OnInterstitialsClosed;
        GoogleMobileAd.LoadInterstitialAd();
    }

    public void ShowInterstitialAd()
    {
        // Time scale is set back to normal before the ad is shown, so a paused game is not left
        // frozen when the ad appears.
        Time.timeScale = 1f;
        GoogleMobileAd.ShowInterstitialAd();
    }

    void OnInterstitialsClosed()
    {
        Time.timeScale = 1f;
        // The next interstitial is loaded right away so the following ShowInterstitialAd call has
        // one ready.
        GoogleMobileAd.LoadInterstitialAd();
    }

    void OnInterstitialsOpen()
    {

    }

    void OnInterstitialsLoaded()
    {

    }
    #endregion

    #region 배너 광고

    public void ShowBanner()
    {
        banner.Show();
    }

    void InitBanner()
    {
        banner = GoogleMobileAd.CreateAdBanner(TextAnchor.UpperCenter, GADBannerSize.SMART_BANNER);
        // The banner stays hidden until ShowBanner is called.
        banner.ShowOnLoad = false;
    }

    public void HideBanner()
    {
        banner.Hide();
    }

    #endregion


    #region 비디오 광고
    void InitIronSource()
    {
        // SDK init
        IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
        IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY", IronSourceAdUnits.REWARDED_VIDEO);
        IronSource.Agent.shouldTrackNetworkState(true);
        IronSource.Agent.validateIntegration();

        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;



        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
    }

    public void ShowRewardedVideo()
    {
        // When no video is ready, the SDK is initialized again before the show call.
        if (IronSource.Agent.isRewardedVideoAvailable())
            IronSource.Agent.showRewardedVideo();
        else
        {
            IronSource.Agent.setUserId(SystemInfo.deviceUniqueIdentifier);
            IronSource.Agent.init("YOUR_IRONSOURCE_APP_KEY_2", IronSourceAdUnits.REWARDED_VIDEO);
            IronSource.Agent.showRewardedVideo();
        }
    }

    void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        // adSate must be set before the video is shown, and any other value grants nothing;
        // GetCoinLogic runs as a coroutine on this persistent object.
        if (GameController.instance.adSate == Enum.AD.ONEMORE)
            UI.instance.OneMoreLogic();
        else if (GameController.instance.adSate == Enum.AD.GETCOIN)
            StartCoroutine(UI.instance.GetCoinLogic(-1));
    }

    void RewardedVideoAdOpenedEvent()
    {

    }

    void RewardedVideoAdClosedEvent()
    {

    }

    void RewardedVideoAvailabilityChangedEvent(bool available)
    {

    }

    void RewardedVideoAdStartedEvent()
    {

    }

    void RewardedVideoAdEndedEvent()
    {

    }

    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log(error);
    }

    void OnApplicationPause(bool isPaused)
    {
        // Forwards the app's pause and resume to the IronSource SDK.
        IronSource.Agent.onApplicationPause(isPaused);
    }
    #endregion
}
