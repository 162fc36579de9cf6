// Stand-in for the Chartboost interstitial ad service, which is not rebuilt: it logs each call,
// and no interstitial is ever on screen.
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");
        readonly string name;
        CBLocation(string name) { this.name = name; }
        public override string ToString() => name;
    }

    public static class Chartboost
    {
        public static void cacheInterstitial(CBLocation location) => Debug.Log("Chartboost.cacheInterstitial " + location);
        public static void showInterstitial(CBLocation location) => Debug.Log("Chartboost.showInterstitial " + location);
        public static bool isImpressionVisible() => false;
    }
}
