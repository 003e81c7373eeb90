/*
 * Runs banner, interstitial and rewarded video ads through the Google Mobile Ads API, along with
 * AppLovin setup and Kiip moments, and starts them only after a silent network ping succeeds,
 * retrying that ping every five seconds until it does. The SDK event handlers only set flags such
 * as videoLoaded, videoFailed, videoOpened, rewardClosed and didReward, and Update reads those
 * flags each frame to mute or unmute audio, open popups, send the reward event and run the
 * caller's callback. ShowRewardedVideo stores that callback. Interstitials are shown only while UI
 * page index 6 is active, and a new one is loaded after each close.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AdsManagerDemo : MonoBehaviour {
	/// <summary>
	/// Signature of the callback stored by ShowRewardedVideo; Update and the popup handlers run it
	/// when a video is rewarded, cancelled or unavailable, then set it to null.
	/// </summary>
	public delegate void OnVideoAdCallback();

	[SerializeField] string androidInterstitialBanner;
	[SerializeField] string iosInterstitialBanner;

	[SerializeField] string androidRewardVideo;
	[SerializeField] string iosRewardVideo;

	[SerializeField] string iosBanner;
	[SerializeField] string androidBanner;

	[SerializeField] string heyzapPublisherId;

	[SerializeField] string appLovinSdkKey;

	[SerializeField] string iosUnityGameId;
	[SerializeField] string androidUnityGameId;

	[SerializeField] string iosAdColonyAppId;
	[SerializeField] string androidAdColonyAppId;
	[SerializeField] string[] iosAdColonyZoneIds;
	[SerializeField] string[] androidAdColonyZoneIds;

	[SerializeField] string iosVungleAppId;
	[SerializeField] string androidVungleAppId;
	Dictionary<string, bool> iosVunglePlaceId = new Dictionary<string, bool> {
		{ "DEFAULT26754", false }
	};
	Dictionary<string, bool> androidVunglePlaceId = new Dictionary<string, bool> {
		{ "DEFAULT30938", false }
	};

    private BannerView bannerView;

    private InterstitialAd interstitial;

    private NativeExpressAdView nativeExpressAdView;

    private RewardBasedVideoAd rewardBasedVideo;

    /// <summary>
    /// Smoothed frame time, updated once per frame in Update.
    /// </summary>
    private float deltaTime;

    /// <summary>
    /// Guards Initialize so SDK setup and event subscriptions run once. It also ends the
    /// CheckInternetConnection loop and decides whether ShowRewardedVideo tries to load a video at
    /// all.
    /// </summary>
    private bool adsInitialized = false;

    private AdRequest request;

	private AdRequest videoRequest;

    /// <summary>
    /// Both counters start at 0, so ShowInterstitial's currentTries &gt; maxTries test is false and
    /// HandleInterstitialFailedToLoad's &lt;= test is true for as long as they stay there.
    /// </summary>
    private int currentTries = 0;
    private int maxTries = 0;

    public bool fromAds = false;

    private bool interstitialClosed;

    public OnVideoAdCallback callback;

	/// <summary>
	/// True while the fetch popup waits after the player pressed Ok; Update then shows the video
	/// when it loads, or reports that no video is available.
	/// </summary>
	private bool fetchingAd;
	public bool isShowing;
	private bool didReward;
	private bool videoLoaded;
	private bool videoFailed;

	/// <summary>
	/// Holds a FailPing enumerator stored by Update after a load failure; the load branch of Update
	/// stops it once a video loads.
	/// </summary>
	private IEnumerator startPing;

	public bool videoOpened;
	public bool rewardClosed;

	public void Start()
	{
		// On success the ping calls Initialize; on failure CheckInternetConnection keeps retrying.
		GameManager.Instance.network.SilentPingService(Initialize, StartedInternetOff);
	}

	private void StartedInternetOff()
	{
		StartCoroutine(CheckInternetConnection());
	}

    private void Initialize()
    {
        if (!adsInitialized)
        {
            ConfigureAdsSDK();
            // The rewarded video object is a shared instance, and its handlers are attached only
            // once because of the adsInitialized guard. Attaching them again would make every
            // event fire twice.
            rewardBasedVideo = RewardBasedVideoAd.Instance;
            //Listen for events from the RewardBasedVideoAd
            rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
            rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
            rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
            rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
            rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
            rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
            rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;

            RequestBanner();
            ShowBannerAd();

            RequestInterstitial();
			Debug.Log("Alex: inter from init");

			// On a first login (TotalLogin 1) no video is preloaded, so the first load happens
			// inside ShowRewardedVideo.
			if (GameManager.Instance.userData.TotalLogin > 1)
			{
				RequestRewardBasedVideo();
			}

			adsInitialized = true;
			Kiip.onSaveMomentFinishedEvent += HandleonSaveMomentFinishedEvent;
		}
    }

	private void ConfigureAdsSDK()
	{	
		MobileAds.Initialize("YOUR_ADMOB_APP_ID");

		AppLovin.InitializeSdk();
	}

	private IEnumerator CheckInternetConnection()
	{
		// Each pass pings without a failure action, so a failed ping just waits for the next pass;
		// a successful one calls Initialize, which ends the loop.
		while (!adsInitialized)
		{
			GameManager.Instance.network.SilentPingService(Initialize, null);
			yield return new WaitForSeconds(5f);
		}
	}

    public void Update()
    {
        // Moves a tenth of the way toward the latest frame time. Example: from 0.016 with a 0.026
        // frame, 0.016 + (0.010 × 0.1) = 0.017.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;

		if (interstitialClosed)
		{
			interstitialClosed = false;
			GameManager.Instance.audioManager.UnmuteAll();
		}

		// A load after the player chose to wait shows the video right away. If an earlier failure
		// was still flagged, it is cleared and its retry ping stopped, so the failure block below
		// is skipped this frame.
		if (videoLoaded)
		{
			videoLoaded = false;

			if (fetchingAd)
			{
				UIManager.Instance.CloseFetchPopup();
				rewardBasedVideo.Show();
				fetchingAd = false;
			}
			
			if (videoFailed)
			{
				videoFailed = false;
				StopCoroutine(startPing);
			}
		}

		// videoFailed stays set until a load succeeds or ConfOkHandler clears it. When no fetch is
		// pending, the failure is only recorded by storing a new FailPing enumerator in startPing.
		if (videoFailed)
		{
			if (fetchingAd)
			{
				// The callback runs only when the continue popup is open.
				if (UIManager.Instance.IsContinuePopupAvtive)
				{
					callback();
					callback = null;
				}
				
				fetchingAd = false;
				// Pressing Ok runs HandleNoVideosAvailable, which requests another video.
				UIManager.Instance.OpenInformationPopup("No videos available.", "Check back in a few moments", "Ok", HandleNoVideosAvailable);
				Analytics.CustomEvent("about5.NoVideoAvailableOnRewarded", new Dictionary<string, object>
				{
					
				});
			}
			else
			{
				startPing = FailPing();
			}
		}

		if (videoOpened)
		{
			videoOpened = false;
			GameManager.Instance.audioManager.MuteAll();
		}

		// Both events can be flagged before one frame runs. This block reads didReward before the
		// block below clears it, so a video that was both rewarded and closed takes only the
		// reward path.
		if (rewardClosed)
		{
			rewardClosed = false;

			// Closed without a reward. If the ping fails, the player is still rewarded there, once.
			if (!didReward)
			{
				// With a working connection, a cancel runs the callback only if the continue popup
				// is open. With no connection, the reward event is sent and the callback runs no
				// matter which popup is open.
				GameManager.Instance.network.SilentPingService(() =>
				{
					isShowing = false;
					GameManager.Instance.audioManager.UnmuteAll();

					if (UIManager.Instance.IsContinuePopupAvtive)
					{
						callback();
					}
					callback = null;

					RequestRewardBasedVideo();
					Debug.Log("Video cancel with net");
				}
				,() =>
				{
					isShowing = false;
					GameManager.Instance.audioManager.UnmuteAll();

					EventManager.Instance.SendOnAdsRewarded();
					callback();
					callback = null;

					RequestRewardBasedVideo();

					Debug.Log("Video cancel without net");
				});
			}
		}

		if (didReward)
		{
			didReward = false;

			GameManager.Instance.audioManager.UnmuteAll();

			EventManager.Instance.SendOnAdsRewarded();
			// callback may be null here, for example when no caller asked for this video.
			if (callback != null)
			{
				callback();
			}
			callback = null;

			// Loads the next video so a later ShowRewardedVideo can find one ready.
			RequestRewardBasedVideo();
		}
	}

    /// <summary>
    /// Builds one AdRequest on first use and reuses it for every banner and interstitial load;
    /// rewarded videos use their own cached request from CreateVideoAdRequest.
    /// </summary>
    private AdRequest CreateAdRequest()
    {
        if (request == null)
        {
            request = new AdRequest.Builder().Build();
        }
        return request;
    }

	private AdRequest CreateVideoAdRequest()
	{
		if (videoRequest == null)
		{
			videoRequest = new AdRequest.Builder().Build();
		}

		return videoRequest;
	}

    public void RequestBanner()
    {
        string adUnitId = androidBanner;

        // The old banner is destroyed before a new one is built, so only one BannerView exists and
        // its handlers belong to that instance.
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        bannerView.OnAdLoaded += HandleAdLoaded;
        // Called when an ad request failed to load.
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        // Called when an ad is clicked.
        bannerView.OnAdOpening += HandleAdOpened;
        // Called when the user returned from the app after an ad click.
        bannerView.OnAdClosed += HandleAdClosed;
        bannerView.OnAdLeavingApplication += HandleAdLeftApplication;

        // When this load completes, HandleAdLoaded hides the banner unless page 6 is open.
        bannerView.LoadAd(CreateAdRequest());
    }

    private void RequestInterstitial()
    {
        string adUnitId = androidInterstitialBanner;

        // Same replace-then-subscribe pattern as the banner, so each request leaves a single
        // interstitial with a fresh set of handlers.
        if (interstitial != null)
        {
            interstitial.Destroy();
        }

        interstitial = new InterstitialAd(adUnitId);

        // Called when an ad request has successfully loaded.
        interstitial.OnAdLoaded += HandleInterstitialLoaded;
        // Called when an ad request failed to load.
        interstitial.OnAdFailedToLoad += HandleInterstitialFailedToLoad;
        // Called when an ad is clicked.
        interstitial.OnAdOpening += HandleInterstitialOpened;
        // Called when the user returned from the app after an ad click.
        interstitial.OnAdClosed += HandleInterstitialClosed;
        interstitial.OnAdLeavingApplication += HandleInterstitialLeftApplication;

        interstitial.LoadAd(CreateAdRequest());
    }

	private void RequestRewardBasedVideo()
	{
		string adUnitId = androidRewardVideo;

		Debug.Log("Requested");
		// Loads into the shared instance set in Initialize; the outcome comes back through the
		// handlers attached there.
		rewardBasedVideo.LoadAd(CreateVideoAdRequest(), adUnitId);
	}
	
    public void ShowBannerAd()
    {
        if (GameManager.Instance.AdsRemoved == false)
        {
			ShowHeyzapBanners();
        }
    }

    public void HideBannerAd()
    {
    }

	public void ShowAdmobBanner()
	{
		// Does nothing when ads are removed or when no banner has been created yet.
		if (GameManager.Instance.AdsRemoved == false && bannerView != null)
		{
			bannerView.Show();
		}
	}

	public void HideAdmobBanner()
	{
		if (bannerView != null)
		{
			bannerView.Hide();
		}
	}

    #region Banner callback handlers

    public void HandleAdLoaded(object sender, EventArgs args)
    {
        // A banner that finishes loading is hidden whenever page 6 is not the current page.
        if (UIManager.Instance.currentPageIndex != 6)
        {
            bannerView.Hide();
        }
    }

    public void HandleAdFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // A failed load destroys and rebuilds the banner and loads again at once, with no delay.
        RequestBanner();
    }

    public void HandleAdOpened(object sender, EventArgs args)
    {
        
    }

    public void HandleAdClosed(object sender, EventArgs args)
    {
        
    }

    public void HandleAdLeftApplication(object sender, EventArgs args)
    {
        
    }

    #endregion

    #region Interstitial callback handlers

    /// <summary>
    /// Destroys the interstitial and loads a new one instead of hiding it.
    /// </summary>
    public void HideInterstitial()
    {
		if (interstitial != null && GameManager.Instance.AdsRemoved == false)
		{
			interstitial.Destroy();
			RequestInterstitial();

			Debug.Log("Alex: inter from hideinterstitial");
        }
    }

    public void ShowInterstitial()
    {
        if (currentTries > maxTries)
        {
            RequestInterstitial();
			Debug.Log("Alex: inter from showinterstial");
		}
		
		InternetCheckInterstitial();
    }

	private void InternetCheckInterstitial()
	{
		// Shows only a fully loaded ad, only when ads are not removed, and only on page 6. Audio
		// is muted here and unmuted by Update after the close event.
		if (interstitial != null && interstitial.IsLoaded() && GameManager.Instance.AdsRemoved == false && UIManager.Instance.currentPageIndex == 6)
        {
			interstitial.Show();
			GameManager.Instance.audioManager.MuteAll();

			Analytics.CustomEvent("about5.SawInterstitial", new Dictionary<string, object>
			{
				{ "GameMode", GameManager.Instance.currentLevel.currentGameplay.ToString("g") },
				{ "Endless", GameManager.Instance.currentLevel.isendless },
				{ "Level", GameManager.Instance.currentLevel.levelIndex.ToString("g") }
			});
		}
		else
		{
		}	
	}
	
    #endregion

    #region Interstitial callback handlers

    public void HandleInterstitialLoaded(object sender, EventArgs args)
	{
		
	}

	public void HandleInterstitialFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
        // With both counters at 0, every failure immediately starts a new load.
        if (currentTries <= maxTries)
        {
            RequestInterstitial();
			interstitialClosed = false;
        }
	}

	public void HandleInterstitialOpened(object sender, EventArgs args)
	{
		currentTries = 0;

		// If the ad opens while page 6 is not current, it is destroyed and a new one is loaded.
		if (UIManager.Instance.currentPageIndex != 6 && interstitial != null && GameManager.Instance.AdsRemoved == false)
		{
			interstitial.Destroy();
			RequestInterstitial();
		}
	}

	public void HandleInterstitialClosed(object sender, EventArgs args)
	{
		// Update reads this flag to unmute audio.
		interstitialClosed = true;

		fromAds = true;
		RequestInterstitial();
	}

	public void HandleInterstitialLeftApplication(object sender, EventArgs args)
	{

	}

	#endregion
	#region RewardedVideo callback handlers

	public void ShowRewardedVideo(OnVideoAdCallback _callBack)
	{
		// Replaces any callback still pending from an earlier call.
		callback = _callBack;

		if (adsInitialized)
		{
			if (rewardBasedVideo != null && rewardBasedVideo.IsLoaded())
			{
				rewardBasedVideo.Show();
			}
			else
			{
				// The non-silent ping checks the connection while the video request below loads in
				// parallel.
				GameManager.Instance.network.PingService(CheckInternetVideoAdOk, CheckInternetVideoAdFail);
				RequestRewardBasedVideo();
			}
		}
		else
		{
			UIManager.Instance.OpenInformationPopup("No Internet Connection", "Connect to the internet to play video.", "Ok", HandleNoVideosAvailable);
			Analytics.CustomEvent("about5.NoInternetOnRewarded", new Dictionary<string, object>
			{
				
			});
		}
		
	}

	private void CheckInternetVideoAdOk()
	{
		// The request made in ShowRewardedVideo may have finished by the time the ping returns. If
		// not, the fetch popup lets the player wait (ConfOkHandler) or give up
		// (ConfCancelHandler).
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		}
		else
		{
			Analytics.CustomEvent("about5.RewardedVideo", new Dictionary<string, object>
			{
				{ "Showed", false}
			});
			UIManager.Instance.OpenFetchPopup("Loading Reward", "Please wait while your Video Reward is loading", "Ok", "Cancel", ConfOkHandler, ConfCancelHandler);
			Analytics.CustomEvent("about5.LoadingRewardPopup", new Dictionary<string, object>
			{
				
			});
		}
	}

	private void CheckInternetVideoAdFail()
	{
		// With no connection, the callback runs only if the continue popup is open, both popups
		// are closed, and another load is tried.
		if (UIManager.Instance.IsContinuePopupAvtive)
		{
			callback();
		}
		callback = null;

		UIManager.Instance.CloseInformationPopup();
		UIManager.Instance.CloseFetchPopup();
		RequestRewardBasedVideo();

		Debug.Log("CheckIntervalVideoAdFail");
	}

	private void ConfOkHandler()
	{
		// If the video is still not loaded, fetchingAd hands the rest over to Update, which shows
		// the video on load or opens the no-videos popup on failure.
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();

			UIManager.Instance.CloseFetchPopup();
		}
		else
		{
			// An earlier failure is cleared first, so only this request's own failure reports it.
			videoFailed = false;
			RequestRewardBasedVideo();

			fetchingAd = true;
		}
	}

	private void TimeOutFetching()
	{
		if (!isShowing && fetchingAd)
		{
			UIManager.Instance.OpenInformationPopup("No videos available.", "There are no videos available.", "Ok", HandleNoVideosAvailable);
			fetchingAd = false;
		}
	}

	private void ConfCancelHandler()
	{
		// Cancelling runs the callback only when the continue popup is open and a callback is set,
		// then clears it and loads again for next time.
		if (UIManager.Instance.IsContinuePopupAvtive && callback != null)
		{
			callback();
		}
		callback = null;

		UIManager.Instance.CloseFetchPopup();
		RequestRewardBasedVideo();
		fetchingAd = false;
	}

	public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
	{
		videoLoaded = true;
	}

	public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		videoFailed = true;
		print("HandleRewardBasedVideoFailedToLoad event received with message: "
								   + args.Message);
		
	}

	private void StartFailPing()
	{
		StartCoroutine(startPing);
		videoFailed = true;
	}

	private IEnumerator FailPing()
	{
		// While the failure flag stays set, each pass pings silently and requests a video on
		// success, every five seconds; a successful load clears the flag and ends the loop.
		while (videoFailed)
		{
			GameManager.Instance.network.SilentPingService(RequestRewardBasedVideo, null);
			yield return new WaitForSeconds(5f);
		}
	}

	/// <summary>
	/// Ok action of the no-video and no-internet popups.
	/// </summary>
	private void HandleNoVideosAvailable()
	{
		if (UIManager.Instance.IsContinuePopupAvtive)
		{
			callback();
			callback = null;
		}

		UIManager.Instance.CloseInformationPopup();
		UIManager.Instance.CloseFetchPopup();

		RequestRewardBasedVideo();
	}

	public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
	{
		isShowing = true;
		// Clears any earlier reward, so only this showing's OnAdRewarded event sets didReward
		// again before the close.
		didReward = false;

		fetchingAd = false;

		videoOpened = true;
	}

	public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
	{

	}

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Update handles the close in the rewardClosed block.
        rewardClosed = true;

        fromAds = true;
    }

	public void HandleRewardBasedVideoRewarded(object sender, Reward args)
	{
		isShowing = false;

		// Update handles the reward: it unmutes audio, sends the reward event, runs the callback
		// and loads the next video.
		didReward = true;

		fromAds = true;

		print("HandleRewardBasedVideoRewarded event received for "
						+ args.Amount.ToString() + " " + args.Type);
	
	}

	public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
	{
	}

	#endregion

	#region HeyzapAds

	private void LoadHeyzapBanners()
	{
	}

	private void ShowHeyzapBanners()
	{
	}

	private void HeyzapCallback(string adState, string adTag)
	{
	}
	#endregion

	#region Kiip

	public void saveKIIPMoment(string kiip_identifier)
	{
		// The result arrives through HandleonSaveMomentFinishedEvent, which Initialize subscribes.
		if (GameManager.Instance.AdsRemoved == false)
		{
			Debug.Log("Saving kiip moment"+ kiip_identifier);
			Kiip.saveMoment(kiip_identifier);
		}
	}

	private void HandleonSaveMomentFinishedEvent(bool _saved)
	{
		
		if (_saved)
		{
			UnityEngine.Debug.Log("Kiip saved");
            // A saved moment is shown only while page 6 or 7 is open.
            if (UIManager.Instance.currentPageIndex == 6 || UIManager.Instance.currentPageIndex == 7)
			{
				Kiip.showPoptart();
			}
		}
	}

	private void onShowModalEvent()
	{
		Debug.Log("onShowModalEvent");
		GameManager.Instance.audioManager.MuteAll();
	}

	private void onDismissModalEvent()
	{
		Debug.Log("onDismissModalEvent");
		GameManager.Instance.audioManager.UnmuteAll();
	}

	private void onContentEvent(Kiip.Content content)
	{
		Debug.Log("onContentEvent: " + content.quantity);
		// Forwards the quantity of the Kiip content to the currency reward event.
		EventManager.Instance.SendOnKiipCurrencyReward(content.quantity);
	}
	#endregion
}
