using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Turns a press and release into a tap or a vertical swipe; read once a frame.
	/// </summary>
	public class InputService
	{
		/// <summary>
		/// Screen pixels a release must travel up or down from the press to count as a swipe.
		/// </summary>
		public float SwipeDistance = 50f;
		public float TapTime = 0.3f;

		public bool IsTap;
		public bool IsSwipe;
		public DashDirection SwipeDirection;

		private bool m_isPressed;
		private Vector3 m_pressPosition;
		private float m_pressTime;

		public void ReadInput()
		{
			IsTap = false;
			IsSwipe = false;

			if (Input.GetMouseButtonDown (0)) {
				m_isPressed = true;
				m_pressPosition = Input.mousePosition;
				m_pressTime = Time.unscaledTime;
			}

			if (!m_isPressed || !Input.GetMouseButtonUp (0)) {
				return;
			}
			m_isPressed = false;

			float distance = Input.mousePosition.y - m_pressPosition.y;
			if (Mathf.Abs (distance) >= SwipeDistance) {
				IsSwipe = true;
				SwipeDirection = distance > 0 ? DashDirection.TOP : DashDirection.BOTTOM;
			} else if (Time.unscaledTime - m_pressTime <= TapTime) {
				IsTap = true;
			}
		}
	}
}
