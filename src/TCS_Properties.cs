/*
 * Shared settings asset, loaded on first access from a Resources asset named "TCS_Properties" and
 * then cached in the static field. The menu reads timeScale. The player handler reads the audio
 * clips, the traffic layer name and the over-speed threshold.
 */
using UnityEngine;

[System.Serializable]
public class TCS_Properties : ScriptableObject {

    public static TCS_Properties instance;
    public bool _1MMoneyForTesting;

    [Header("Soundtracks")]
    public AudioClip[] mainMenuClips;
    public AudioClip[] gameplayClipsFreeRoam;
    public AudioClip[] gameplayClipsHighway;

    [Header("Sound FX")]
    public AudioClip buttonClickAudioClip;
    public AudioClip nearMissAudioClip;
    public AudioClip labelSlideAudioClip;
    public AudioClip earnedCoin;
    public AudioClip energyBuzz;
    public AudioClip lowBattery;

    [Header("Other")]
    public string trafficCarsLayer;
    /// <summary>
    /// In km/h, matching the speed the player handler computes. It gates both over-speed coins and
    /// near misses.
    /// </summary>
    public float minimumSpeedForOverSpeed = 60f;
    /// <summary>
    /// Applied to Time.timeScale when the main menu starts.
    /// </summary>
    public float timeScale = 1.2f;

    [Header("Unity Ads (Be sure your Unity Ads is enabled in your services. Window --> Services.)")]
    public bool useUnityAdsForContinueTheGame = true;
    public bool useUnityAdsForFreeCoins = true;
    public int freeCoinsAmount = 1000;
    public float coolDownTimeForSecondAd = 60f;

    public static TCS_Properties Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load("TCS_Properties") as TCS_Properties;

            return instance;
        }
    }
}
