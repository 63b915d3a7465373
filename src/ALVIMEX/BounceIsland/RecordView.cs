using UnityEngine;
using strange.extensions.mediation.impl;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Marker of the record distance, which breaks when the player runs through it.
	/// </summary>
	public class RecordView : View
	{
		public Animator animator;

		public void Break()
		{
			animator.Play ("Break");
		}
	}
}
