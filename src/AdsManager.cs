/*
 * Wraps two ad services behind one persistent singleton: Unity Ads plays rewarded videos, and
 * Google Mobile Ads supplies a bottom banner and an interstitial. Callers pass a callback to
 * ShowRewardedAd or showInterstitial, which is stored in a field and called once the ad outcome is
 * known, or at once when no ad is ready. The SDK event handlers registered here feed back into
 * this class to show, destroy or reload the banner and interstitial.
 */
using System;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsManager : MonoBehaviour
{
    private static AdsManager m_instance;
    private RewardedVideoAction onRewardedVideoAction;

    /// <summary>
    /// Lazily builds a GameObject holding the manager and keeps it across scene loads. Awake runs
    /// inside AddComponent before m_instance is assigned, so the new component survives its own
    /// duplicate check.
    /// </summary>
    public static AdsManager instance
    {
        get
        {
            if (m_instance == null)
            {
                GameObject go = new GameObject();

                go.name = "AdsManager";
                m_instance = go.AddComponent<AdsManager>();
                DontDestroyOnLoad(go);
            }

            return m_instance;
        }
    }

    public BannerView bannerView;

    public InterstitialAd interstitial;

    public delegate void IntersitialResult();

    public delegate void RewardedVideoAction(bool _state);

    void Awake()
    {
        // A second copy is destroyed only when a different instance is already registered.
        if(m_instance != null && m_instance != this)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Plays the rewardedVideo placement if ready, otherwise reports false at once. The stored
    /// callback is not cleared afterwards and stays until the next call replaces it.
    /// </summary>
    public void ShowRewardedAd(RewardedVideoAction _onRewardedVideoAction)
    {
        onRewardedVideoAction = _onRewardedVideoAction;

        if (Advertisement.IsReady("rewardedVideo"))
        {
            ShowOptions _options = new ShowOptions
            {
                resultCallback = HandleShowResult
            };

            Advertisement.Show("rewardedVideo", _options);
        }
        else
        {
            if(onRewardedVideoAction != null)
            {
                onRewardedVideoAction(false);
            }
        }
    }

    /// <summary>
    /// Only Finished grants true; Skipped and Failed both report false.
    /// </summary>
    void HandleShowResult(ShowResult result)
    {
        bool _state = false;

        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");
                _state = true;
                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        if (onRewardedVideoAction != null)
        {
            onRewardedVideoAction(_state);
        }
    }

    /// <summary>
    /// Asks for a banner only when none exists; a failed load or a close destroys the banner and
    /// clears bannerView, so the next call asks again.
    /// </summary>
    public void showBanner()
    {
        if (bannerView == null)
        {
            RequestBanner();
        }
    }

    /// <summary>
    /// Does nothing when no banner exists; otherwise releases it and clears the field, which lets
    /// showBanner request a fresh one.
    /// </summary>
    public void destroyBanner()
    {
        Debug.Log("destroy banner");
        if (bannerView != null)
        {
            bannerView.Destroy();
            bannerView = null;
        }
    }

    private AdRequest createAdRequest()
    {
        return new AdRequest.Builder()
            .AddKeyword("game")
            .SetGender(Gender.Male)
            .SetBirthday(new DateTime(1985, 1, 1))
            .TagForChildDirectedTreatment(false)
            .AddExtra("color_bg", "9B30FF")
            .Build();
    }

    /// <summary>
    /// Creates a smart-size banner at the bottom of the screen and wires its events before loading,
    /// so HandleAdLoaded can show it once it arrives.
    /// </summary>
    private void RequestBanner()
    {
        string adUnitId = "YOUR_BANNER_AD_UNIT_ID";

        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Register for ad events.
        bannerView.OnAdLoaded += this.HandleAdLoaded;
        bannerView.OnAdFailedToLoad += this.HandleAdFailedToLoad;
        bannerView.OnAdOpening += this.HandleAdOpened;
        bannerView.OnAdClosed += this.HandleAdClosed;
        bannerView.OnAdLeavingApplication += this.HandleAdLeftApplication;

        // Load a banner ad.
        bannerView.LoadAd(createAdRequest());
    }

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        print("HandleAdLoaded event received.");

        bannerView.Show();
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        print("HandleFailedToReceiveAd event received with message: " + args.Message);
        destroyBanner();
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        print("HandleAdOpened event received");
    }

    void HandleAdClosing(object sender, EventArgs args)
    {
        print("HandleAdClosing event received");
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        print("HandleAdClosed event received");
        destroyBanner();
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        print("HandleAdLeftApplication event received");
    }

    /// <summary>
    /// Destroys any previous interstitial before replacing it; showInterstitial calls this whenever
    /// it cannot show, and the closed handler calls it to preload the next ad.
    /// </summary>
    public void RequestInterstitial()
    {
        string adUnitId = "YOUR_INTERSTITIAL_AD_UNIT_ID";

        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        // Initialize an InterstitialAd.
        interstitial = new InterstitialAd(adUnitId);

        // Register for ad events.
        interstitial.OnAdLoaded += this.HandleInterstitialLoaded;
        interstitial.OnAdFailedToLoad += this.HandleInterstitialFailedToLoad;
        interstitial.OnAdOpening += this.HandleInterstitialOpened;
        interstitial.OnAdClosed += this.HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += this.HandleInterstitialLeftApplication;

        // Load an interstitial ad.
        interstitial.LoadAd(createAdRequest());
    }

    public IntersitialResult intersitialResultAction;

    /// <summary>
    /// A loaded interstitial is shown and the callback waits for a close, leave or load-failure
    /// event; with none or one still loading, the callback runs immediately, before a new load
    /// starts, so the caller never waits on a load.
    /// </summary>
    public void showInterstitial(IntersitialResult _action)
    {
        intersitialResultAction = _action;

        if (interstitial == null)
        {
            invokeInterstialResultAction();
            RequestInterstitial();
        }
        else
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            else
            {
                invokeInterstialResultAction();
                print("Interstitial is not ready yet.");
                RequestInterstitial();
            }
        }
    }

    /// <summary>
    /// Clears the callback after calling it, so each stored callback runs at most once; leaving the
    /// app and then closing the ad fires it only on the leave event.
    /// </summary>
    void invokeInterstialResultAction()
    {
        if(intersitialResultAction != null)
        {
            intersitialResultAction();
            intersitialResultAction = null;
        }
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        print("HandleInterstitialLoaded event received.");
    }

    public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // After an immediate report in showInterstitial the field is already null, so this call
        // then does nothing.
        invokeInterstialResultAction();
        print("HandleInterstitialFailedToLoad event received with message: "
                            + args.Message);
    }

    public void HandleInterstitialOpened(object sender, EventArgs args)
    {
        print("HandleInterstitialOpened event received");
    }

    void HandleInterstitialClosing(object sender, EventArgs args)
    {
        print("HandleInterstitialClosing event received");
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // Also starts loading the next interstitial so a later showInterstitial can show it at
        // once.
        invokeInterstialResultAction();
        print("HandleInterstitialClosed event received");
        RequestInterstitial();
    }

    public void HandleInterstitialLeftApplication(object sender, EventArgs args)
    {
        invokeInterstialResultAction();
        print("HandleInterstitialLeftApplication event received");
    }
}
