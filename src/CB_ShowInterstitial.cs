/*
 * Shows a Chartboost interstitial at a chosen location and turns the SDK's interstitial callbacks
 * into PlayMaker FSM events. OnEnter resolves the location from the inspector flags, subscribes
 * five handlers to the static Chartboost events, and then requests the ad. Whichever handler runs
 * sends its mapped event and calls Finish. OnExit and Reset remove all five subscriptions, so ads
 * shown later from elsewhere no longer reach this action.
 */
using UnityEngine;
using ChartboostSDK;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Chartboost Mobile Ad")]
	public class CB_ShowInterstitial : FsmStateAction
	{
		/// <summary>
		/// OnEnter's chain never tests LocationDefault. Default is used only as the fallback when
		/// every other flag is false.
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
		/// Each event is sent by the handler for the Chartboost callback of the same name, and an
		/// event left unassigned yields no transition for that outcome.
		/// </summary>
		public FsmEvent didFailToLoadInterstitialEvent;
		public FsmEvent didDisplayInterstitialEvent;
		public FsmEvent didClickInterstitialEvent;
		public FsmEvent didCloseInterstitialEvent;
		public FsmEvent didDismissInterstitialEvent;
		
		/// <summary>
		/// This field persists across entries. If no non-default flag is set, OnEnter does not
		/// touch it, so it remains Default from construction or Reset.
		/// </summary>
		private CBLocation location = CBLocation.Default;

		/// <summary>
		/// Besides restoring the flags, this unsubscribes the handlers. Removing a delegate that
		/// was never added is a no-op in C#, so this works even before any OnEnter.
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
			// Testing starts at LocationStartup. For example, with LocationDefault and
			// LocationQuit both set, Quit is used, because Default is never checked here.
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
			
			// Handlers are attached before the request, so a callback raised while
			// showInterstitial runs still reaches this action.
			SetDelegate();
			Chartboost.showInterstitial(location);
		}

		/// <summary>
		/// Runs when a sent event moves the FSM out of this state. It detaches the handlers, so the
		/// static events stop calling into this action.
		/// </summary>
		public override void OnExit()
		{
			ResetDelegate();
		}

		/// <summary>
		/// The Chartboost events are static, so subscriptions would outlive this state. This is the
		/// only place in the class that removes them, on exit and on Reset.
		/// </summary>
		private void ResetDelegate()
		{
			Chartboost.didFailToLoadInterstitial -= didFailToLoadInterstitial;
			Chartboost.didDisplayInterstitial -= didDisplayInterstitial;
			Chartboost.didClickInterstitial -= didClickInterstitial;
			Chartboost.didCloseInterstitial -= didCloseInterstitial;
			Chartboost.didDismissInterstitial -= didDismissInterstitial;
		}

		/// <summary>
		/// Each call adds one more subscription per event. OnEnter is the only caller, and
		/// ResetDelegate is its counterpart.
		/// </summary>
		private void SetDelegate()
		{
			Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
			Chartboost.didDisplayInterstitial += didDisplayInterstitial;
			Chartboost.didClickInterstitial += didClickInterstitial;
			Chartboost.didCloseInterstitial += didCloseInterstitial;
			Chartboost.didDismissInterstitial += didDismissInterstitial;
		}
		
		/// <summary>
		/// All five handlers share one pattern: log the callback, send the matching FSM event, then
		/// mark the action finished.
		/// </summary>
		private void didDisplayInterstitial(CBLocation location)
		{
			Debug.Log("didDisplayInterstitial: " + location);
			Fsm.Event(didDisplayInterstitialEvent);
			Finish();
		}

		/// <summary>
		/// The impression error is only written to the log. The FSM receives just
		/// didFailToLoadInterstitialEvent and has no access to the error value.
		/// </summary>
		private void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
		{
			Debug.Log(string.Format("didFailToLoadInterstitial: {0} at location {1}", error, location));
			Fsm.Event(didFailToLoadInterstitialEvent);
			Finish();
		}
		
		private void didClickInterstitial(CBLocation location)
		{
			Debug.Log(string.Format("didClickInterstitial: " + location));
			Fsm.Event(didClickInterstitialEvent);
			Finish();
		}

		private void didCloseInterstitial(CBLocation location)
		{
			Debug.Log(string.Format("didCloseInterstitial: " + location));
			Fsm.Event(didCloseInterstitialEvent);
			Finish();
		}
		
		private void didDismissInterstitial(CBLocation location)
		{
			Debug.Log(string.Format("didDismissInterstitial: " + location));
			Fsm.Event(didDismissInterstitialEvent);
			Finish();
		}
	}
}
