using UnityEngine;
using strange.extensions.signal.impl;

namespace ALVIMEX.BounceIsland
{
	public class GameStartedSignal : Signal { }

	/// <summary>
	/// The player died: the run stops and the HUD hides while the continue offer shows.
	/// </summary>
	public class GameOverSignal : Signal { }

	public class ContinueGameSignal : Signal { }

	public class GamePausedSignal : Signal<bool> { }

	public class QuitHomeSignal : Signal { }

	public class ReplayGameSignal : Signal { }

	/// <summary>
	/// Carries the run's points, dispatched while the old record is still stored.
	/// </summary>
	public class RecordUpdatedSignal : Signal<int> { }

	public class MainMenuSignal : Signal { }

	public class UIStateChangeSignal : Signal<UIState> { }

	public class PlayerReachedEndOfBlocksSignal : Signal { }

	public class PlayerDiedSignal : Signal { }

	public class PlayerCollectedStarSignal : Signal<GameObject> { }

	public class LevelTriggerSignal : Signal<LevelSignalTypes> { }
}
