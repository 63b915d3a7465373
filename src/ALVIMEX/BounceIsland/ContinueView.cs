/*
 * Runs a continue countdown. ResetTime arms a timer, and Update advances it by frame time, fills
 * loadingBar and dispatches onTimeExpired when the time runs out. The button handlers only forward
 * clicks as signals.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace ALVIMEX.BounceIsland
{
	public class ContinueView : View
	{
		private float timeElapsed;
		private float continueTime = 3f;

		public bool IsPaused;

		public Text continuePriceText;
		public Text starsText;
		public Text scoreText;
		public Image loadingBar;
		public Button buyContinueButton;
		public Button watchAdButon;

		/// <summary>
		/// Starts true, so the timer stays idle until ResetTime is called. It is set again on
		/// expiry, so onTimeExpired fires once per countdown.
		/// </summary>
		private bool IsExpired = true;

		public Signal replyButtonClicked = new Signal();
		public Signal homeButtonClicked = new Signal();
		public Signal watchAdClicked = new Signal();
		public Signal buyContinueClicked = new Signal();
		public Signal onTimeExpired = new Signal();

		public void OnReplyButtonPressed()
		{
			replyButtonClicked.Dispatch();
		}

		public void OnHomeButtonPressed()
		{
			homeButtonClicked.Dispatch();
		}

		public void OnWatchAd()
		{
			watchAdClicked.Dispatch();
		}

		public void OnBuyContinue()
		{
			buyContinueClicked.Dispatch();
		}

		public void ResetTime()
		{
			this.IsExpired = false;
			timeElapsed = 0f;
		}

		void Update()
		{
			if (IsExpired || IsPaused) {
				return;
			}

			this.timeElapsed += Time.deltaTime;

			if (this.timeElapsed <= continueTime) {
				// Fill is the elapsed share of continueTime, e.g. 1.5 s of 3 s gives 0.5.
				loadingBar.fillAmount = Mathf.Clamp01 (this.timeElapsed / continueTime);
			} else if (!IsExpired) {
				IsExpired = true;
				onTimeExpired.Dispatch ();
			}

		}
	}
}
