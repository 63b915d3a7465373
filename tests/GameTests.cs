/*
 * Drives the whole game through a built GameScene and the EngineHost frame loop, checking what a
 * player would see: the home screen, running, jumping, dashing, level recycling, collisions,
 * pause, continue, game over, gifts and parallax. Each test acts through scene.Do with names such
 * as "tap", "up" or "pause", advances time with RunFrame or RunSeconds, then asserts. Get reads
 * services and models from the scene's injection binder, so a test changes the same instances the
 * game uses. Tests run one at a time because every test resets the static EngineHost, PlayerPrefs
 * and Random.
 */
using System.Collections.Generic;
using ALVIMEX.BounceIsland;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the game does, played through the example's scene as GameRoot joins it.
/// </summary>
public class GameTests
{
	private GameScene scene;

	/// <summary>
	/// Resets the host, saved prefs and random seed before building the scene, so no test sees
	/// another's objects or saved record, and random choices repeat from run to run.
	/// </summary>
	public GameTests()
	{
		EngineHost.Clear ();
		PlayerPrefs.DeleteAll ();
		UnityEngine.Random.InitState (1);
		scene = new GameScene ();
	}

	/// <summary>
	/// The binder hands back its one bound instance, so a change made through it reaches the
	/// running game.
	/// </summary>
	private T Get<T>()
	{
		return scene.root.context.injectionBinder.GetInstance<T> ();
	}

	private Player Player { get { return scene.player; } }

	/// <summary>
	/// activeInHierarchy also counts the HUD as hidden when a parent is inactive, not only its own
	/// object.
	/// </summary>
	private bool HudShown { get { return scene.gameView.canvasGroup.gameObject.activeInHierarchy; } }

	private void RunUntil(UIState state)
	{
		// The cap of 1200 frames makes a state that never comes fail the assertion below instead
		// of looping forever.
		for (int i = 0; i < 1200 && scene.uiState.State != state; i++) {
			EngineHost.RunFrame ();
		}
		Assert.Equal (state, scene.uiState.State);
	}

	/// <summary>
	/// Runs into the start block's floor obstacle.
	/// </summary>
	private void RunIntoObstacle()
	{
		// With no jump after the starting tap, the player meets the obstacle and the game waits on
		// the continue screen.
		scene.Do ("tap");
		RunUntil (UIState.CONTINUE);
	}

	[Fact]
	public void Start_JoinsEverythingAndWaitsAtHome()
	{
		Assert.NotNull (scene.gameView.GetComponent<GameMediator> ());
		Assert.NotNull (scene.continueView.GetComponent<ContinueMediator> ());
		Assert.NotNull (scene.gameOverView.GetComponent<GameOverMediator> ());
		Assert.Equal (UIState.MAINMENU, scene.uiState.State);
		Assert.False (scene.gameService.IsRunning);
		Assert.False (HudShown || scene.continueView.gameObject.activeSelf || scene.gameOverView.gameObject.activeSelf);
		Assert.True (Player.anim.GetBool ("IsIdle"));
		Assert.Equal (new Vector3 (-6, -4.5f, 0), Player.transform.position);
		EngineHost.RunSeconds (1);
		// Still at the start a second later: nothing moves before the first tap.
		Assert.Equal (new Vector3 (-6, -4.5f, 0), Player.transform.position);
	}

	[Fact]
	public void Run_TapStartsAndHudShowsTheFlooredCappedDistance()
	{
		scene.Do ("tap");
		Assert.Equal (UIState.GAME, scene.uiState.State);
		Assert.True (HudShown);
		Assert.Equal ("0", scene.gameView.points.text);
		EngineHost.RunSeconds (2);
		// The HUD shows the traveled distance floored to an int, and the camera sits 5 units ahead
		// of the player.
		Assert.Equal (Mathf.FloorToInt (Player.TraveledDistance ()).ToString (), scene.gameView.points.text);
		Assert.Equal (Player.transform.position.x + 5, scene.gameCamera.transform.position.x, 3);

		// At 12.8 past the start x of -6, the distance floors to "12"; far past the cap the HUD
		// shows "99999".
		Player.transform.position = new Vector3 (-6 + 12.8f, -4.5f, 0);
		EngineHost.RunFrame ();
		Assert.Equal ("12", scene.gameView.points.text);
		Player.transform.position = new Vector3 (200000, -4.5f, 0);
		EngineHost.RunFrame ();
		Assert.Equal ("99999", scene.gameView.points.text);
	}

	[Fact]
	public void Camera_HoldsStillUntilThePlayerPassesTheThreshold()
	{
		scene.Do ("tap");
		float x = scene.gameCamera.transform.position.x;
		// With the threshold 2 ahead, the camera holds still at 0.2 s; by 0.6 s the player has
		// passed it and the camera follows at player x + 5.
		scene.gameCamera.FollowXThreshold = x + 2;
		EngineHost.RunSeconds (0.2f);
		Assert.Equal (x, scene.gameCamera.transform.position.x);
		EngineHost.RunSeconds (0.4f);
		Assert.Equal (Player.transform.position.x + 5, scene.gameCamera.transform.position.x, 3);
	}

	[Fact]
	public void Jump_ArcsUpAndBackWhileTheShadowShrinks()
	{
		scene.Do ("tap");
		// The first tap starts the run, the second jumps.
		scene.Do ("tap");
		Assert.True (Player.IsJumping);
		// The shadow is the first child of the player's second child; its x scale shrinks as the
		// player rises.
		Transform shadow = Player.transform.GetChild (1).GetChild (0);
		float top = float.MinValue, smallest = float.MaxValue;
		for (int i = 0; i < 30; i++) {
			EngineHost.RunFrame ();
			top = Mathf.Max (top, Player.transform.position.y);
			smallest = System.Math.Min (smallest, shadow.localScale.x);
		}
		// The peak is about 2 above the ground lane at -4.5, and within 30 frames the jump has
		// ended back on that lane.
		Assert.Equal (-2.5f, top, 1);
		Assert.True (smallest < 0.1f);
		Assert.False (Player.IsJumping);
		Assert.Equal (-4.5f, Player.transform.position.y);
	}

	[Fact]
	public void Dash_SwipesMoveBetweenTheLanesAndStopAtTheBounds()
	{
		scene.Do ("tap");
		// "up" dashes to the top lane at 4.5 and flips both children to a y scale of -1; "down"
		// restores scale 1 on the ground lane.
		scene.Do ("up");
		EngineHost.RunSeconds (0.5f);
		Assert.Equal (4.5f, Player.transform.position.y);
		Assert.Equal (DashDirection.TOP, Player.Direction);
		Assert.Equal (-1, Player.transform.GetChild (0).localScale.y);
		Assert.Equal (-1, Player.transform.GetChild (1).localScale.y);
		scene.Do ("down");
		EngineHost.RunSeconds (0.5f);
		Assert.Equal (-4.5f, Player.transform.position.y);
		Assert.Equal (1, Player.transform.GetChild (0).localScale.y);
	}

	[Fact]
	public void JumpAndDash_EachIsRefusedWhileTheOtherGoesOn()
	{
		scene.Do ("tap");
		scene.Do ("up");
		// A tap during the dash starts no jump, and once the dash is over, a jump under way
		// refuses the "down" dash.
		scene.Do ("tap");
		Assert.False (Player.IsJumping);
		EngineHost.RunSeconds (0.5f);
		scene.Do ("tap");
		scene.Do ("down");
		Assert.False (Player.IsDashing);
	}

	[Fact]
	public void Level_BlocksSitOnTheScreenEdgesAndAreRecycledPastTheThreshold()
	{
		LevelBlock first = scene.levelService.FirstBlock;
		// The block's lanes lie on the screen edges at y -5 and 5.
		Assert.Equal (-5, first.BottomLanePosition.y);
		Assert.Equal (5, first.TopLanePosition.y);
		// The fourth lane object sits on the ceiling 14 past the start x of -6, at x 8, with its
		// pivot flipped.
		var onCeiling = first.GetComponentsInChildren<LaneObject> ()[3];
		Assert.Equal (new Vector3 (-6 + 14, 5, 0), onCeiling.transform.position);
		Assert.Equal (-1, onCeiling.pivot.localScale.y);
		Assert.Equal (39, scene.levelService.LevelThreshold);

		int reached = 0;
		Get<PlayerReachedEndOfBlocksSignal> ().AddListener (() => reached++);
		var seen = new HashSet<LevelBlock> ();
		Player.IsInvincible = true;
		Player.Speed = 60;
		scene.Do ("tap");
		EngineHost.RunSeconds (0.75f);
		// Crossing the threshold of 39 raises the signal once, moves the first block to x 24 and
		// pushes the threshold 30 further, to 69.
		Assert.Equal (1, reached);
		Assert.Equal (24, scene.levelService.FirstBlock.transform.position.x);
		Assert.Equal (69, scene.levelService.LevelThreshold);
		for (int i = 0; i < 12; i++) {
			EngineHost.RunSeconds (0.5f);
			seen.Add (scene.levelService.FirstBlock);
			Assert.True (scene.levelService.LevelThreshold > Player.transform.position.x);
		}
		// Each 30-unit step past x 9 raises one signal, so reached equals floor((x - 9) / 30); the
		// first comes at x 39.
		Assert.Equal (Mathf.FloorToInt ((Player.transform.position.x - 9) / 30), reached);
		// Fewer distinct first blocks were sampled than signals raised, as recycled blocks come
		// back.
		Assert.True (seen.Count < reached);
	}

	[Fact]
	public void Pool_ReusesAFreeBlockAndShowsItsHiddenObjectsAgain()
	{
		// A pool built on the second prefab hands out a copy, not the prefab itself.
		var pool = new AssetPool (scene.blockPrefabs [1]);
		var block = pool.GetItem ().GetGO ().GetComponent<LevelBlock> ();
		block.transform.position = new Vector3 (100, 0, 0);
		var mover = block.GetComponentsInChildren<MovingLaneObject> ()[0].transform;
		var slider = block.GetComponentsInChildren<HorizontalMoveObject> ()[0].transform;
		// Both movers get a z of 1 so the test can check their motion leaves z alone.
		mover.localPosition += new Vector3 (0, 0, 1);
		slider.localPosition += new Vector3 (0, 0, 1);
		float sliderFrom = slider.localPosition.x;
		block.SetupLevelBlock (scene.gameCamera.cam);
		Assert.True (block.gameObject.activeSelf);
		Assert.NotSame (scene.blockPrefabs [1], block.gameObject);

		Vector3 moverAt = mover.position, sliderAt = slider.position;
		EngineHost.RunSeconds (0.5f);
		Assert.NotEqual (moverAt.y, mover.position.y);
		Assert.NotEqual (sliderAt.x, slider.position.x);
		// The mover stays within ±4 of its block in y while both keep z at 1.
		Assert.InRange (mover.localPosition.y, -4f, 4f);
		Assert.Equal (1, mover.localPosition.z);
		Assert.Equal (1, slider.localPosition.z);

		block.SetLaneObjectsVisibility (false);
		// Hidden lane objects drop out, as GetComponentsInChildren skips inactive objects by
		// default.
		Assert.Empty (block.GetComponentsInChildren<LaneObject> ());
		pool.Recycle (block);
		Assert.False (block.gameObject.activeSelf);
		// The free block comes back from the pool with all 6 lane objects shown again.
		Assert.Same (block, pool.GetItem ());
		Assert.Equal (6, block.GetComponentsInChildren<LaneObject> ().Length);
		block.SetupLevelBlock (scene.gameCamera.cam);
		EngineHost.RunSeconds (0.5f);
		Assert.InRange (slider.localPosition.x, sliderFrom, sliderFrom + 6);
		// With the recycled block taken, the pool makes a new one.
		Assert.NotSame (block, pool.GetItem ());
	}

	[Fact]
	public void Collisions_StarsTriggersRecordAndObstacles()
	{
		var triggers = new List<LevelSignalTypes> ();
		Get<LevelTriggerSignal> ().AddListener (triggers.Add);
		Get<PlayerModel> ().Record = 10;
		scene.Do ("tap");
		Assert.True (scene.recordView.gameObject.activeSelf);
		// A record of 10 puts the record marker at x 4, 10 past the start x of -6.
		Assert.Equal (4, scene.recordView.transform.position.x);

		EngineHost.RunSeconds (2.2f);
		// Within 2.2 s the player passes one tutorial trigger, picks up 2 stars, and breaks the
		// record marker with its "Break" animation and sound.
		Assert.Equal (new[] { LevelSignalTypes.TUTORIAL_JUMP }, triggers);
		Assert.Equal (2, Get<PlayerModel> ().Stars);
		Assert.False (scene.levelService.FirstBlock.GetComponentsInChildren<LaneObject> (true)[0].gameObject.activeSelf);
		Assert.Equal (Animator.StringToHash ("Break"), scene.recordView.animator.GetCurrentAnimatorStateInfo (0).shortNameHash);
		Assert.Equal ("Break", scene.audioService.source.played [0].name);

		// Then the run hits the obstacle: the game stops and the HUD hides.
		EngineHost.RunSeconds (3);
		Assert.Equal (UIState.CONTINUE, scene.uiState.State);
		Assert.False (scene.gameService.IsRunning);
		Assert.False (HudShown);
	}

	[Fact]
	public void Collisions_ObstaclesDoNotKillWhileInvincible()
	{
		Player.IsInvincible = true;
		scene.Do ("tap");
		EngineHost.RunSeconds (6);
		Assert.Equal (UIState.GAME, scene.uiState.State);
		Assert.Equal (2, Get<PlayerModel> ().Stars);
	}

	[Fact]
	public void Pause_FadesThePanelInResumesAndGoesHome()
	{
		scene.Do ("tap");
		// Do returns whether the action was taken: resume is refused until the pause panel has
		// faded in to alpha 1.
		Assert.True (scene.Do ("pause"));
		Assert.False (scene.gameService.IsRunning);
		Assert.False (scene.Do ("resume"));
		EngineHost.RunSeconds (0.5f);
		Assert.Equal (1, scene.gameView.pausePanel.alpha);
		Assert.True (scene.Do ("resume"));
		Assert.True (scene.gameService.IsRunning);
		EngineHost.RunSeconds (0.5f);
		Assert.Equal (0, scene.gameView.pausePanel.alpha);

		scene.Do ("pause");
		EngineHost.RunSeconds (0.5f);
		// Home from pause returns to the menu, and a later tap starts a new run.
		Assert.True (scene.Do ("home"));
		Assert.Equal (UIState.MAINMENU, scene.uiState.State);
		Assert.False (HudShown);
		scene.Do ("tap");
		Assert.True (scene.gameService.IsRunning);
	}

	[Fact]
	public void Continue_CountdownAdExpiryReplayAndHome()
	{
		RunIntoObstacle ();
		Assert.Equal ("2", scene.continueView.starsText.text);
		Assert.Equal ("10", scene.continueView.continuePriceText.text);
		Assert.Equal (Get<PlayerModel> ().Points.ToString (), scene.continueView.scoreText.text);
		float fill = scene.continueView.loadingBar.fillAmount;
		EngineHost.RunSeconds (1.5f);
		// The bar gains 0.5 in 1.5 s, a third per second, so the countdown lasts 3 s; hence the
		// 3.1 s waits for game over.
		Assert.Equal (fill + 0.5f, scene.continueView.loadingBar.fillAmount, 2);

		// With 2 stars against a price of 10, buying is refused, and calling OnBuyContinue
		// directly changes neither state nor stars.
		Assert.False (scene.Do ("buy"));
		scene.continueView.OnBuyContinue ();
		Assert.Equal (UIState.CONTINUE, scene.uiState.State);
		Assert.Equal (2, Get<PlayerModel> ().Stars);

		fill = scene.continueView.loadingBar.fillAmount;
		// The bar stands still while the ad plays; once the ad closes after RewardedAd.duration, 1
		// s, the run resumes.
		scene.Do ("ad");
		EngineHost.RunSeconds (0.5f);
		Assert.Equal (fill, scene.continueView.loadingBar.fillAmount);
		EngineHost.RunSeconds (0.5f);
		Assert.Equal (UIState.GAME, scene.uiState.State);
		Assert.True (scene.gameService.IsRunning && HudShown);

		RunUntil (UIState.CONTINUE);
		EngineHost.RunSeconds (3.1f);
		Assert.Equal (UIState.GAMEOVER, scene.uiState.State);

		// Replay works from game over and from the continue screen.
		scene.Do ("replay");
		Assert.Equal (UIState.GAME, scene.uiState.State);
		RunUntil (UIState.CONTINUE);
		scene.Do ("replay");
		Assert.Equal (UIState.GAME, scene.uiState.State);
		RunUntil (UIState.CONTINUE);
		scene.Do ("home");
		Assert.Equal (UIState.MAINMENU, scene.uiState.State);
	}

	[Fact]
	public void Continue_BuyingSpendsTheStarsAndClearsTheBlock()
	{
		Get<PlayerModel> ().Stars = 20;
		RunIntoObstacle ();
		Assert.True (scene.Do ("buy"));
		// 20 stars plus the 2 picked up, less the price of 10, leave 12; buying also hides every
		// lane object of the current block.
		Assert.Equal (12, Get<PlayerModel> ().Stars);
		Assert.Empty (scene.levelService.FirstBlock.GetComponentsInChildren<LaneObject> ());
		EngineHost.RunSeconds (1);
		Assert.Equal (UIState.GAME, scene.uiState.State);
	}

	[Fact]
	public void GameOver_KeepsAndReportsANewRecordOnly()
	{
		RunIntoObstacle ();
		EngineHost.RunSeconds (3.1f);
		int points = Get<PlayerModel> ().Points;
		// The first game over beats the empty record: the new-record label shows and the points go
		// to the leaderboard once.
		Assert.True (scene.gameOverView.newRecordLabel.gameObject.activeSelf);
		Assert.False (scene.gameOverView.scoreLabel.gameObject.activeSelf);
		Assert.Equal (points.ToString (), scene.gameOverView.points.text);
		Assert.Equal (new List<long> { points }, Social.reported [GooglePlay.leaderboard_best_score]);
		Assert.True (scene.Do ("leaderboard"));

		// Clearing the host but not PlayerPrefs rebuilds the scene with the saved record, so the
		// next run shows no new record and reports nothing.
		EngineHost.Clear ();
		scene = new GameScene ();
		Assert.Equal (points, Get<PlayerModel> ().Record);
		RunIntoObstacle ();
		EngineHost.RunSeconds (3.1f);
		Assert.True (scene.gameOverView.scoreLabel.gameObject.activeSelf);
		Assert.False (scene.gameOverView.newRecordLabel.gameObject.activeSelf);
		Assert.False (Social.reported.ContainsKey (GooglePlay.leaderboard_best_score));
		scene.Do ("home");
		Assert.Equal (UIState.MAINMENU, scene.uiState.State);
	}

	[Fact]
	public void GameOver_GiftGivesItsPrizeOncePerOffer()
	{
		// A chance of 1 always offers the gift; its prize, one of 5, 10 or 20 stars, adds to the 2
		// picked up.
		Get<EconomyService> ().GiftChance = 1;
		RunIntoObstacle ();
		EngineHost.RunSeconds (3.1f);
		Assert.True (scene.Do ("gift"));
		int prize = Get<PlayerModel> ().Stars - 2;
		Assert.Contains (prize, new[] { 5, 10, 20 });
		Assert.Equal ("+" + prize, scene.gameOverView.giftText.text);
		Assert.Equal ("Prize", scene.audioService.source.played [0].name);
		// The gift is taken once; its label fades in and rises to y 100 within 1 s, then fades out
		// by 2 s.
		Assert.False (scene.Do ("gift"));
		EngineHost.RunSeconds (1);
		Assert.Equal (1, scene.gameOverView.giftPrize.alpha, 1);
		Assert.Equal (100, scene.gameOverView.giftPrize.transform.localPosition.y, 0);
		EngineHost.RunSeconds (1);
		Assert.Equal (0, scene.gameOverView.giftPrize.alpha, 1);

		Get<EconomyService> ().GiftChance = 0;
		scene.Do ("replay");
		RunUntil (UIState.GAMEOVER);
		Assert.False (scene.Do ("gift"));
	}

	[Fact]
	public void Parallax_LayersFollowTheCameraAtTheirSpeedAndTileAgain()
	{
		Transform sky = scene.parallaxService.container.GetChild (0), hills = scene.parallaxService.container.GetChild (1);
		float start = scene.gameCamera.transform.position.x;
		scene.Do ("tap");
		EngineHost.RunSeconds (2);
		float travel = scene.gameCamera.transform.position.x - start;
		// The sky moves with the camera and the hills at half its travel.
		Assert.Equal (start + travel, sky.position.x, 3);
		Assert.Equal (start + travel / 2, hills.position.x, 3);
		Assert.Equal (-20, hills.GetChild (0).localPosition.x);

		Player.IsInvincible = true;
		EngineHost.RunSeconds (7);
		// After more running the hill tiles have shifted on by 20, the first to 0 and the fourth
		// to 60.
		Assert.Equal (0, hills.GetChild (0).localPosition.x);
		Assert.Equal (60, hills.GetChild (3).localPosition.x);

		scene.Do ("pause");
		EngineHost.RunSeconds (0.5f);
		scene.Do ("home");
		// Going home leaves the container holding the two layers.
		Assert.Equal (2, scene.parallaxService.container.childCount);
	}
}
