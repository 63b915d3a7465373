// Stand-in for the Unity engine: the built-in components the game's scripts use (camera, renderer,
// collider, animator, particles, audio, canvas group).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Orthographic camera filling the screen.
	/// </summary>
	public class Camera : Component
	{
		public float orthographicSize = 5f;

		public Vector3 ScreenToWorldPoint(Vector3 screen)
		{
			float aspect = (float)Screen.width / Screen.height;
			Vector3 p = transform.position;
			return new Vector3(p.x + (screen.x / Screen.width - 0.5f) * 2f * orthographicSize * aspect,
				p.y + (screen.y / Screen.height - 0.5f) * 2f * orthographicSize, p.z + screen.z);
		}
	}

	/// <summary>
	/// Draws nothing; its bounds come from the size the scene gives.
	/// </summary>
	public class Renderer : Component
	{
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds(transform.position, size); } }
	}

	public class Collider2D : Component { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
		public Vector2 offset;

		internal bool Overlaps(BoxCollider2D other)
		{
			Vector3 a = transform.TransformPoint(offset), b = other.transform.TransformPoint(other.offset);
			Vector3 sa = transform.lossyScale, sb = other.transform.lossyScale;
			return Mathf.Abs(a.x - b.x) * 2f <= Mathf.Abs(size.x * sa.x) + Mathf.Abs(other.size.x * sb.x)
				&& Mathf.Abs(a.y - b.y) * 2f <= Mathf.Abs(size.y * sa.y) + Mathf.Abs(other.size.y * sb.y);
		}
	}

	public struct AnimatorStateInfo
	{
		public int shortNameHash;
		public float normalizedTime;
	}

	public class StateMachineBehaviour : ScriptableObject
	{
		public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
		public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
	}

	/// <summary>
	/// One layer of states by name; the scene adds the behaviours that sit on its states.
	/// </summary>
	public class Animator : Component
	{
		public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
		private Dictionary<string, bool> bools = new Dictionary<string, bool>();
		private AnimatorStateInfo state;

		public static int StringToHash(string name)
		{
			int hash = unchecked((int)2166136261);
			foreach (char c in name) hash = unchecked((hash ^ c) * 16777619);
			return hash;
		}

		public void SetBool(string name, bool value) { bools[name] = value; }

		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return state; }

		/// <summary>
		/// Leaves the current state and enters the named one at normalizedTime.
		/// </summary>
		public void Play(string stateName, int layer = 0, float normalizedTime = 0f)
		{
			if (state.shortNameHash != 0)
			{
				foreach (var b in behaviours.ToArray()) b.OnStateExit(this, state, layer);
			}
			state = new AnimatorStateInfo { shortNameHash = StringToHash(stateName), normalizedTime = normalizedTime };
			foreach (var b in behaviours.ToArray()) b.OnStateEnter(this, state, layer);
		}

		public T[] GetBehaviours<T>() where T : StateMachineBehaviour
		{
			return behaviours.OfType<T>().ToArray();
		}

		/// <summary>
		/// Binds the animated parts anew and goes back to the default state.
		/// </summary>
		public void Rebind()
		{
			state = new AnimatorStateInfo();
		}
	}

	public enum ParticleSystemCurveMode { Constant, Curve, TwoCurves, TwoConstants }

	/// <summary>
	/// Emits nothing; keeps whether it plays and its force over lifetime.
	/// </summary>
	public class ParticleSystem : Component
	{
		private MinMaxCurve forceY;

		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }

		public ForceOverLifetimeModule forceOverLifetime { get { return new ForceOverLifetimeModule(this); } }

		public struct ForceOverLifetimeModule
		{
			private ParticleSystem system;

			internal ForceOverLifetimeModule(ParticleSystem system) { this.system = system; }

			public MinMaxCurve y { get { return system.forceY; } set { system.forceY = value; } }
		}

		public struct MinMaxCurve
		{
			public ParticleSystemCurveMode mode;
			public float constantMin, constantMax;
		}
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	/// <summary>
	/// Plays no sound; records each clip played.
	/// </summary>
	public class AudioSource : Component
	{
		public List<AudioClip> played = new List<AudioClip>();

		public void PlayOneShot(AudioClip clip) { played.Add(clip); }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
