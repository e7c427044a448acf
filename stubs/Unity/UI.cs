// Stand-in for the Unity engine: UI components, UnityEvent and the pointer event interfaces. No
// input: a tap is the host calling a button's onClick or a handler.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent
	{
		private readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void RemoveListener(UnityAction call) { listeners.Remove(call); }
		public void RemoveAllListeners() { listeners.Clear(); }

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}
	}

	public class UnityEvent<T0>
	{
		private readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Component
	{
		private float _alpha = 1;
		public bool interactable = true;

		public float alpha
		{
			get { return _alpha; }
			set { _alpha = Mathf.Clamp01(value); }
		}
	}

	public class SpriteRenderer : Component
	{
		public int sortingOrder;
		public Color color = new Color(1, 1, 1);
	}

	public class RectOffset
	{
		public int left, right;
	}
}

namespace UnityEngine.UI
{
	public class Button : Component
	{
		public bool interactable = true;
		public UnityEvent onClick = new UnityEvent();
	}

	public class Image : Component
	{
		private float _fillAmount = 1;
		public Sprite sprite;

		public float fillAmount
		{
			get { return _fillAmount; }
			set { _fillAmount = Mathf.Clamp01(value); }
		}
	}

	public class Text : Component
	{
		public string text;
	}

	public class Slider : Component
	{
		private float _value;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();

		/// <summary>
		/// Setting a different value raises onValueChanged.
		/// </summary>
		public float value
		{
			get { return _value; }
			set
			{
				// Unlike Unity's Slider, which first clamps the value to its minValue–maxValue
				// range (0 to 1 by default), this stub compares and stores the value as given.
				if (_value == value) return;
				_value = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class LayoutGroup : Component
	{
		public RectOffset padding = new RectOffset();
	}

	public class HorizontalLayoutGroup : LayoutGroup
	{
	}

	public class GridLayoutGroup : LayoutGroup
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public enum InputButton
		{
			Left,
			Right,
			Middle
		}

		public InputButton button;
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IPointerDownHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}
}
