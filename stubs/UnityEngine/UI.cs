// Stand-in for the Unity engine's UI (UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle) and its events (UnityEngine.Events); nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>Listeners added at run time; copies of the object (Instantiate) do not get them.</summary>
	[Serializable]
	public class UnityEvent
	{
		[NonSerialized] internal List<UnityAction> m_Calls = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Calls.Add(call); }

		/// <summary>Each listener runs; one that throws is reported as the event system does, and the others still run.</summary>
		public void Invoke()
		{
			foreach (var listener in m_Calls.ToArray()) Engine.Guard(() => listener());
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	[DisallowMultipleComponent]
	public abstract class Graphic : MonoBehaviour
	{
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get => m_Color; set => m_Color = value; }
	}

	public class Text : Graphic
	{
		[SerializeField] string m_Text = string.Empty;
		[SerializeField] Font m_Font;

		public virtual string text { get => m_Text; set => m_Text = value ?? string.Empty; }
		public Font font { get => m_Font; set => m_Font = value; }
	}

	public class Image : Graphic
	{
		[SerializeField] Sprite m_Sprite;

		public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
	}

	public class Selectable : MonoBehaviour
	{
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get => m_Interactable; set => m_Interactable = value; }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
	}

	public class Toggle : Selectable
	{
		[SerializeField] bool m_IsOn;

		public bool isOn { get => m_IsOn; set => m_IsOn = value; }
	}
}
