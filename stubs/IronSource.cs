// Plain stand-in for the ironSource rewarded-video SDK (no ad network): a video is available once init ran, and
// showing one raises the SDK's events as if the user watched it to the end; each call logs one line.
using System;
using UnityEngine;

public class IronSource
{
    static IronSource agent;
    public static IronSource Agent => agent ??= new IronSource();
    public bool inited, paused;

    public void setUserId(string id) => Debug.Log("IronSource.setUserId " + id);

    public void init(string key, params string[] adUnits)
    {
        inited = true;
        Debug.Log($"IronSource.init {key} {string.Join(",", adUnits)}");
    }

    public void shouldTrackNetworkState(bool track) => Debug.Log("IronSource.shouldTrackNetworkState " + track);

    public void validateIntegration() => Debug.Log("IronSource.validateIntegration");

    public bool isRewardedVideoAvailable() => inited;

    /// <summary>
    /// Every event fires inside this call, before it returns; the SDK raises them later, while and
    /// after the video plays.
    /// </summary>
    public void showRewardedVideo()
    {
        if (!inited)
        {
            IronSourceEvents.onRewardedVideoAdShowFailedEvent?.Invoke(new IronSourceError { description = "no video loaded" });
            return;
        }
        Debug.Log("IronSource rewarded video shown");
        IronSourceEvents.onRewardedVideoAdOpenedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdStartedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdEndedEvent?.Invoke();
        IronSourceEvents.onRewardedVideoAdRewardedEvent?.Invoke(new IronSourcePlacement { name = "DefaultRewardedVideo" });
        IronSourceEvents.onRewardedVideoAdClosedEvent?.Invoke();
    }

    public void onApplicationPause(bool isPaused)
    {
        paused = isPaused;
        Debug.Log("IronSource.onApplicationPause " + isPaused);
    }
}

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
}

public static class IronSourceEvents
{
    public static Action onRewardedVideoAdOpenedEvent, onRewardedVideoAdClosedEvent, onRewardedVideoAdStartedEvent, onRewardedVideoAdEndedEvent;
    /// <summary>
    /// Never raised in this stub; the SDK raises it as videos become available or not.
    /// </summary>
    public static Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static Action<IronSourceError> onRewardedVideoAdShowFailedEvent;
}

public class IronSourcePlacement
{
    public string name;
}

public class IronSourceError
{
    public string description;
    public override string ToString() => "IronSourceError: " + description;
}
