/*
 * Tests single parts on their own objects: a snapping scroll grid, encoded prefs, animator state
 * callbacks, localized text, random decorations and skin changes. Each test starts from a cleared
 * engine host and empty PlayerPrefs, builds just the objects it needs, and advances time through
 * EngineHost before checking results; two of them build a GameScene to reach the pause panel and
 * the player.
 */
using System.Collections.Generic;
using ALVIMEX.BounceIsland;
using ALVIMEX.Utils;
using SmartLocalization;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The parts that work on their own, through the real classes.
/// </summary>
public class PartsTests
{
	public PartsTests()
	{
		EngineHost.Clear ();
		PlayerPrefs.DeleteAll ();
	}

	private static RectTransform Ui(string name, Transform parent = null, float x = 0)
	{
		// Makes a UI object under parent at local x, so items can be laid out along the grid.
		var go = new GameObject (name, typeof(RectTransform));
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3 (x, 0, 0);
		return (RectTransform)go.transform;
	}

	[Fact]
	public void ScrollRectSnap_SnapsToTheNearestItemAndAFlickReturns()
	{
		var grid = Ui ("Grid");
		var items = new[] { Ui ("A", grid, 100), Ui ("B", grid, 300), Ui ("C", grid, 500) };
		var go = new GameObject ("Scroll");
		// The snap is added while inactive so its grid is set before it is enabled.
		go.SetActive (false);
		var snap = go.AddComponent<ScrollRectSnap> ();
		snap.grid = grid;
		go.SetActive (true);
		var snapped = new List<RectTransform> ();
		snap.onSnapElement.AddListener (snapped.Add);
		var pointer = new PointerEventData ();

		snap.OnBeginDrag (pointer);
		// Grid offsets that bring A, B or C to the first item's place are 0, -200 and -400; -250
		// is nearest -200, so B is picked and the grid eases to -200.
		grid.anchoredPosition = new Vector2 (-250, 0);
		EngineHost.RunSeconds (0.3f);
		snap.OnEndDrag (pointer);
		EngineHost.RunSeconds (1);
		Assert.Same (items [1], Assert.Single (snapped));
		Assert.Equal (-200, grid.anchoredPosition.x, 1);
		// The picked item is full size, the others scaled to 0.9.
		Assert.Equal (Vector3.one, items [1].localScale);
		Assert.Equal (new Vector3 (0.9f, 0.9f, 0.9f), items [0].localScale);

		snap.OnBeginDrag (pointer);
		grid.anchoredPosition = new Vector2 (-400, 0);
		// Released with no time passed, the drag to -400 reports B again rather than C.
		snap.OnEndDrag (pointer);
		Assert.Same (items [1], snapped [1]);

		snap.OnBeginDrag (pointer);
		grid.anchoredPosition = new Vector2 (-400.5f, 0);
		EngineHost.RunSeconds (0.3f);
		snap.OnEndDrag (pointer);
		// Right after this release the event count is still two.
		Assert.Equal (2, snapped.Count);

		snap.SnapToFirst ();
		snap.OnBeginDrag (pointer);
		// From the first item, a drag to +150, before the start, snaps back to A.
		grid.anchoredPosition = new Vector2 (150, 0);
		EngineHost.RunSeconds (0.3f);
		snap.OnEndDrag (pointer);
		Assert.Same (items [0], snapped [3]);
	}

	[Fact]
	public void SecurePrefs_StoresEncodedAndReadsBack()
	{
		// Values go under an encoded key, not the plain name, with stored text unlike the plain
		// value; missing keys return the given default.
		SecurePrefs.SetInt ("Record", 42);
		SecurePrefs.SetString ("Name", "Ana");
		Assert.False (PlayerPrefs.HasKey ("Record"));
		Assert.NotEqual ("42", PlayerPrefs.GetString (Encrypt.Encode ("Record")));
		Assert.Equal (42, SecurePrefs.GetInt ("Record"));
		Assert.Equal ("Ana", SecurePrefs.GetString ("Name", "none"));
		Assert.Equal (7, SecurePrefs.GetInt ("Stars", 7));
		Assert.Equal ("none", SecurePrefs.GetString ("Other", "none"));
	}

	[Fact]
	public void StateMachineBridge_CallsSubscribersOnEnterAndExit()
	{
		var go = new GameObject ("Animated");
		var animator = go.AddComponent<Animator> ();
		animator.behaviours.Add (ScriptableObject.CreateInstance<StateMachineBehaviourEvents> ());
		var bridge = go.AddComponent<StateMachineBehaviourBridge> ();
		bridge.Register ();
		var calls = new List<string> ();
		int run = Animator.StringToHash ("Run");
		System.Action entered = () => calls.Add ("enter");
		// A delegate subscribed twice is called once per entry, then the second listener; leaving
		// Run calls the exit listener, and after UnRegister nothing is called.
		bridge.Subscribe_OnEnter (run, entered);
		bridge.Subscribe_OnEnter (run, entered);
		bridge.Subscribe_OnEnter (run, () => calls.Add ("enter 2"));
		bridge.Subscribe_OnExit (run, () => calls.Add ("exit"));

		animator.Play ("Run");
		animator.Play ("Idle");
		Assert.Equal (new[] { "enter", "enter 2", "exit" }, calls);
		bridge.UnRegister ();
		animator.Play ("Run");
		Assert.Equal (3, calls.Count);
	}

	[Fact]
	public void LocalizedText_FollowsTheLanguage()
	{
		var scene = new GameScene ();
		scene.Do ("tap");
		EngineHost.RunFrame ();
		var title = scene.gameView.pausePanel.GetComponentsInChildren<UnityEngine.UI.Text> ()[0];
		Assert.Equal ("Paused", title.text);
		// Changing language updates the title at once, with no frame run between.
		LanguageManager.Instance.ChangeLanguage ("es");
		Assert.Equal ("Pausa", title.text);
		LanguageManager.Instance.ChangeLanguage ("en");
		Assert.Equal ("Paused", title.text);
	}

	[Fact]
	public void Decorations_DisableRandomlyStartAtRandomTimesAndRotate()
	{
		var kept = new GameObject ("Kept");
		var hidden = new GameObject ("Hidden");
		kept.SetActive (false);
		hidden.SetActive (false);
		// Chance 1 keeps the object and chance 0 disables it, as soon as it is activated.
		kept.AddComponent<RandomDisable> ().chance = 1;
		hidden.AddComponent<RandomDisable> ().chance = 0;
		kept.SetActive (true);
		hidden.SetActive (true);
		Assert.True (kept.activeSelf);
		Assert.False (hidden.activeSelf);

		var flag = new GameObject ("Flag");
		flag.SetActive (false);
		var random = flag.AddComponent<RandomizeAnimationTime> ();
		random.anim = flag.AddComponent<Animator> ();
		random.animationName = "Wave";
		flag.AddComponent<RotateZ> ().rotateSpeed = new Vector3 (0, 0, 10);
		flag.SetActive (true);
		Random.InitState (3);
		float expected = Random.value;
		// Reseeding after activation and matching Random.value shows the start time is drawn in
		// the first frames, not on activation.
		Random.InitState (3);
		EngineHost.RunSeconds (3 / 60f);
		AnimatorStateInfo state = random.anim.GetCurrentAnimatorStateInfo (0);
		Assert.Equal (Animator.StringToHash ("Wave"), state.shortNameHash);
		Assert.Equal (expected, state.normalizedTime);
		// 30 degrees after 3/60 s matches three steps of 10.
		Assert.Equal (30, flag.transform.eulerAngles.z, 3);
	}

	[Fact]
	public void SetNewSkin_ReplacesTheBodyAndRebindsTheAnimator()
	{
		var scene = new GameScene ();
		Player player = scene.player;
		Transform oldSkin = player.transform.GetChild (0);
		player.anim.Play ("Run");
		var skin = new GameObject ("Skin");
		// The new skin becomes the player's child named "Pivot" and the old one is detached; the
		// animator keeps its state for a frame, and its state hash reads 0 by 0.1 s.
		player.SetNewSkin (skin);
		EngineHost.RunFrame ();
		Assert.Same (player.transform, skin.transform.parent);
		Assert.Equal ("Pivot", skin.name);
		Assert.Null (oldSkin.parent);
		Assert.NotEqual (0, player.anim.GetCurrentAnimatorStateInfo (0).shortNameHash);
		EngineHost.RunSeconds (0.1f);
		Assert.Equal (0, player.anim.GetCurrentAnimatorStateInfo (0).shortNameHash);

		scene.Do ("tap");
		// A dash flips the new skin, so the flip acts on the current child.
		scene.Do ("up");
		Assert.Equal (-1, skin.transform.localScale.y);
	}
}
