// Stand-in for Unity's UI, event system, events and scene management (UnityEngine.UI,
// UnityEngine.EventSystems, UnityEngine.Events, UnityEngine.SceneManagement). Written from this
// project's scripts, not from Unity's code; nothing is drawn.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		void OnEnable()
		{
			current = this;
		}

		// The active UI graphics whose screen rectangle (position and sizeDelta) holds the point.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			// Results come unsorted, in object order, and every enabled Graphic counts; Unity
			// sorts hits by depth and skips graphics whose raycastTarget is off.
			foreach (GameObject go in Host.objects.ToArray())
			{
				UI.Graphic g = go.GetComponent<UI.Graphic>();
				if (g == null || !g.enabled || !go.activeInHierarchy)
					continue;
				RectTransform rt = g.rectTransform;
				Vector3 p = rt.position;
				Vector2 half = new Vector2(rt.sizeDelta.x * rt.lossyScale.x, rt.sizeDelta.y * rt.lossyScale.y) / 2f;
				if (System.Math.Abs(eventData.position.x - p.x) <= System.Math.Abs(half.x) && System.Math.Abs(eventData.position.y - p.y) <= System.Math.Abs(half.y))
					raycastResults.Add(new RaycastResult { gameObject = go });
			}
		}
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		public RectTransform rectTransform
		{
			get { return (RectTransform)transform; }
		}
	}

	public class Image : Graphic
	{
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
	}

	public class Slider : Selectable
	{
		float current;

		public float minValue = 0f;
		public float maxValue = 1f;

		public float value
		{
			get { return current; }
			// The setter only clamps; Unity's Slider also rounds when wholeNumbers is set and
			// raises onValueChanged on a change.
			set { current = System.Math.Clamp(value, minValue, maxValue); }
		}
	}
}

namespace UnityEngine.Events
{
	public class UnityEvent
	{
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
	}
}
