// Stand-in for the AdColony video ad service, which is not rebuilt: it logs each call, and no
// video is ever available.
using UnityEngine;

public static class AdColony
{
    public static void Configure(string appVersion, string appId, params string[] zoneIds) => Debug.Log("AdColony.Configure " + appId);

    public static bool IsVideoAvailable(string zoneId)
    {
        Debug.Log("AdColony.IsVideoAvailable " + zoneId);
        return false;
    }

    public static void ShowVideoAd(string zoneId) => Debug.Log("AdColony.ShowVideoAd " + zoneId);
}
