// The engine's part: builds the scene that the engine would load, runs its frames and turns the
// player's actions into input and button presses.
using System;
using System.Collections.Generic;
using System.Reflection;
using ALVIMEX.BounceIsland;
using ALVIMEX.Utils;
using SmartLocalization.Editor;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a handle on every built component, so Do can call the views' handlers directly and
/// Describe can read their state without searching the hierarchy.
/// </summary>
public class GameScene
{
	public GameRoot root;
	public GameCamera gameCamera;
	public Player player;
	public GameService gameService;
	public LevelService levelService;
	public ParallaxService parallaxService;
	public AudioService audioService;
	public UIStateService uiState;
	public GameView gameView;
	public ContinueView continueView;
	public GameOverView gameOverView;
	public RecordView recordView;
	/// <summary>
	/// Index 0 is the start block: LevelService.BuildLevel always opens the level from pools[0],
	/// then draws later blocks from every pool, so the start block can appear again further on.
	/// </summary>
	public GameObject[] blockPrefabs;

	/// <summary>
	/// Builds the scene inactive, so that every part is set before it awakes, then loads it and
	/// runs its first frame.
	/// </summary>
	public GameScene()
	{
		var game = new GameObject ("Game");
		game.SetActive (false);
		root = game.AddComponent<GameRoot> ();
		Transform t = game.transform;

		// Child always sets z to 0, so the camera's z of -10 is set afterwards to keep it off the
		// plane that every other object sits on.
		var camera = Child (t, "Camera", -1, 0);
		camera.transform.localPosition = new Vector3 (-1, 0, -10);
		gameCamera = camera.AddComponent<GameCamera> ();
		gameCamera.cam = camera.AddComponent<Camera> ();
		gameCamera.OffsetX = 5;
		gameCamera.FollowXThreshold = -1;

		BuildPlayer (t);
		// The order of these two prefabs matters, because LevelService treats the first as the
		// level's opening block.
		blockPrefabs = new[] { BuildBlock ("StartBlock", true), BuildBlock ("Block", false) };

		// This x holds only until the first BuildLevel, which moves the marker to the stored
		// record's distance and hides it while Record is 0.
		var record = Child (t, "Record", -100, 0);
		record.tag = "Record";
		record.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 10);
		recordView = record.AddComponent<RecordView> ();
		recordView.animator = record.AddComponent<Animator> ();

		// BuildLevel places the first block at this object's position; since Game sits at the
		// origin, the level starts at world x -6.
		var level = Child (t, "Level", -6, 0);
		levelService = level.AddComponent<LevelService> ();
		levelService.blockPrefabs = blockPrefabs;
		levelService.recordView = recordView;

		var parallax = Child (t, "Parallax");
		parallaxService = parallax.AddComponent<ParallaxService> ();
		parallaxService.container = parallax.transform;
		// Sky is one tile 20 wide; Hills is two tiles 10 wide at x 0 and 10, so both layers span
		// 20 units.
		parallaxService.layers = new List<ParallaxLayer> {
			new ParallaxLayer { layer = Layer (parallax.transform, "Sky", 1, 20, 10).transform, speed = 0 },
			new ParallaxLayer { layer = Layer (parallax.transform, "Hills", 2, 10, 3).transform, speed = 15 }
		};

		var audio = Child (t, "Audio");
		audioService = audio.AddComponent<AudioService> ();
		audioService.source = audio.AddComponent<AudioSource> ();
		// AudioService.PlayFX matches clips by name, so only "Prize" and "Break" make a sound and
		// any other name plays nothing.
		audioService.clips = new[] { new AudioClip ("Prize"), new AudioClip ("Break") };

		// BuildViews must run first, because the continue and game-over panels it creates are
		// handed to UIStateService just below.
		BuildViews (t);
		var services = Child (t, "Services");
		gameService = services.AddComponent<GameService> ();
		uiState = services.AddComponent<UIStateService> ();
		uiState.continuePanel = continueView.gameObject;
		uiState.gameOverPanel = gameOverView.gameObject;

		// GameContext.MapBindings binds these root fields by value when GameRoot.Awake creates the
		// context, so every field is filled before the root is activated.
		root.gameCamera = gameCamera;
		root.player = player;
		root.gameService = gameService;
		root.levelService = levelService;
		root.parallaxService = parallaxService;
		root.audioService = audioService;
		root.uiStateService = uiState;

		game.SetActive (true);
		// This first frame lets Start methods run, such as LevelService subscribing to
		// PlayerReachedEndOfBlocksSignal, before Do performs any action.
		EngineHost.RunFrame ();
	}

	private void BuildPlayer(Transform parent)
	{
		var go = Child (parent, "Player");
		go.tag = "Player";
		go.AddComponent<BoxCollider2D> ().size = new Vector2 (0.9f, 0.9f);
		player = go.AddComponent<Player> ();
		player.anim = go.AddComponent<Animator> ();
		// The curve rises from 0 at t=0 to 1 at t=0.5 and falls back to 0 at t=1.
		player.jumpCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 1), new Keyframe (1, 0));
		player.DashSpeed = 20;
		// GameService.PlacePlayer adds this to the bottom lane's y to set the start position.
		player.boundsOffset = 0.5f;

		var body = Child (go.transform, "Pivot");
		body.AddComponent<Renderer> ();
		var shadowPivot = Child (go.transform, "ShadowPivot");
		var shadow = Child (shadowPivot.transform, "Shadow");
		shadow.AddComponent<Renderer> ().size = new Vector3 (1, 0.2f, 0);
		// These fields are non-public, so they are written through reflection by name; a name that
		// matches no field makes GetField return null, and the SetValue call then throws.
		Set (player, "skin", body);
		Set (player, "bodyPivot", body.transform);
		Set (player, "shadowPivot", shadowPivot.transform);
		Set (player, "shadowTransform", shadow.transform);
		Set (player, "dustParticles", Child (go.transform, "Dust").AddComponent<ParticleSystem> ());
	}

	/// <summary>
	/// A level-block prefab, 30 units long, with a floor and a ceiling lane and what stands on them.
	/// </summary>
	private GameObject BuildBlock(string name, bool isStart)
	{
		// The block stays inactive because it serves only as the template for LevelService's
		// pools.
		var block = new GameObject (name);
		block.SetActive (false);
		block.AddComponent<LevelBlock> ();
		// Both lanes start at the block's origin and are named after their enum value, for example
		// "BOTTOM" and "TOP".
		Transform floor = Lane (block.transform, LevelLanePosition.BOTTOM);
		Transform ceiling = Lane (block.transform, LevelLanePosition.TOP);

		// Offsets are horizontal distances along the 30-unit lanes, so every item here falls
		// inside the block.
		if (isStart) {
			var trigger = Child (block.transform, "TutorialTrigger", 3, 0);
			trigger.tag = "Level";
			trigger.AddComponent<BoxCollider2D> ().size = new Vector2 (0.5f, 10);
			trigger.AddComponent<LevelSignalTrigger> ().signalType = LevelSignalTypes.TUTORIAL_JUMP;
			OnLane (floor, "Star", 6);
			OnLane (floor, "Star", 8);
			OnLane (ceiling, "Star", 14);
			OnLane (floor, "Obstacle", 24);
			OnLane (ceiling, "Obstacle", 27);
		} else {
			OnLane (ceiling, "Obstacle", 4);
			OnLane (floor, "Obstacle", 8);
			OnLane (ceiling, "Star", 12);
			OnLane (floor, "Star", 14);
			OnLane (ceiling, "Obstacle", 20);
			OnLane (floor, "Obstacle", 24);

			// The moving rock and the slider are direct children of the block rather than lane
			// objects, so their x comes from Child's position and not from a horizontalOffset.
			var mover = Child (block.transform, "MovingRock", 16, 0);
			mover.tag = "Obstacle";
			mover.AddComponent<BoxCollider2D> ();
			var moving = mover.AddComponent<MovingLaneObject> ();
			moving.isMoving = true;
			moving.moveOffset = 0.8f;
			moving.moveTime = 1f;
			moving.randomizeOffset = true;
			moving.pivot = Child (mover.transform, "Pivot").transform;

			var slider = Child (block.transform, "Slider", 2, 0);
			slider.tag = "Obstacle";
			slider.AddComponent<BoxCollider2D> ();
			var sliding = slider.AddComponent<HorizontalMoveObject> ();
			sliding.moveDistance = 6;
			sliding.moveTime = 2;
			sliding.pivot = Child (slider.transform, "Pivot").transform;
		}

		// Every block gets the bush and the flag, whether it is the start block or not.
		Child (block.transform, "Bush", 10, -4.5f).AddComponent<RandomDisable> ();
		var flag = Child (block.transform, "Flag", 18, -4);
		var waving = flag.AddComponent<RandomizeAnimationTime> ();
		waving.anim = flag.AddComponent<Animator> ();
		waving.animationName = "Wave";
		return block;
	}

	private static Transform Lane(Transform block, LevelLanePosition position)
	{
		var lane = Child (block, position.ToString (), 0, 0).AddComponent<LevelLane> ();
		lane.screenPosition = position;
		// 30 matches the block length, so an offset such as 27 still lies within the lane.
		lane.length = 30;
		return lane.transform;
	}

	private static void OnLane(Transform lane, string tag, float offset)
	{
		var go = Child (lane, tag);
		go.tag = tag;
		// Stars get a 0.8 by 2 box and every other tag a 1 by 2.4 box; for example, "Obstacle"
		// gives (1, 2.4).
		go.AddComponent<BoxCollider2D> ().size = new Vector2 (tag == "Star" ? 0.8f : 1f, tag == "Star" ? 2f : 2.4f);
		var laneObject = go.AddComponent<LaneObject> ();
		laneObject.horizontalOffset = offset;
		laneObject.pivot = Child (go.transform, "Pivot").transform;
		if (tag == "Obstacle") {
			// Only the obstacle's child pivot spins, so the collider on the parent keeps its
			// orientation.
			laneObject.pivot.gameObject.AddComponent<RotateZ> ().rotateSpeed = new Vector3 (0, 0, -5);
		}
	}

	private static GameObject Layer(Transform parent, string name, int tiles, float width, float height)
	{
		var layer = Child (parent, name);
		for (int i = 0; i < tiles; i++) {
			// Tile i sits at i * width; for Hills (width 10) that gives tile 0 at x 0 and tile 1
			// at x 10.
			Child (layer.transform, name + i, i * width, 0).AddComponent<Renderer> ().size = new Vector3 (width, height, 0);
		}
		return layer;
	}

	private void BuildViews(Transform parent)
	{
		// isUI gives these objects a RectTransform, which the RectTransform casts further down
		// depend on.
		var hud = Child (parent, "HUD", 0, 0, true);
		var canvas = Child (hud.transform, "HUDCanvas", 0, 0, true);
		// The HUD canvas starts inactive; Do and Describe read its activeInHierarchy to tell
		// whether the HUD is showing.
		canvas.SetActive (false);
		gameView = hud.AddComponent<GameView> ();
		gameView.canvasGroup = canvas.AddComponent<CanvasGroup> ();
		gameView.points = Label (canvas.transform, "Points");
		var pause = Child (canvas.transform, "PausePanel", 0, 0, true);
		gameView.pausePanel = pause.AddComponent<CanvasGroup> ();
		// The pause panel starts hidden and non-interactable; Do treats interactable as "paused",
		// and Describe lists the panel only while alpha is above 0.
		gameView.pausePanel.alpha = 0;
		gameView.pausePanel.interactable = false;
		gameView.pausePanel.blocksRaycasts = false;
		Label (pause.transform, "Title", "PAUSED");

		var continuePanel = Child (parent, "Continue", 0, 0, true);
		continueView = continuePanel.AddComponent<ContinueView> ();
		Label (continuePanel.transform, "Title", "CONTINUE");
		continueView.continuePriceText = Label (continuePanel.transform, "Price");
		continueView.starsText = Label (continuePanel.transform, "Stars");
		continueView.scoreText = Label (continuePanel.transform, "Score");
		continueView.loadingBar = Child (continuePanel.transform, "Bar", 0, 0, true).AddComponent<Image> ();
		continueView.buyContinueButton = Child (continuePanel.transform, "Buy", 0, 0, true).AddComponent<Button> ();
		continueView.watchAdButon = Child (continuePanel.transform, "WatchAd", 0, 0, true).AddComponent<Button> ();

		var gameOver = Child (parent, "GameOver", 0, 0, true);
		gameOverView = gameOver.AddComponent<GameOverView> ();
		var prize = Child (gameOver.transform, "GiftPrize", 0, 0, true);
		gameOverView.giftPrize = prize.AddComponent<CanvasGroup> ();
		gameOverView.giftPrize.alpha = 0;
		gameOverView.giftText = Label (prize.transform, "GiftText");
		// These casts succeed only because Child and Label create the objects with isUI true.
		gameOverView.giftButton = (RectTransform)Child (gameOver.transform, "GiftButton", 0, 0, true).transform;
		gameOverView.giftIcon = (RectTransform)Child (gameOverView.giftButton, "GiftIcon", 0, 0, true).transform;
		gameOverView.scoreLabel = (RectTransform)Label (gameOver.transform, "ScoreLabel", "SCORE").transform;
		gameOverView.newRecordLabel = (RectTransform)Label (gameOver.transform, "NewRecordLabel", "NEW_RECORD").transform;
		gameOverView.record = Label (gameOver.transform, "Record");
		gameOverView.points = Label (gameOver.transform, "Points");
	}

	private static Text Label(Transform parent, string name, string localizedKey = null)
	{
		var go = Child (parent, name, 0, 0, true);
		var text = go.AddComponent<Text> ();
		if (localizedKey != null) {
			// LocalizedText is added only when a key is given; plain labels keep whatever text
			// their view writes.
			go.AddComponent<LocalizedText> ().localizedKey = localizedKey;
		}
		return text;
	}

	/// <summary>
	/// z is always 0. Activating the child does not wake it while its parent is still inactive, as
	/// is the case for everything built under Game before activation.
	/// </summary>
	private static GameObject Child(Transform parent, string name, float x = 0, float y = 0, bool isUI = false)
	{
		var go = isUI ? new GameObject (name, typeof(RectTransform)) : new GameObject (name);
		go.SetActive (false);
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, y, 0);
		go.SetActive (true);
		return go;
	}

	private static void Set(object target, string field, object value)
	{
		target.GetType ().GetField (field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue (target, value);
	}

	/// <summary>
	/// Carries out one of the player's actions; false when it can't be done on this screen.
	/// </summary>
	public bool Do(string line)
	{
		// Removing empty entries lets spaced-out input such as "  wait   2 " parse as ["wait",
		// "2"]; a blank line yields no words and returns false.
		string[] words = line.Trim ().Split (' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) {
			return false;
		}
		Vector3 centre = new Vector3 (Screen.width / 2f, Screen.height / 2f, 0);
		// The screen's state is read once before the switch; the chosen action then runs frames
		// that can change it.
		bool gameOver = gameOverView.gameObject.activeSelf;
		bool offer = continueView.gameObject.activeSelf;
		bool paused = gameView.pausePanel.interactable;
		switch (words [0]) {
		case "tap":
			return Touch (centre, centre);
		case "up":
			// The 200-pixel move exceeds InputService's 50-pixel SwipeDistance, so "up" is a TOP
			// swipe and "down" a BOTTOM swipe; "tap" moves zero pixels and counts as a tap only if
			// released within TapTime.
			return Touch (centre, centre + new Vector3 (0, 200, 0));
		case "down":
			return Touch (centre, centre - new Vector3 (0, 200, 0));
		case "wait":
			float seconds;
			// Invariant culture makes "0.5" parse the same under any locale; a missing or
			// unparsable number returns false without running any frames.
			if (words.Length < 2 || !float.TryParse (words [1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) {
				return false;
			}
			EngineHost.RunSeconds (seconds);
			return true;
		case "pause":
			// Pausing needs the HUD to be showing and the game not already paused.
			return Press (gameView.canvasGroup.gameObject.activeInHierarchy && !paused, gameView.OnPausedPressed);
		case "resume":
			return Press (paused, gameView.OnContinue);
		case "home":
			// The panels are checked in this priority: the game-over panel wins over the continue
			// offer, which wins over the pause panel.
			return Press (gameOver || offer || paused, gameOver ? gameOverView.OnHomeButtonPressed : offer ? continueView.OnHomeButtonPressed : gameView.OnHomePressed);
		case "replay":
			return Press (gameOver || offer, gameOver ? gameOverView.OnReplyButtonPressed : continueView.OnReplyButtonPressed);
		case "buy":
			return Press (offer && continueView.buyContinueButton.interactable, continueView.OnBuyContinue);
		case "ad":
			// This is refused while an ad is already playing, because ContinueMediator.OnWatchAd
			// sets IsPaused until the ad's callback runs.
			return Press (offer && !continueView.IsPaused, continueView.OnWatchAd);
		case "gift":
			// The gift is available only on the game-over screen and only while its button object
			// is active.
			return Press (gameOver && gameOverView.giftButton.gameObject.activeSelf, gameOverView.OnGiftPressed);
		case "leaderboard":
			return Press (gameOver, gameOverView.OnLeaderboardsPressed);
		}
		return false;
	}

	/// <summary>
	/// Press and release fall in separate frames, so InputService.ReadInput sees the button going
	/// down in one frame and up in the next; this always returns true, even when the screen ignores
	/// the touch.
	/// </summary>
	private static bool Touch(Vector3 from, Vector3 to)
	{
		Input.Press (from);
		EngineHost.RunFrame ();
		Input.Release (to);
		EngineHost.RunFrame ();
		return true;
	}

	/// <summary>
	/// The handler is called directly instead of through a UI click, then one frame runs; the
	/// return value tells the caller whether the button was available.
	/// </summary>
	private static bool Press(bool canPress, Action button)
	{
		if (canPress) {
			button ();
			EngineHost.RunFrame ();
		}
		return canPress;
	}

	/// <summary>
	/// What the screen shows.
	/// </summary>
	public string Describe()
	{
		// PlayerModel is bound as a singleton, so this is the same instance that GameService and
		// the mediators update.
		var playerModel = root.context.injectionBinder.GetInstance<PlayerModel> ();
		Vector3 p = player.transform.position;
		// Dashing takes precedence over jumping, and only a player doing neither is reported by
		// lane.
		string lane = player.IsDashing ? "dashing" : player.IsJumping ? "jumping" : player.Direction == DashDirection.TOP ? "ceiling" : "floor";
		// While the HUD canvas is inactive, points show as "-".
		string hud = gameView.canvasGroup.gameObject.activeInHierarchy ? gameView.points.text : "-";
		string text = string.Format ("{0} | points {1} | player ({2:F2}, {3:F2}) {4} | stars {5} | record {6}",
			uiState.State, hud, p.x, p.y, lane, playerModel.Stars, playerModel.Record);
		if (gameView.pausePanel.alpha > 0) {
			text += string.Format ("\n  pause panel: {0} (alpha {1:F2})", Texts (gameView.pausePanel.transform), gameView.pausePanel.alpha);
		}
		if (continueView.gameObject.activeSelf) {
			text += string.Format ("\n  continue panel: {0} | bar {1:F2} | buy {2}{3}", Texts (continueView.transform),
				continueView.loadingBar.fillAmount, continueView.buyContinueButton.interactable ? "on" : "off", continueView.IsPaused ? " | ad playing" : "");
		}
		if (gameOverView.gameObject.activeSelf) {
			text += string.Format ("\n  game-over panel: {0} | gift button {1} | prize alpha {2:F2}", Texts (gameOverView.transform),
				gameOverView.giftButton.gameObject.activeSelf ? "shown" : "hidden", gameOverView.giftPrize.alpha);
		}
		return text;
	}

	private static string Texts(Transform panel)
	{
		var texts = new List<string> ();
		// GetComponentsInChildren without includeInactive skips labels on inactive objects, such
		// as a hidden gift prize.
		foreach (Text label in panel.GetComponentsInChildren<Text> ()) {
			texts.Add (label.name + " \"" + label.text + "\"");
		}
		return string.Join (", ", texts);
	}
}
