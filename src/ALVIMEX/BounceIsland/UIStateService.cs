using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Holds the screen state and shows the panel that belongs to it.
	/// </summary>
	public class UIStateService : MonoBehaviour
	{
		[Inject]
		public UIStateChangeSignal stateChangeSignal { get; set; }

		public GameObject continuePanel;
		public GameObject gameOverPanel;

		public UIState State { get; private set; }

		public void ChangeState(UIState state)
		{
			State = state;
			continuePanel.SetActive (state == UIState.CONTINUE);
			gameOverPanel.SetActive (state == UIState.GAMEOVER);
			stateChangeSignal.Dispatch (state);
		}
	}
}
