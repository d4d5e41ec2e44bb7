/*
 * Shows Chartboost's more-apps page at a chosen location and reports the SDK's more-apps callbacks
 * to the PlayMaker FSM as events. On entry, the inspector flags are resolved to a CBLocation, five
 * handlers are added to the static Chartboost events, and the page is requested. Each handler
 * logs, sends its event and finishes the action. Leaving the state or resetting the action
 * unsubscribes the handlers again.
 */
using UnityEngine;
using ChartboostSDK;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Chartboost Mobile Ad")]
	public class CB_ShowMoreApps : FsmStateAction
	{
		/// <summary>
		/// LocationDefault is never tested in OnEnter. It only documents the fallback used when no
		/// other flag is set.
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
		/// Sent one-to-one by the handlers below. The callback's location, and for failures the
		/// error, appear only in the log.
		/// </summary>
		public FsmEvent didFailToLoadMoreAppsEvent;
		public FsmEvent didDisplayMoreAppsEvent;
		public FsmEvent didClickMoreAppsEvent;
		public FsmEvent didCloseMoreAppsEvent;
		public FsmEvent didDismissMoreAppsEvent;
		
		/// <summary>
		/// Unchanged by OnEnter when every non-default flag is false, so in that case Default from
		/// construction or Reset is used.
		/// </summary>
		private CBLocation location = CBLocation.Default;

		/// <summary>
		/// Also drops any handler subscriptions; subtracting an absent delegate does nothing.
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
			// The first true flag in this fixed order wins. For example, with both LocationPause
			// and LocationSettings set, Pause is used.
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
			
			// Subscription comes first so that a callback fired during showMoreApps is not lost.
			SetDelegate();
			Chartboost.showMoreApps(location);
		}

		/// <summary>
		/// Without this, the static Chartboost events would keep calling this action after its
		/// state was left.
		/// </summary>
		public override void OnExit()
		{
			ResetDelegate();
		}

		/// <summary>
		/// Must remove exactly the delegates that SetDelegate adds. Anything left attached keeps
		/// firing into this action for later more-apps callbacks.
		/// </summary>
		private void ResetDelegate()
		{
			Chartboost.didFailToLoadMoreApps -= didFailToLoadMoreApps;
			Chartboost.didDisplayMoreApps -= didDisplayMoreApps;
			Chartboost.didClickMoreApps -= didClickMoreApps;
			Chartboost.didCloseMoreApps -= didCloseMoreApps;
			Chartboost.didDismissMoreApps -= didDismissMoreApps;
		}

		private void SetDelegate()
		{
			Chartboost.didFailToLoadMoreApps += didFailToLoadMoreApps;
			Chartboost.didDisplayMoreApps += didDisplayMoreApps;
			Chartboost.didClickMoreApps += didClickMoreApps;
			Chartboost.didCloseMoreApps += didCloseMoreApps;
			Chartboost.didDismissMoreApps += didDismissMoreApps;
		}

		/// <summary>
		/// Sends the failure event and finishes the action. The impression error itself is only
		/// logged.
		/// </summary>
		private void didFailToLoadMoreApps(CBLocation location, CBImpressionError error)
		{
			Debug.Log(string.Format("didFailToLoadMoreApps: {0} at location {1}", error, location));
			Fsm.Event(didFailToLoadMoreAppsEvent);
			Finish();
		}
		
		/// <summary>
		/// Like the other handlers, this sends its event first and then calls Finish. The result is
		/// the same whether or not the event is mapped to a transition.
		/// </summary>
		private void didDisplayMoreApps(CBLocation location)
		{
			Debug.Log("didDisplayMoreApps: " + location);
			Fsm.Event(didDisplayMoreAppsEvent);
			Finish();
		}
		
		private void didClickMoreApps(CBLocation location)
		{
			Debug.Log(string.Format("didClickMoreApps: " + location));
			Fsm.Event(didClickMoreAppsEvent);
			Finish();
		}

		private void didCloseMoreApps(CBLocation location)
		{
			Debug.Log(string.Format("didCloseMoreApps: " + location));
			Fsm.Event(didCloseMoreAppsEvent);
			Finish();
		}
		
		private void didDismissMoreApps(CBLocation location)
		{
			Debug.Log(string.Format("didDismissMoreApps: " + location));
			Fsm.Event(didDismissMoreAppsEvent);
			Finish();
		}
	}
}
