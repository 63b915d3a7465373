// Stand-in for the Unity engine's UI, event and scene modules: the members the scripts use.
namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}

	public class Image : Component
	{
		public float fillAmount = 1f;
	}

	public class Button : Component
	{
		public bool interactable = true;
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData { }

	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }

	public interface IDragHandler { void OnDrag(PointerEventData eventData); }

	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// The game runs one scene, which the host builds; nothing here loads another.
	/// </summary>
	public static class SceneManager { }
}
