/*
 * Exposes the in-game HUD's canvas groups and points label, and turns pause, home and continue
 * presses into signals that GameMediator listens to; the mediator toggles canvasGroup and fades
 * pausePanel.
 */
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	public class GameView : View 
	{
		public Signal onPauseSignal = new Signal();
		public Signal onHomeSignal = new Signal();
		public Signal onContinueSignal = new Signal();

		public CanvasGroup canvasGroup;
		public CanvasGroup pausePanel;
		public UnityEngine.UI.Text points;

		public void OnPausedPressed()
		{
			this.onPauseSignal.Dispatch ();
		}

		public void OnHomePressed()
		{
			this.onHomeSignal.Dispatch();
		}

		public void OnContinue()
		{
			onContinueSignal.Dispatch ();
		}
	}

}
