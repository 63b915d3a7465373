// Stand-in for the DOTween library: float tweens that move their value frame by frame, driven by
// the engine's frame through a behaviour of the library's own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public enum LoopType { Restart, Yoyo }

	public class Tween
	{
		private Func<float> getter;
		private Action<float> setter;
		private float from, to, duration, elapsed;
		private bool started, unscaled;
		private int loops = 1;
		private LoopType loopType;
		private Action onComplete;

		internal Tween(Func<float> getter, Action<float> setter, float to, float duration)
		{
			this.getter = getter;
			this.setter = setter;
			this.to = to;
			this.duration = duration;
			TweenRunner.Add(this);
		}

		/// <summary>
		/// true runs the tween on unscaled time.
		/// </summary>
		public Tween SetUpdate(bool isIndependentUpdate)
		{
			unscaled = isIndependentUpdate;
			return this;
		}

		public Tween SetLoops(int loops, LoopType loopType)
		{
			this.loops = loops;
			this.loopType = loopType;
			return this;
		}

		public Tween OnComplete(Action action)
		{
			onComplete = action;
			return this;
		}

		/// <summary>
		/// Returns false once the tween has ended.
		/// </summary>
		internal bool Step()
		{
			if (!started)
			{
				started = true;
				from = getter();
			}
			elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
			int loop = Math.Min((int)(elapsed / duration), loops - 1);
			float t = Mathf.Clamp01(elapsed / duration - loop);
			bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
			setter(from + (to - from) * (backwards ? 1f - t : t));
			if (elapsed < duration * loops) return true;
			onComplete?.Invoke();
			return false;
		}
	}

	/// <summary>
	/// The library's own behaviour: steps every running tween each frame.
	/// </summary>
	public class TweenRunner : MonoBehaviour
	{
		private static TweenRunner instance;
		private List<Tween> tweens = new List<Tween>();

		internal static void Add(Tween tween)
		{
			if (instance == null || instance.destroyed || instance.gameObject.destroyed)
			{
				instance = new GameObject("[DOTween]").AddComponent<TweenRunner>();
			}
			instance.tweens.Add(tween);
		}

		void Update()
		{
			foreach (var tween in tweens.ToArray())
			{
				if (!tween.Step()) tweens.Remove(tween);
			}
		}
	}

	public static class ShortcutExtensions
	{
		public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return new Tween(() => target.alpha, v => target.alpha = v, endValue, duration);
		}

		public static Tween DOLocalMoveY(this Transform target, float endValue, float duration)
		{
			return new Tween(() => target.localPosition.y, v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z), endValue, duration);
		}
	}
}
