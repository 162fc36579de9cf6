// Stand-in for the AdColony video ad service, which is not rebuilt: it logs each call, and no
// video is available unless a test's own call sets videoAvailable.
using UnityEngine;

public static class AdColony
{
    /// <summary>Only a test sets this; the game and the example never do.</summary>
    public static bool videoAvailable;

    public static void Configure(string appVersion, string appId, params string[] zoneIds) => Debug.Log("AdColony.Configure " + appId);

    public static bool IsVideoAvailable(string zoneId)
    {
        Debug.Log("AdColony.IsVideoAvailable " + zoneId);
        return videoAvailable;
    }

    public static void ShowVideoAd(string zoneId) => Debug.Log("AdColony.ShowVideoAd " + zoneId);
}
