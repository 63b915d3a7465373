/*
 * Wires the continue panel's buttons and its timeout to the game's signals and services when the
 * view registers, and unhooks the same delegates on removal. Each switch to the CONTINUE state
 * refills the panel's score, stars and price, enables buying only when the stars cover the price,
 * and restarts the countdown. A paid or watched continue dispatches ContinueGameSignal, which
 * GameService answers by resuming the run.
 */
using strange.extensions.mediation.impl;
using sdkbox;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// The continue offer: buy with stars or watch an ad to go on, else game over when the
	/// countdown ends.
	/// </summary>
	public class ContinueMediator : Mediator
	{
		[Inject]
		public ContinueView view { get; set; }

		[Inject]
		public UIStateChangeSignal stateChangeSignal { get; set; }

		[Inject]
		public ContinueGameSignal continueGameSignal { get; set; }

		[Inject]
		public ReplayGameSignal replayGameSignal { get; set; }

		[Inject]
		public MainMenuSignal mainMenuSignal { get; set; }

		[Inject]
		public PlayerModel playerModel { get; set; }

		[Inject]
		public ShopModel shopModel { get; set; }

		[Inject]
		public EconomyService economy { get; set; }

		[Inject]
		public GameService gameService { get; set; }

		public override void OnRegister ()
		{
			view.replyButtonClicked.AddListener (replayGameSignal.Dispatch);
			view.homeButtonClicked.AddListener (mainMenuSignal.Dispatch);
			view.buyContinueClicked.AddListener (OnBuyContinue);
			view.watchAdClicked.AddListener (OnWatchAd);
			view.onTimeExpired.AddListener (gameService.GameOver);
			stateChangeSignal.AddListener (StateChanged);
		}

		/// <summary>
		/// Removes exactly the delegates added in OnRegister, so the singleton signals stop calling
		/// this mediator once it is gone.
		/// </summary>
		public override void OnRemove ()
		{
			view.replyButtonClicked.RemoveListener (replayGameSignal.Dispatch);
			view.homeButtonClicked.RemoveListener (mainMenuSignal.Dispatch);
			view.buyContinueClicked.RemoveListener (OnBuyContinue);
			view.watchAdClicked.RemoveListener (OnWatchAd);
			view.onTimeExpired.RemoveListener (gameService.GameOver);
			stateChangeSignal.RemoveListener (StateChanged);
		}

		public void StateChanged(UIState state)
		{
			if (state != UIState.CONTINUE) {
				return;
			}
			view.scoreText.text = playerModel.Points.ToString ();
			view.starsText.text = playerModel.Stars.ToString ();
			view.continuePriceText.text = shopModel.ContinuePrice.ToString ();
			// This is set only on entering CONTINUE; OnBuyContinue still checks PayContinue, so
			// stars cannot go below the price even if the button is stale.
			view.buyContinueButton.interactable = economy.CanPayContinue ();
			view.ResetTime ();
		}

		public void OnBuyContinue()
		{
			if (economy.PayContinue ()) {
				continueGameSignal.Dispatch ();
			}
		}

		/// <summary>
		/// The countdown holds while the ad plays.
		/// </summary>
		public void OnWatchAd()
		{
			// IsPaused is cleared in the callback whatever the outcome, so a skipped ad resumes
			// the countdown, and only a watched ad continues the run.
			view.IsPaused = true;
			RewardedAd.Show (watched => {
				view.IsPaused = false;
				if (watched) {
					continueGameSignal.Dispatch ();
				}
			});
		}
	}
}
