/*
 * Drives the run through UIStateService's states: main menu, game, continue offer and game over.
 * Launch subscribes the handlers to the singleton signals and goes home. Each frame, Update turns
 * input into starting a run, a jump or a dash, and while IsRunning is set it steps the player,
 * then the camera, then the parallax. A death stops the run and opens the continue offer; a
 * continue clears the current block and resumes, while an expired offer ends in GameOver, which
 * stores a beaten record.
 */
using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Runs the game: reads the input each frame, steps the player, the camera and the parallax
	/// while a run goes on, and answers the game's signals.
	/// </summary>
	public class GameService : MonoBehaviour
	{
		[Inject]
		public Player Player { get; set; }
		[Inject]
		public GameCamera gameCamera { get; set; }
		[Inject]
		public LevelService levelService { get; set; }
		[Inject]
		public ParallaxService parallaxService { get; set; }
		[Inject]
		public InputService inputService { get; set; }
		[Inject]
		public UIStateService uiState { get; set; }
		[Inject]
		public PlayerModel playerModel { get; set; }
		[Inject]
		public EconomyService economy { get; set; }
		[Inject]
		public AchievementService achievementService { get; set; }
		[Inject]
		public GameStartedSignal gameStartedSignal { get; set; }
		[Inject]
		public GameOverSignal gameOverSignal { get; set; }
		[Inject]
		public ContinueGameSignal continueGameSignal { get; set; }
		[Inject]
		public GamePausedSignal gamePausedSignal { get; set; }
		[Inject]
		public QuitHomeSignal quitHomeSignal { get; set; }
		[Inject]
		public ReplayGameSignal replayGameSignal { get; set; }
		[Inject]
		public MainMenuSignal mainMenuSignal { get; set; }
		[Inject]
		public RecordUpdatedSignal recordUpdatedSignal { get; set; }
		[Inject]
		public PlayerDiedSignal playerDiedSignal { get; set; }
		[Inject]
		public PlayerCollectedStarSignal collectedStarSignal { get; set; }

		/// <summary>
		/// False on the menu, while paused and after a death; only when it is true does Update step
		/// the world or accept jumps and swipes.
		/// </summary>
		public bool IsRunning { get; private set; }

		/// <summary>
		/// Listens to the game's signals and goes home.
		/// </summary>
		public void Launch()
		{
			mainMenuSignal.AddListener (GoHome);
			quitHomeSignal.AddListener (GoHome);
			replayGameSignal.AddListener (StartGame);
			gamePausedSignal.AddListener (OnGamePaused);
			playerDiedSignal.AddListener (OnPlayerDied);
			continueGameSignal.AddListener (OnContinueGame);
			collectedStarSignal.AddListener (OnStarCollected);
			// The dispatch comes after the listeners are added, so it reaches GoHome through the
			// listener registered above.
			mainMenuSignal.Dispatch ();
		}

		void Update()
		{
			inputService.ReadInput ();
			// The branches are exclusive, so a menu tap starts a run without also jumping; because
			// StartGame sets IsRunning, the new run steps in that same frame.
			if (uiState.State == UIState.MAINMENU && inputService.IsTap) {
				StartGame ();
			} else if (IsRunning && inputService.IsTap) {
				Player.Jump ();
			} else if (IsRunning && inputService.IsSwipe) {
				Player.SetDashing (true, inputService.SwipeDirection);
			}

			if (!IsRunning) {
				return;
			}
			// Each running frame moves the player first, then the camera, then the parallax.
			Player.Step (Time.deltaTime);
			gameCamera.Move ();
			parallaxService.Move ();
		}

		public void GoHome()
		{
			IsRunning = false;
			// Even going home rebuilds the level, so the menu shows a fresh start block with the
			// player placed on it.
			PlacePlayer ();
			gameCamera.IsFollowing = false;
			Player.SetMoving (false);
			parallaxService.Init ();
			uiState.ChangeState (UIState.MAINMENU);
		}

		public void StartGame()
		{
			PlacePlayer ();
			Player.CalculateBounds ();
			gameCamera.IsFollowing = true;
			parallaxService.InitPositions ();
			playerModel.Points = 0;
			Player.SetMoving (true);
			IsRunning = true;
			// Points are reset before GameStartedSignal and the switch to GAME, so listeners see
			// 0.
			gameStartedSignal.Dispatch ();
			uiState.ChangeState (UIState.GAME);
		}

		/// <summary>
		/// Builds the level anew and puts the player at its start on the floor lane, with the
		/// camera on it.
		/// </summary>
		private void PlacePlayer()
		{
			levelService.BuildLevel ();
			// With boundsOffset 0.5, a bottom lane point at y -4 puts the start at y -3.5.
			Player.StartPosition = levelService.FirstBlock.BottomLanePosition + new Vector3 (0, Player.boundsOffset, 0);
			Player.SetToStart ();
			gameCamera.SetFollow (Player.transform);
			gameCamera.ForceFollow ();
		}

		private void OnGamePaused(bool isPaused)
		{
			// Pausing only clears IsRunning; input is still read, but taps and swipes do nothing
			// unless the state is MAINMENU.
			IsRunning = !isPaused;
		}

		private void OnPlayerDied()
		{
			IsRunning = false;
			gameOverSignal.Dispatch ();
			uiState.ChangeState (UIState.CONTINUE);
		}

		private void OnContinueGame()
		{
			// Hides the lane objects in the block under the player, so the resumed run starts
			// without them.
			levelService.ClearBlockAt (Player.transform.position.x);
			IsRunning = true;
			uiState.ChangeState (UIState.GAME);
		}

		/// <summary>
		/// The continue offer ran out: the run's points meet the record.
		/// </summary>
		public void GameOver()
		{
			uiState.ChangeState (UIState.GAMEOVER);
			// The points go out while the old record is still stored; for example, 120 points
			// against a record of 100 dispatches 120, then stores 120 and reports it. Equal points
			// don't replace the record.
			recordUpdatedSignal.Dispatch (playerModel.Points);
			if (playerModel.Points > playerModel.Record) {
				playerModel.Record = playerModel.Points;
				achievementService.ReportRecord (playerModel.Record);
			}
		}

		private void OnStarCollected(GameObject star)
		{
			// The collected star object is hidden and one star is added to the stored count.
			star.SetActive (false);
			economy.GivePrize (1);
		}
	}
}
