using UnityEngine;

namespace ALVIMEX.BounceIsland
{
	/// <summary>
	/// Plays the scene's clips by name.
	/// </summary>
	public class AudioService : MonoBehaviour
	{
		public AudioSource source;
		public AudioClip[] clips;

		public void PlayFX(string clipName)
		{
			for (int i = 0; i < clips.Length; i++) {
				if (clips [i].name == clipName) {
					source.PlayOneShot (clips [i]);
					return;
				}
			}
		}
	}
}
