// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): ads load at once, and a shown interstitial opens and closes.
using System;

namespace GoogleMobileAds.Api
{
	public enum Gender { Unknown, Male, Female }

	public enum AdPosition { Top, Bottom }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class AdRequest
	{
		public class Builder
		{
			/// <summary>
			/// Every builder call drops its argument, so a built AdRequest carries no keyword,
			/// gender, birthday, child tag or extra.
			/// </summary>
			public Builder AddKeyword(string _keyword)
			{
				return this;
			}

			public Builder SetGender(Gender _gender)
			{
				return this;
			}

			public Builder SetBirthday(DateTime _birthday)
			{
				return this;
			}

			public Builder TagForChildDirectedTreatment(bool _tag)
			{
				return this;
			}

			public Builder AddExtra(string _key, string _value)
			{
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public abstract class AdView
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		/// <summary>
		/// OnAdFailedToLoad and OnAdLeavingApplication are never raised, so the load failures and
		/// app-leaving clicks that the SDK reports do not occur here.
		/// </summary>
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		public string adUnitId;
		protected bool loaded;

		protected AdView(string _adUnitId)
		{
			adUnitId = _adUnitId;
		}

		public void LoadAd(AdRequest _request)
		{
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}

		protected void raiseOpening()
		{
			OnAdOpening?.Invoke(this, EventArgs.Empty);
		}

		protected void raiseClosed()
		{
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView : AdView
	{
		public BannerView(string _adUnitId, AdSize _size, AdPosition _position) : base(_adUnitId)
		{
		}

		public void Show()
		{
		}
	}

	public class InterstitialAd : AdView
	{
		public InterstitialAd(string _adUnitId) : base(_adUnitId)
		{
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			if (!loaded)
			{
				return;
			}
			loaded = false;
			raiseOpening();
			raiseClosed();
		}
	}
}
