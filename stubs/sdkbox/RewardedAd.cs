// Stand-in for the ad SDK: a rewarded ad that shows nothing, lasts `duration` seconds of unscaled
// time and then reports through its callback that it was watched to its end.
using System;
using UnityEngine;

namespace sdkbox
{
	public class RewardedAd : MonoBehaviour
	{
		public static float duration = 1f;

		private float remaining;
		private Action<bool> onClosed;

		public static void Show(Action<bool> onClosed)
		{
			var ad = new GameObject("RewardedAd").AddComponent<RewardedAd>();
			ad.remaining = duration;
			ad.onClosed = onClosed;
		}

		void Update()
		{
			remaining -= Time.unscaledDeltaTime;
			if (remaining > 0f || onClosed == null) return;
			var closed = onClosed;
			onClosed = null;
			Destroy(gameObject);
			closed(true);
		}
	}
}
