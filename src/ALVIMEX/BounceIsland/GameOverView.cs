/*
 * Holds the game-over screen's UI references and turns its button handlers into signals. Each
 * public handler dispatches exactly one signal, and GameOverMediator subscribes to them and fills
 * the labels and gift widgets declared here.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;

namespace ALVIMEX.BounceIsland
{
	public class GameOverView : View 
	{
		/// <summary>
		/// Faded and moved by the mediator when a gift is claimed.
		/// </summary>
		public CanvasGroup giftPrize;
		public Text giftText;
		public RectTransform giftButton;
		public RectTransform giftIcon;

		public RectTransform scoreLabel;
		public RectTransform newRecordLabel;
		public Text record;
		public Text points;

		public Signal replyButtonClicked = new Signal();
		public Signal homeButtonClicked = new Signal();
		public Signal leaderboardsButtonClicked = new Signal();
		public Signal giftClicked = new Signal();

		public void OnReplyButtonPressed()
		{
			this.replyButtonClicked.Dispatch();
		}

		public void OnHomeButtonPressed()
		{
			this.homeButtonClicked.Dispatch ();
		}

		public void OnLeaderboardsPressed()
		{
			this.leaderboardsButtonClicked.Dispatch();
		}
		
		public void OnGiftPressed()
		{
			giftClicked.Dispatch ();
		}			
	}

}
