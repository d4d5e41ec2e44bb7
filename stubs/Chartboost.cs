// Stand-in for the Chartboost SDK, an ad service: no network and no real ads. It keeps which kinds
// of ad are ready at which location, and a show call raises the callbacks that a player watching
// and closing the ad would cause.
using System;
using System.Collections.Generic;

// Nothing raises the didClick... events, since nobody taps an ad here.
#pragma warning disable 0067

namespace ChartboostSDK
{
	public enum CBLocation
	{
		Default,
		Startup,
		HomeScreen,
		MainMenu,
		GameScreen,
		Achievements,
		Quests,
		Pause,
		LevelStart,
		LevelComplete,
		TurnComplete,
		IAPStore,
		ItemStore,
		GameOver,
		LeaderBoard,
		Settings,
		Quit
	}

	public enum CBImpressionError
	{
		NoAdFound
	}

	public static class Chartboost
	{
		/// <summary>
		/// The reward that every completed rewarded video reports.
		/// </summary>
		private const int Reward = 10;

		private static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();
		private static readonly HashSet<CBLocation> moreApps = new HashSet<CBLocation>();
		private static readonly HashSet<CBLocation> rewardedVideos = new HashSet<CBLocation>();

		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
		public static event Action<CBLocation> didDisplayInterstitial;
		public static event Action<CBLocation> didClickInterstitial;
		public static event Action<CBLocation> didCloseInterstitial;
		public static event Action<CBLocation> didDismissInterstitial;

		public static event Action<CBLocation, CBImpressionError> didFailToLoadMoreApps;
		public static event Action<CBLocation> didDisplayMoreApps;
		public static event Action<CBLocation> didClickMoreApps;
		public static event Action<CBLocation> didCloseMoreApps;
		public static event Action<CBLocation> didDismissMoreApps;

		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDisplayRewardedVideo;
		public static event Action<CBLocation> didClickRewardedVideo;
		public static event Action<CBLocation> didCloseRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo;

		public static void cacheInterstitial(CBLocation location)
		{
			interstitials.Add(location);
		}

		public static void cacheMoreApps(CBLocation location)
		{
			moreApps.Add(location);
		}

		public static void cacheRewardedVideo(CBLocation location)
		{
			rewardedVideos.Add(location);
		}

		public static bool hasRewardedVideo(CBLocation location)
		{
			return rewardedVideos.Contains(location);
		}

		public static void showInterstitial(CBLocation location)
		{
			if (Display(interstitials, location, didFailToLoadInterstitial, didDisplayInterstitial)) {
				Raise(didCloseInterstitial, location);
				Raise(didDismissInterstitial, location);
			}
		}

		public static void showMoreApps(CBLocation location)
		{
			if (Display(moreApps, location, didFailToLoadMoreApps, didDisplayMoreApps)) {
				Raise(didCloseMoreApps, location);
				Raise(didDismissMoreApps, location);
			}
		}

		public static void showRewardedVideo(CBLocation location)
		{
			if (Display(rewardedVideos, location, didFailToLoadRewardedVideo, didDisplayRewardedVideo)) {
				Action<CBLocation, int> completed = didCompleteRewardedVideo;
				if (completed != null) {
					completed(location, Reward);
				}
				Raise(didCloseRewardedVideo, location);
				Raise(didDismissRewardedVideo, location);
			}
		}

		/// <summary>
		/// Uses up the ad that is ready at the location and raises displayed. With none ready it
		/// raises failed with NoAdFound instead, and returns false.
		/// </summary>
		private static bool Display(HashSet<CBLocation> ready, CBLocation location,
			Action<CBLocation, CBImpressionError> failed, Action<CBLocation> displayed)
		{
			if (!ready.Remove(location)) {
				if (failed != null) {
					failed(location, CBImpressionError.NoAdFound);
				}
				return false;
			}
			Raise(displayed, location);
			return true;
		}

		private static void Raise(Action<CBLocation> handlers, CBLocation location)
		{
			if (handlers != null) {
				handlers(location);
			}
		}
	}
}
