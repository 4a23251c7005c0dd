using System;
using GoogleMobileAds.Api;
using UnityEngine;

/// <summary>
/// The game's ad manager: keeps a rewarded video and an interstitial loaded through the Google
/// Mobile Ads SDK, and tells the game whether a shown video was watched to its reward.
/// </summary>
public class AdMob : MonoBehaviour
{
    public static AdMob Instance;

    public delegate void RewardedVideoEvent();
    public static event RewardedVideoEvent OnRewardedVideoShown;
    public static event RewardedVideoEvent OnRewardedVideoNotShown;

    public bool useRewardBasedVideo = true;
    public string rewardedVideoUnitId;
    public string interstitialUnitId;

    RewardBasedVideoAd rewardBasedVideo;
    InterstitialAd interstitial;
    bool rewarded;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        if (useRewardBasedVideo)
        {
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            rewardBasedVideo.OnAdRewarded += HandleVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleVideoClosed;
            LoadVideo();
        }
        LoadInterstitial();
    }

    void OnDestroy()
    {
        if (rewardBasedVideo != null)
        {
            rewardBasedVideo.OnAdRewarded -= HandleVideoRewarded;
            rewardBasedVideo.OnAdClosed -= HandleVideoClosed;
        }
    }

    void LoadVideo()
    {
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), rewardedVideoUnitId);
    }

    void LoadInterstitial()
    {
        interstitial = new InterstitialAd(interstitialUnitId);
        interstitial.LoadAd(new AdRequest.Builder().Build());
    }

    public void ShowInterstitialBanner()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            interstitial.Destroy();
            LoadInterstitial();
        }
    }

    /// <summary>
    /// Shows a loaded rewarded video; with none loaded, or with videos off, the video counts as
    /// not shown.
    /// </summary>
    public void ShowVideoBanner()
    {
        if (useRewardBasedVideo && rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
        {
            rewarded = false;
            rewardBasedVideo.Show();
        }
        else if (OnRewardedVideoNotShown != null)
        {
            OnRewardedVideoNotShown();
        }
    }

    void HandleVideoRewarded(object sender, Reward args)
    {
        rewarded = true;
        if (OnRewardedVideoShown != null) OnRewardedVideoShown();
    }

    void HandleVideoClosed(object sender, EventArgs args)
    {
        if (!rewarded && OnRewardedVideoNotShown != null) OnRewardedVideoNotShown();
        LoadVideo();
    }
}
