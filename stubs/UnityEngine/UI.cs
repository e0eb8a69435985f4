// A stand-in for Unity's UI, events and event system: the components keep their state and raise their
// events for real (a click through IPointerClickHandler, Toggle.isOn raising onValueChanged on a
// change, ToggleGroup, Dropdown options); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase { }

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { calls.Add(call); }

		public void Invoke()
		{
			foreach (var call in calls.ToArray())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in calls.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class PointerEventData
	{
		public PointerEventData(EventSystem eventSystem) { }
	}

	public interface IPointerClickHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
	}

	public class Image : Graphic
	{
		public Sprite sprite;
		float fill = 1f;

		public float fillAmount
		{
			get { return fill; }
			set { fill = Mathf.Clamp01(value); }
		}
	}

	public class Text : Graphic
	{
		public string text = string.Empty;
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour
	{
		public Graphic targetGraphic;
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			// The event data is ignored, so any click invokes onClick, unlike Unity, which presses
			// the button only on a left-button click.
			if (isActiveAndEnabled)
				onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		public ToggleGroup group;
		bool on;

		public bool isOn
		{
			get { return on; }
			set
			{
				if (value == on)
					return;
				on = value;
				if (on && group != null)
					group.TurnOthersOff(this);
				onValueChanged.Invoke(on);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (!isActiveAndEnabled || on && group != null)
				return;
			isOn = !on;
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal void TurnOthersOff(Toggle active)
		{
			foreach (var toggle in transform.root.GetComponentsInChildren<Toggle>(true))
				if (toggle != active && toggle.group == this)
					toggle.isOn = false;
		}
	}

	public class ScrollRect : MonoBehaviour
	{
		public RectTransform content;
		public bool vertical = true;
		public bool horizontal;
		/// <summary>
		/// This is a plain field, so setting it moves no content, unlike Unity, where it is a
		/// property that scrolls the content.
		/// </summary>
		public float verticalNormalizedPosition = 1f;
		public float horizontalNormalizedPosition;
	}

	public class GraphicRaycaster : MonoBehaviour { }

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;

			public OptionData(string text) { this.text = text; }
		}

		public class DropdownEvent : UnityEvent<int> { }

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		int selected;

		public int value
		{
			get { return selected; }
			// Any index is stored and raised here, unlike Unity, which clamps the value to the
			// range of the options.
			set
			{
				if (value == selected)
					return;
				selected = value;
				onValueChanged.Invoke(selected);
			}
		}

		public void ClearOptions()
		{
			options.Clear();
			selected = 0;
		}

		public void AddOptions(List<OptionData> list) { options.AddRange(list); }
	}
}
