// Stand-in for the IronSource ad network SDK (rewarded video). A plain stand-in: no network, no ad
// is shown; after init a rewarded video is "available" and showing one raises the events in turn.
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedVideo";
}

public class IronSourceError
{
    readonly int code; readonly string description;
    public IronSourceError(int code, string description) { this.code = code; this.description = description; }
    public int getErrorCode() { return code; }
    public string getDescription() { return description; }
}

public class IronSourcePlacement
{
    public readonly string rewardName; public readonly int rewardAmount;
    public IronSourcePlacement(string rewardName, int rewardAmount) { this.rewardName = rewardName; this.rewardAmount = rewardAmount; }
}

public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    internal static void Opened() { onRewardedVideoAdOpenedEvent?.Invoke(); }
    internal static void Closed() { onRewardedVideoAdClosedEvent?.Invoke(); }
    internal static void AvailabilityChanged(bool available) { onRewardedVideoAvailabilityChangedEvent?.Invoke(available); }
    internal static void Started() { onRewardedVideoAdStartedEvent?.Invoke(); }
    internal static void Ended() { onRewardedVideoAdEndedEvent?.Invoke(); }
    internal static void Rewarded(IronSourcePlacement placement) { onRewardedVideoAdRewardedEvent?.Invoke(placement); }
    internal static void ShowFailed(IronSourceError error) { onRewardedVideoAdShowFailedEvent?.Invoke(error); }
}

public class IronSource
{
    public static IronSource Agent { get; } = new IronSource();

    bool initialized;

    public void init(string appKey, params string[] adUnits)
    {
        // The real SDK loads an ad over the network and raises the availability event later; here
        // availability is raised at once, with no ad loaded.
        Debug.Log("IronSource.init(" + appKey + ", " + string.Join(", ", adUnits ?? new string[0]) + "): rewarded video available");
        initialized = true;
        IronSourceEvents.AvailabilityChanged(true);
    }

    public void setConsent(bool consent)
    {
        Debug.Log("IronSource.setConsent(" + consent + ")");
    }

    public bool isRewardedVideoAvailable()
    {
        Debug.Log("IronSource.isRewardedVideoAvailable = " + initialized);
        return initialized;
    }

    public void showRewardedVideo()
    {
        if (!initialized)
        {
            Debug.Log("IronSource.showRewardedVideo: not initialized, show failed");
            IronSourceEvents.ShowFailed(new IronSourceError(509, "No ads to show (not initialized)"));
            return;
        }
        // In the SDK these events arrive later, while and after the ad plays; here all five are
        // raised one after another within this call, always in this order.
        Debug.Log("IronSource.showRewardedVideo: opened, started, ended, rewarded, closed");
        IronSourceEvents.Opened();
        IronSourceEvents.Started();
        IronSourceEvents.Ended();
        IronSourceEvents.Rewarded(new IronSourcePlacement("reward", 1));
        IronSourceEvents.Closed();
    }

    public void onApplicationPause(bool paused)
    {
        Debug.Log("IronSource.onApplicationPause(" + paused + ")");
    }
}
