using System;
using System.Collections.Generic;
using ChartboostSDK;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using Xunit;

// The Chartboost events and the ready ads are static, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs the real actions on the stand-ins, joined as the example joins them. Each test caches
	/// ads only at locations that no other test uses, and nothing is ever cached at Default. Every
	/// action that a test creates is reset after it, which detaches its handlers.
	/// </summary>
	public class ActionTests : IDisposable
	{
		private readonly List<FsmStateAction> actions = new List<FsmStateAction>();

		public void Dispose()
		{
			foreach (FsmStateAction action in actions) {
				action.Reset();
			}
		}

		[Fact]
		public void HasRewardedVideoSendsSuccessWhenReadyAndFailWhenNot()
		{
			CB_HasRewardedVideo action = HasRewardedVideo();
			action.LocationDefault = false;
			action.LocationStartup = true;
			action.OnEnter();
			Chartboost.cacheRewardedVideo(CBLocation.Startup);
			action.OnEnter();
			Assert.Equal(new[] { "fail", "success" }, Sent(action));
		}

		[Fact]
		public void ShowInterstitialWithAdReadySendsItsEventsAndFinishes()
		{
			CB_ShowInterstitial action = Interstitial();
			action.LocationDefault = false;
			action.LocationHomeScreen = true;
			Chartboost.cacheInterstitial(CBLocation.HomeScreen);
			action.OnEnter();
			Assert.Equal(new[] { "display", "close", "dismiss" }, Sent(action));
			Assert.True(action.Finished);

			// Once the state is left, another showing sends nothing, and entering again with no ad
			// ready sends one failure.
			action.OnExit();
			Chartboost.cacheInterstitial(CBLocation.HomeScreen);
			Chartboost.showInterstitial(CBLocation.HomeScreen);
			action.OnEnter();
			Assert.Equal(new[] { "display", "close", "dismiss", "fail" }, Sent(action));
		}

		[Fact]
		public void ShowMoreAppsWithAdReadySendsItsEventsAndFinishes()
		{
			CB_ShowMoreApps action = MoreApps();
			action.LocationDefault = false;
			action.LocationMainMenu = true;
			Chartboost.cacheMoreApps(CBLocation.MainMenu);
			action.OnEnter();
			Assert.Equal(new[] { "display", "close", "dismiss" }, Sent(action));
			Assert.True(action.Finished);

			// Once the state is left, another showing sends nothing, and entering again with no ad
			// ready sends one failure.
			action.OnExit();
			Chartboost.cacheMoreApps(CBLocation.MainMenu);
			Chartboost.showMoreApps(CBLocation.MainMenu);
			action.OnEnter();
			Assert.Equal(new[] { "display", "close", "dismiss", "fail" }, Sent(action));
		}

		[Fact]
		public void ShowRewardedVideoWithAdReadySendsItsEventsWithCompletionAndFinishes()
		{
			CB_ShowRewardedVideo action = RewardedVideo();
			action.LocationDefault = false;
			action.LocationGameScreen = true;
			Chartboost.cacheRewardedVideo(CBLocation.GameScreen);
			action.OnEnter();
			Assert.Equal(new[] { "display", "complete", "close", "dismiss" }, Sent(action));
			Assert.True(action.Finished);

			// Once the state is left, another showing sends nothing, and entering again with no ad
			// ready sends one failure.
			action.OnExit();
			Chartboost.cacheRewardedVideo(CBLocation.GameScreen);
			Chartboost.showRewardedVideo(CBLocation.GameScreen);
			action.OnEnter();
			Assert.Equal(new[] { "display", "complete", "close", "dismiss", "fail" }, Sent(action));
		}

		[Fact]
		public void LocationDefaultWinsInHasRewardedVideoButNotInTheShowActions()
		{
			// LocationDefault stays ticked from Reset beside the other flag.
			CB_HasRewardedVideo hasVideo = HasRewardedVideo();
			hasVideo.LocationAchievements = true;
			Chartboost.cacheRewardedVideo(CBLocation.Achievements);
			hasVideo.OnEnter();
			Assert.Equal(new[] { "fail" }, Sent(hasVideo));

			CB_ShowInterstitial interstitial = Interstitial();
			interstitial.LocationQuests = true;
			Chartboost.cacheInterstitial(CBLocation.Quests);
			interstitial.OnEnter();
			Assert.Equal("display", Sent(interstitial)[0]);

			CB_ShowMoreApps moreApps = MoreApps();
			moreApps.LocationQuests = true;
			Chartboost.cacheMoreApps(CBLocation.Quests);
			moreApps.OnEnter();
			Assert.Equal("display", Sent(moreApps)[0]);

			CB_ShowRewardedVideo video = RewardedVideo();
			video.LocationQuests = true;
			Chartboost.cacheRewardedVideo(CBLocation.Quests);
			video.OnEnter();
			Assert.Equal("display", Sent(video)[0]);
		}

		[Fact]
		public void ShowWithNoAdReadySendsOnlyItsFailureAndFinishes()
		{
			// Nothing is cached at Pause.
			CB_ShowInterstitial interstitial = Interstitial();
			interstitial.LocationPause = true;
			CB_ShowMoreApps moreApps = MoreApps();
			moreApps.LocationPause = true;
			CB_ShowRewardedVideo video = RewardedVideo();
			video.LocationPause = true;
			foreach (FsmStateAction action in new FsmStateAction[] { interstitial, moreApps, video }) {
				action.OnEnter();
				Assert.Equal(new[] { "fail" }, Sent(action));
				Assert.True(action.Finished);
			}
		}

		[Fact]
		public void UnsetEventSendsNothingYetTheActionFinishes()
		{
			CB_ShowRewardedVideo action = RewardedVideo();
			action.LocationLevelStart = true;
			action.didFailToLoadRewardedVideoEvent = null;
			action.OnEnter();
			Assert.Empty(Sent(action));
			Assert.True(action.Finished);
		}

		[Fact]
		public void ResetDetachesTheHandlers()
		{
			// Nothing is cached at TurnComplete, so each show, on entering and later, fails there.
			CB_ShowInterstitial interstitial = Interstitial();
			interstitial.LocationTurnComplete = true;
			CB_ShowMoreApps moreApps = MoreApps();
			moreApps.LocationTurnComplete = true;
			CB_ShowRewardedVideo video = RewardedVideo();
			video.LocationTurnComplete = true;
			FsmStateAction[] shows = new FsmStateAction[] { interstitial, moreApps, video };
			foreach (FsmStateAction action in shows) {
				action.OnEnter();
				action.Reset();
			}
			Chartboost.showInterstitial(CBLocation.TurnComplete);
			Chartboost.showMoreApps(CBLocation.TurnComplete);
			Chartboost.showRewardedVideo(CBLocation.TurnComplete);
			foreach (FsmStateAction action in shows) {
				Assert.Equal(new[] { "fail" }, Sent(action));
			}
		}

		/// <summary>
		/// Creates the action, hands it an Fsm and resets it, as adding it to a state does.
		/// </summary>
		private T Create<T>() where T : FsmStateAction, new()
		{
			T action = new T();
			action.Fsm = new Fsm();
			action.Reset();
			actions.Add(action);
			return action;
		}

		private CB_HasRewardedVideo HasRewardedVideo()
		{
			CB_HasRewardedVideo action = Create<CB_HasRewardedVideo>();
			action.successEvent = new FsmEvent("success");
			action.failEvent = new FsmEvent("fail");
			return action;
		}

		private CB_ShowInterstitial Interstitial()
		{
			CB_ShowInterstitial action = Create<CB_ShowInterstitial>();
			action.didFailToLoadInterstitialEvent = new FsmEvent("fail");
			action.didDisplayInterstitialEvent = new FsmEvent("display");
			action.didClickInterstitialEvent = new FsmEvent("click");
			action.didCloseInterstitialEvent = new FsmEvent("close");
			action.didDismissInterstitialEvent = new FsmEvent("dismiss");
			return action;
		}

		private CB_ShowMoreApps MoreApps()
		{
			CB_ShowMoreApps action = Create<CB_ShowMoreApps>();
			action.didFailToLoadMoreAppsEvent = new FsmEvent("fail");
			action.didDisplayMoreAppsEvent = new FsmEvent("display");
			action.didClickMoreAppsEvent = new FsmEvent("click");
			action.didCloseMoreAppsEvent = new FsmEvent("close");
			action.didDismissMoreAppsEvent = new FsmEvent("dismiss");
			return action;
		}

		private CB_ShowRewardedVideo RewardedVideo()
		{
			CB_ShowRewardedVideo action = Create<CB_ShowRewardedVideo>();
			action.didCompleteRewardedVideoEvent = new FsmEvent("complete");
			action.didFailToLoadRewardedVideoEvent = new FsmEvent("fail");
			action.didDisplayRewardedVideoEvent = new FsmEvent("display");
			action.didClickRewardedVideoEvent = new FsmEvent("click");
			action.didCloseRewardedVideoEvent = new FsmEvent("close");
			action.didDismissRewardedVideoEvent = new FsmEvent("dismiss");
			return action;
		}

		private static List<string> Sent(FsmStateAction action)
		{
			List<string> names = new List<string>();
			foreach (FsmEvent sent in action.Fsm.SentEvents) {
				names.Add(sent.Name);
			}
			return names;
		}
	}
}
