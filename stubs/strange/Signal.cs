// Stand-in for the signals of the IoC framework that the game is built on: listeners called in
// the order they were added.
using System;
using System.Collections.Generic;

namespace strange.extensions.signal.impl
{
	public class Signal
	{
		private List<Action> listeners = new List<Action>();

		public void AddListener(Action callback) { listeners.Add(callback); }

		public void RemoveListener(Action callback) { listeners.Remove(callback); }

		public void Dispatch()
		{
			foreach (var listener in listeners.ToArray()) listener();
		}
	}

	public class Signal<T>
	{
		private List<Action<T>> listeners = new List<Action<T>>();

		public void AddListener(Action<T> callback) { listeners.Add(callback); }

		public void RemoveListener(Action<T> callback) { listeners.Remove(callback); }

		public void Dispatch(T value)
		{
			foreach (var listener in listeners.ToArray()) listener(value);
		}
	}
}
