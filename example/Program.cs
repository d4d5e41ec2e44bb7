using System;
using System.Collections.Generic;
using ChartboostSDK;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace Example
{
	/// <summary>
	/// Does PlayMaker's part for each of the four actions, as a game would at LevelComplete: creates
	/// the action, hands it an Fsm, resets it, ticks a location and assigns events as a game maker
	/// does in the inspector, makes ads ready as the game does at its start, enters the state,
	/// prints what the action sent and leaves the state.
	/// </summary>
	public static class Program
	{
		public static void Main()
		{
			CB_HasRewardedVideo hasVideo = Create<CB_HasRewardedVideo>();
			hasVideo.LocationDefault = false;
			hasVideo.LocationLevelComplete = true;
			hasVideo.successEvent = new FsmEvent("successEvent");
			hasVideo.failEvent = new FsmEvent("failEvent");
			Enter("CB_HasRewardedVideo, no rewarded video cached", hasVideo);
			Chartboost.cacheRewardedVideo(CBLocation.LevelComplete);
			Enter("CB_HasRewardedVideo, rewarded video cached", hasVideo);

			CB_ShowRewardedVideo video = Create<CB_ShowRewardedVideo>();
			video.LocationDefault = false;
			video.LocationLevelComplete = true;
			video.didCompleteRewardedVideoEvent = new FsmEvent("didCompleteRewardedVideoEvent");
			video.didFailToLoadRewardedVideoEvent = new FsmEvent("didFailToLoadRewardedVideoEvent");
			video.didDisplayRewardedVideoEvent = new FsmEvent("didDisplayRewardedVideoEvent");
			video.didClickRewardedVideoEvent = new FsmEvent("didClickRewardedVideoEvent");
			video.didCloseRewardedVideoEvent = new FsmEvent("didCloseRewardedVideoEvent");
			video.didDismissRewardedVideoEvent = new FsmEvent("didDismissRewardedVideoEvent");
			Enter("CB_ShowRewardedVideo, rewarded video cached", video);

			CB_ShowInterstitial interstitial = Create<CB_ShowInterstitial>();
			interstitial.LocationDefault = false;
			interstitial.LocationLevelComplete = true;
			interstitial.didFailToLoadInterstitialEvent = new FsmEvent("didFailToLoadInterstitialEvent");
			interstitial.didDisplayInterstitialEvent = new FsmEvent("didDisplayInterstitialEvent");
			interstitial.didClickInterstitialEvent = new FsmEvent("didClickInterstitialEvent");
			interstitial.didCloseInterstitialEvent = new FsmEvent("didCloseInterstitialEvent");
			interstitial.didDismissInterstitialEvent = new FsmEvent("didDismissInterstitialEvent");
			Chartboost.cacheInterstitial(CBLocation.LevelComplete);
			Enter("CB_ShowInterstitial, interstitial cached", interstitial);

			CB_ShowMoreApps moreApps = Create<CB_ShowMoreApps>();
			moreApps.LocationDefault = false;
			moreApps.LocationLevelComplete = true;
			moreApps.didFailToLoadMoreAppsEvent = new FsmEvent("didFailToLoadMoreAppsEvent");
			moreApps.didDisplayMoreAppsEvent = new FsmEvent("didDisplayMoreAppsEvent");
			moreApps.didClickMoreAppsEvent = new FsmEvent("didClickMoreAppsEvent");
			moreApps.didCloseMoreAppsEvent = new FsmEvent("didCloseMoreAppsEvent");
			moreApps.didDismissMoreAppsEvent = new FsmEvent("didDismissMoreAppsEvent");
			Enter("CB_ShowMoreApps, nothing cached", moreApps);

			// Leaving its state detached the first interstitial action, so that this failure reaches
			// only the second one. The interstitial was used up above, and the failure event is left
			// unset.
			interstitial = Create<CB_ShowInterstitial>();
			interstitial.LocationDefault = false;
			interstitial.LocationLevelComplete = true;
			interstitial.didDisplayInterstitialEvent = new FsmEvent("didDisplayInterstitialEvent");
			Enter("CB_ShowInterstitial, nothing cached, didFailToLoadInterstitialEvent unset", interstitial);
		}

		/// <summary>
		/// Creates the action, hands it an Fsm and resets it, as adding it to a state does.
		/// </summary>
		private static T Create<T>() where T : FsmStateAction, new()
		{
			T action = new T();
			action.Fsm = new Fsm();
			action.Reset();
			return action;
		}

		/// <summary>
		/// Enters the state, then prints the events that the action sent on entering and whether it
		/// has finished, and leaves the state, as a transition on one of those events does.
		/// </summary>
		private static void Enter(string title, FsmStateAction action)
		{
			Console.WriteLine("== " + title);
			int before = action.Fsm.SentEvents.Count;
			action.OnEnter();
			List<string> names = new List<string>();
			for (int i = before; i < action.Fsm.SentEvents.Count; i++) {
				names.Add(action.Fsm.SentEvents[i].Name);
			}
			Console.WriteLine("   sent: " + (names.Count == 0 ? "(nothing)" : string.Join(", ", names)));
			Console.WriteLine("   finished: " + action.Finished);
			action.OnExit();
		}
	}
}
