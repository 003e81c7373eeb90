// Stand-in for the Google Mobile Ads SDK: LoadAd loads at once (OnAdLoaded); Show of an
// interstitial opens and closes it; Show of a rewarded video opens it, rewards it and closes it;
// banners show and hide. Each call prints one line.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string _appId)
		{
			SdkLog.Write("[ads] mobile ads initialised for " + _appId);
		}
	}

	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	/// <summary>
	/// Declared by the game, never created.
	/// </summary>
	public class NativeExpressAdView { }

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private string adUnitId;
		private AdPosition position;

		public BannerView(string _adUnitId, AdSize _adSize, AdPosition _position)
		{
			adUnitId = _adUnitId;
			position = _position;
		}

		/// <summary>
		/// A loaded banner shows at once, as the SDK's does.
		/// </summary>
		public void LoadAd(AdRequest _request)
		{
			SdkLog.Write("[ads] banner " + adUnitId + " loaded, shown at " + position);
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public void Show() { SdkLog.Write("[ads] banner " + adUnitId + " shown"); }
		public void Hide() { SdkLog.Write("[ads] banner " + adUnitId + " hidden"); }
		public void Destroy() { SdkLog.Write("[ads] banner " + adUnitId + " destroyed"); }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		private string adUnitId;
		private bool loaded;

		public InterstitialAd(string _adUnitId)
		{
			adUnitId = _adUnitId;
		}

		public void LoadAd(AdRequest _request)
		{
			loaded = true;
			SdkLog.Write("[ads] interstitial " + adUnitId + " loaded");
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		/// <summary>
		/// Opens the ad and closes it; it has to be loaded again before the next show.
		/// </summary>
		public void Show()
		{
			loaded = false;
			SdkLog.Write("[ads] interstitial " + adUnitId + " shown, closed");
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			SdkLog.Write("[ads] interstitial " + adUnitId + " destroyed");
		}
	}

	public class RewardBasedVideoAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();

		private string adUnitId;
		private bool loaded;

		private RewardBasedVideoAd() { }

		public void LoadAd(AdRequest _request, string _adUnitId)
		{
			adUnitId = _adUnitId;
			loaded = true;
			SdkLog.Write("[ads] rewarded video " + adUnitId + " loaded");
			if (OnAdLoaded != null)
				OnAdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return loaded; }

		/// <summary>
		/// Opens and plays the video, rewards the player and closes it; the next show needs a new load.
		/// </summary>
		public void Show()
		{
			loaded = false;
			Reward reward = new Reward { Type = "Reward", Amount = 1 };
			SdkLog.Write("[ads] rewarded video " + adUnitId + " shown, rewarded " + reward.Amount + " " + reward.Type + ", closed");
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
			if (OnAdStarted != null)
				OnAdStarted(this, EventArgs.Empty);
			if (OnAdRewarded != null)
				OnAdRewarded(this, reward);
			if (OnAdClosed != null)
				OnAdClosed(this, EventArgs.Empty);
		}
	}
}
