// Plain stand-in for the ads service (AdsManager, AdType): no ad is ever ready here. IsAdAvailable
// answers false and ShowIncentivizedAd closes the ad unwatched (IncentivizedAdCloseEvent(false)),
// unless a test has called MakeIncentivizedAdReady(): then the next ShowIncentivizedAd closes it
// watched (IncentivizedAdCloseEvent(true)) and the ad is used up.
using System;
using UnityEngine;

public enum AdType { Banner, Interstitial, Incentivized }

public class AdsManager
{
    static AdsManager instance;
    public static AdsManager Instance => instance ??= new AdsManager();

    /// <summary>For hosts and tests: forgets the ready ad and every subscriber.</summary>
    public static void ResetInstance() => instance = new AdsManager();

    bool incentivizedReady;

    public event Action<bool> IncentivizedAdCloseEvent;
    public event Action IncentivizedAdReceivedEvent;

    /// <summary>For tests only: an incentivized ad becomes ready and IncentivizedAdReceivedEvent is raised.</summary>
    public void MakeIncentivizedAdReady()
    {
        incentivizedReady = true;
        IncentivizedAdReceivedEvent?.Invoke();
    }

    public bool IsAdAvailable(AdType type) => type == AdType.Incentivized && incentivizedReady;

    public void CheckIncentivizedAd() { }
    public void ShowBanner() { }
    public void ShowInterstitialIfTime() { }

    public void ShowIncentivizedAd()
    {
        bool watched = incentivizedReady;
        incentivizedReady = false;
        Debug.Log("AdsManager: incentivized ad " + (watched ? "watched" : "not available"));
        IncentivizedAdCloseEvent?.Invoke(watched);
    }
}
