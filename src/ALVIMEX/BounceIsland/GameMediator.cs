/*
 * Keeps the in-game HUD in step with the game. Game start, over and continue signals show or hide
 * the HUD canvas group, and the view's pause, continue and home signals become paused-state and
 * quit signals with pause panel fades. Each frame, the player's travelled distance becomes the
 * points shown. Listeners added in OnRegister are removed in OnRemove, so the two lists must be
 * kept matching.
 */
using UnityEngine;
using ALVIMEX.BounceIsland;
using strange.extensions.mediation.impl;
using DG.Tweening;

namespace ALVIMEX.BounceIsland
{
	public class GameMediator : Mediator
	{		
		public const float MAX_POINTS = 99999;

		[Inject]
		public GameView view {get;set;}

		[Inject]
		public GameStartedSignal gameStartedSignal { get; set; }

		[Inject]
		public GameOverSignal gameOverSignal { get; set; }

		[Inject]
		public ContinueGameSignal continueGame { get; set; }

		[Inject]
		public GameService gameService { get; set; }

		[Inject]
		public PlayerModel playerModel {get;set;}

		[Inject]
		public GamePausedSignal gamePausedSignal { get; set; }

		[Inject]
		public QuitHomeSignal quitHomeSignal { get; set; }

		public override void OnRegister()
		{
			this.gameStartedSignal.AddListener(this.OnGameStarted);
			this.gameOverSignal.AddListener(this.OnGameOver);
			this.continueGame.AddListener(this.OnGameContinue);

			this.view.onPauseSignal.AddListener (this.OnGamePaused);
			this.view.onContinueSignal.AddListener (this.OnGameUnpaused);
			this.view.onHomeSignal.AddListener (this.OnGoHome);
		}

		public override void OnRemove()
		{
			this.gameStartedSignal.RemoveListener(this.OnGameStarted);
			this.gameOverSignal.RemoveListener(this.OnGameOver);
			this.continueGame.RemoveListener(this.OnGameContinue);

			this.view.onPauseSignal.RemoveListener (this.OnGamePaused);
			this.view.onContinueSignal.RemoveListener (this.OnGameUnpaused);
			this.view.onHomeSignal.RemoveListener (this.OnGoHome);
		}

		public void OnGameContinue()
		{
			this.view.canvasGroup.gameObject.SetActive (true);
		}

		public void OnGamePaused()
		{
			this.gamePausedSignal.Dispatch (true);
			// SetUpdate(true) runs the fade on unscaled time, so it still plays when the time
			// scale is zero. The panel accepts input only once it is fully shown.
			view.pausePanel.DOFade (1f, 0.5f).SetUpdate(true).OnComplete(() => {
				view.pausePanel.interactable = true;
				view.pausePanel.blocksRaycasts = true;			
			});
		}

		public void OnGameUnpaused()
		{
			this.gamePausedSignal.Dispatch (false);
			// Input is cut before the fade-out starts, so the fading panel cannot be clicked.
			view.pausePanel.interactable = false;
			view.pausePanel.blocksRaycasts = false;

			view.pausePanel.DOFade (0f, 0.5f).SetUpdate(true);
		}

		public void OnGoHome()
		{
			this.gamePausedSignal.Dispatch (false);

			view.pausePanel.interactable = false;
			view.pausePanel.blocksRaycasts = false;
			view.pausePanel.alpha = 0f;

			view.canvasGroup.gameObject.SetActive (false);
			this.quitHomeSignal.Dispatch ();
		}

		public void OnGameStarted()
		{
			this.view.points.text = "0";
			view.canvasGroup.gameObject.SetActive (true);
		}

		public void OnGameOver()
		{
			view.canvasGroup.gameObject.SetActive (false);
		}

		public void OnPointsUpdated(int value)
		{
			this.view.points.text = value.ToString ();
		}

		public void Update()
		{
			if (!this.gameService.IsRunning) {
				return;
			}

			float p = this.gameService.Player.TraveledDistance ();
			// Distance is clamped to 0..MAX_POINTS and then floored, e.g. 123.9 becomes 123 and a
			// negative distance gives 0.
			p = Mathf.Clamp(p, 0, MAX_POINTS);
			int score = (int)Mathf.Floor (p);

			// The model and the label are written only when the whole-number score changes, not
			// every frame.
			if (score != this.playerModel.Points) {			
				this.playerModel.Points = score;
				this.OnPointsUpdated (score);
			}
		}
	}
}
