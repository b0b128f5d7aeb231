// Stand-in for the game's ad service, which is not rebuilt here: it shows no ad and only logs each call.
using UnityEngine;

public static class ADManager
{
    public static void ShowInterstitial() => Debug.Log("ADManager.ShowInterstitial: stand-in, no ad shown");

    public static void Paused() => Debug.Log("ADManager.Paused: stand-in");
}
