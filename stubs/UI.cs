// Stand-in for Unity's UI and event system: Text and Button keep their state, nothing is drawn;
// the host makes the pointer events and calls the handlers.
using System;

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent
		{
			event Action listeners;

			public void AddListener(Action call) { listeners += call; }

			public void Invoke()
			{
				if (listeners != null) listeners();
			}
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
	// Only the namespace is used by the game; the host unloads with EngineHost.UnloadScene.
	public struct Scene { }
}
