/*
 * Fills in the game-over screen and handles its buttons. A record update picks between the plain
 * score label and the new-record label, and replay, home and leaderboard presses go out as signals
 * or service calls. On entering the game-over state, the economy service decides whether a gift
 * button appears. Pressing the gift grants a random prize from the shop model and plays a short
 * rise-and-fade animation.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using sdkbox;
using ALVIMEX.BounceIsland;
using DG.Tweening;

namespace ALVIMEX.BounceIsland
{
	public class GameOverMediator : Mediator
	{
		[Inject]
		public GameOverView view { get; private set; }

		[Inject]
		public UIStateService uiState {get;set;}

		[Inject]
		public ReplayGameSignal replayGameSignal {get;set;}

		[Inject]
		public RecordUpdatedSignal recordUpdatedSignal { get;set; }

		[Inject]
		public PlayerModel playerModel {get;set;}

		[Inject]
		public MainMenuSignal mainMenuSignal {get;set;}

		[Inject]
		public AchievementService achievementService { get;set; }

		[Inject]
		public ShopModel shopModel {get;set;}

		[Inject]
		public UIStateChangeSignal stateChangeSignal {get;set;}

		[Inject]
		public AudioService audio {get;set;}

		[Inject]
		public EconomyService economy {get;set;}

		public override void OnRegister ()
		{
			view.replyButtonClicked.AddListener (this.OnReplyButtonPressed);
			view.homeButtonClicked.AddListener(this.OnHomeButtonPressed);
			view.leaderboardsButtonClicked.AddListener (this.OnLeaderboardPressed);
			this.recordUpdatedSignal.AddListener (OnRecordUpdated);

			view.giftClicked.AddListener (OnGiftPressed);
			stateChangeSignal.AddListener (StateChanged);
		}

		public override void OnRemove ()
		{
			view.replyButtonClicked.RemoveListener (this.OnReplyButtonPressed);
			view.homeButtonClicked.RemoveListener (this.OnHomeButtonPressed);
			view.leaderboardsButtonClicked.RemoveListener (this.OnLeaderboardPressed);
			view.giftClicked.RemoveListener (OnGiftPressed);

			this.recordUpdatedSignal.RemoveListener (OnRecordUpdated);
			stateChangeSignal.RemoveListener (StateChanged);
		}

		public void OnRecordUpdated (int record)
		{
			// Only a strictly higher value counts: with Record 120, a record of 150 shows the
			// new-record label and 150 as points, while 120 shows the score label and
			// playerModel.Points.
			bool hasNewRecord = record > playerModel.Record;

			view.scoreLabel.gameObject.SetActive (!hasNewRecord);
			view.newRecordLabel.gameObject.SetActive (hasNewRecord);

			view.points.text = hasNewRecord ? record.ToString () : playerModel.Points.ToString ();
			view.record.text = playerModel.Record.ToString();
		}

		public void OnReplyButtonPressed ()
		{
			this.replayGameSignal.Dispatch();
		}

		public void OnHomeButtonPressed()
		{
			this.mainMenuSignal.Dispatch ();
		}

		public void OnLeaderboardPressed()
		{
			achievementService.OpenLeaderboard ();
		}

		public void StateChanged(UIState state)
		{
			// Other state changes are ignored, so the gift check runs each time the game-over
			// state is entered.
			if (state != UIState.GAMEOVER) {
				return;
			}
			UpdateGift ();
		}

		public void UpdateGift()
		{
			bool showGift = economy.ShouldGiveGift ();
			view.giftButton.gameObject.SetActive (showGift);

			if (!showGift) {
				return;
			}
		}

		public void OnGiftPressed()
		{
			int prize = shopModel.GetRandomGiftPrize (); 
			economy.GivePrize (prize);

			// The prize's anchored y is reset to 0 first, so each animation starts from the same
			// height even after earlier moves.
			Vector2 p = view.giftPrize.transform.GetComponent<RectTransform> ().anchoredPosition;
			p.y = 0;
			view.giftPrize.transform.GetComponent<RectTransform> ().anchoredPosition = p;

			view.giftText.text = "+"+prize.ToString ();
			// Two yoyo loops fade the prize to full alpha over one second and back to its starting
			// alpha over the next, while it rises to a local y of 100.
			view.giftPrize.DOFade (1, 1f).SetLoops (2, LoopType.Yoyo);
			view.giftPrize.transform.DOLocalMoveY (100, 1f);
			view.giftButton.gameObject.SetActive (false);
			audio.PlayFX ("Prize");
		}
	}
}
