/*
 * Shows a Chartboost rewarded video at a chosen location and forwards the SDK's six rewarded-video
 * callbacks to the PlayMaker FSM as events. OnEnter maps the inspector flags to a CBLocation,
 * subscribes the six handlers to the static Chartboost events, and then requests the video. Each
 * handler logs what happened, sends its own event and finishes the action. OnExit and Reset detach
 * all six handlers, so later videos do not drive this state.
 */
using UnityEngine;
using ChartboostSDK;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Chartboost Mobile Ad")]
	public class CB_ShowRewardedVideo : FsmStateAction
	{
		/// <summary>
		/// OnEnter ignores this flag, so Default is used only when all the other flags are false.
		/// </summary>
		[Tooltip("If not one selected, Default location - just select one")]
		public bool LocationDefault;
		public bool LocationStartup;
		public bool LocationHomeScreen;
		public bool LocationMainMenu;
		public bool LocationGameScreen;
		public bool LocationAchievements;
		public bool LocationQuests;
		public bool LocationPause;
		public bool LocationLevelStart;
		public bool LocationLevelComplete;
		public bool LocationTurnComplete;
		public bool LocationIAPStore;
		public bool LocationItemStore;
		public bool LocationGameOver;
		public bool LocationLeaderBoard;
		public bool LocationSettings;
		public bool LocationQuit;
		
		/// <summary>
		/// Each event is sent by the handler of the same-named callback. The completion event
		/// carries no reward amount.
		/// </summary>
		public FsmEvent didCompleteRewardedVideoEvent;
		public FsmEvent didFailToLoadRewardedVideoEvent;
		public FsmEvent didDisplayRewardedVideoEvent;
		public FsmEvent didClickRewardedVideoEvent;
		public FsmEvent didCloseRewardedVideoEvent;
		public FsmEvent didDismissRewardedVideoEvent;
		
		/// <summary>
		/// Persists across entries. When OnEnter finds no non-default flag, this keeps its Default
		/// value from construction or Reset.
		/// </summary>
		private CBLocation location = CBLocation.Default;
		
		/// <summary>
		/// Clears the flags, re-selects LocationDefault, and unsubscribes the handlers.
		/// Unsubscribing handlers that were never added is a no-op.
		/// </summary>
		public override void Reset()
		{
			ResetAllBool();
			LocationDefault = true;
			
			location = CBLocation.Default;
			
			ResetDelegate();
		}
		
		private void ResetAllBool()
		{
			LocationDefault = false;
			LocationStartup = false;
			LocationHomeScreen = false;
			LocationMainMenu = false;
			LocationGameScreen = false;
			LocationAchievements = false;
			LocationQuests = false;
			LocationPause = false;
			LocationLevelStart = false;
			LocationLevelComplete = false;
			LocationTurnComplete = false;
			LocationIAPStore = false;
			LocationItemStore = false;
			LocationGameOver = false;
			LocationLeaderBoard = false;
			LocationSettings = false;
			LocationQuit = false;
		}
		
		public override void OnEnter()
		{
			// The first true flag in this order is chosen. For example, with LocationLevelStart
			// and LocationGameOver both set, LevelStart is used.
			if (LocationStartup) {
				location = CBLocation.Startup;
			} else if (LocationHomeScreen) {
				location = CBLocation.HomeScreen;
			} else if (LocationMainMenu) {
				location = CBLocation.MainMenu;
			} else if (LocationGameScreen) {
				location = CBLocation.GameScreen;
			} else if (LocationAchievements) {
				location = CBLocation.Achievements;
			} else if (LocationQuests) {
				location = CBLocation.Quests;
			} else if (LocationPause) {
				location = CBLocation.Pause;
			} else if (LocationLevelStart) {
				location = CBLocation.LevelStart;
			} else if (LocationLevelComplete) {
				location = CBLocation.LevelComplete;
			} else if (LocationTurnComplete) {
				location = CBLocation.TurnComplete;
			} else if (LocationIAPStore) {
				location = CBLocation.IAPStore;
			} else if (LocationItemStore) {
				location = CBLocation.ItemStore;
			} else if (LocationGameOver) {
				location = CBLocation.GameOver;
			} else if (LocationLeaderBoard) {
				location = CBLocation.LeaderBoard;
			} else if (LocationSettings) {
				location = CBLocation.Settings;
			} else if (LocationQuit) {
				location = CBLocation.Quit;
			}
			
			// Handlers are added before the request, so a callback raised during showRewardedVideo
			// is delivered.
			SetDelegate();
			Chartboost.showRewardedVideo(location);
		}

		/// <summary>
		/// Runs after a handler's event moves the FSM out of this state, and stops the static
		/// events from calling this action.
		/// </summary>
		public override void OnExit()
		{
			ResetDelegate();
		}

		/// <summary>
		/// Removes the same six delegates that SetDelegate adds. A missed one would keep firing
		/// into this action.
		/// </summary>
		private void ResetDelegate()
		{
			Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
			Chartboost.didFailToLoadRewardedVideo -= didFailToLoadRewardedVideo;
			Chartboost.didDisplayRewardedVideo -= didDisplayRewardedVideo;
			Chartboost.didClickRewardedVideo -= didClickRewardedVideo;
			Chartboost.didCloseRewardedVideo -= didCloseRewardedVideo;
			Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
		}

		/// <summary>
		/// Called only from OnEnter, and it adds one subscription per event on each call.
		/// </summary>
		private void SetDelegate()
		{
			Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
			Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
			Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
			Chartboost.didClickRewardedVideo += didClickRewardedVideo;
			Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
			Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
		}

		/// <summary>
		/// The reward amount is only logged. The FSM gets just didCompleteRewardedVideoEvent, so
		/// any reward value must be obtained some other way.
		/// </summary>
		private void didCompleteRewardedVideo(CBLocation location, int reward)
		{
			Debug.Log(string.Format("didCompleteRewardedVideo: reward {0} at location {1}", reward, location));
			Fsm.Event(didCompleteRewardedVideoEvent);
			Finish();
		}
		
		private void didDisplayRewardedVideo(CBLocation location)
		{
			Debug.Log("didDisplayRewardedVideo: " + location);
			Fsm.Event(didDisplayRewardedVideoEvent);
			Finish();
		}

		/// <summary>
		/// The impression error is logged but not passed on. Only didFailToLoadRewardedVideoEvent
		/// reaches the FSM.
		/// </summary>
		private void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
		{
			Debug.Log(string.Format("didFailToLoadRewardedVideo: {0} at location {1}", error, location));
			Fsm.Event(didFailToLoadRewardedVideoEvent);
			Finish();
		}
		
		private void didClickRewardedVideo(CBLocation location)
		{
			Debug.Log(string.Format("didClickRewardedVideo: " + location));
			Fsm.Event(didClickRewardedVideoEvent);
			Finish();
		}

		private void didCloseRewardedVideo(CBLocation location)
		{
			Debug.Log(string.Format("didCloseRewardedVideo: " + location));
			Fsm.Event(didCloseRewardedVideoEvent);
			Finish();
		}

		/// <summary>
		/// Follows the same pattern as the other handlers: log, send the event, then Finish.
		/// </summary>
		private void didDismissRewardedVideo(CBLocation location)
		{
			Debug.Log(string.Format("didDismissRewardedVideo: " + location));
			Fsm.Event(didDismissRewardedVideoEvent);
			Finish();
		}

	}
}
