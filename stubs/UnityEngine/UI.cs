// Stand-in for Unity's UI, event system and events: graphics that catch the pointer, buttons,
// toggles and the pointer handler interfaces that the engine stand-in calls.
using System;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action listeners;

        public void AddListener(Action call) => listeners += call;
        public void Invoke() => listeners?.Invoke();
    }

    public class UnityEvent<T0>
    {
        private Action<T0> listeners;

        public void AddListener(Action<T0> call) => listeners += call;
        public void Invoke(T0 arg0) => listeners?.Invoke(arg0);
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public Vector2 position { get; set; }
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    /// <summary>
    /// Catches the pointer inside its RectTransform while enabled and raycastTarget is on.
    /// </summary>
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;

        internal override string Describe() => $"color {color}";
    }

    public class Image : Graphic
    {
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";

        internal override string Describe() => $"text \"{text}\"";
    }

    public class Button : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent onClick { get; } = new UnityEvent();

        /// <summary>
        /// Any click invokes onClick in this stub, unlike Unity, which ignores it unless the button
        /// is active and interactable and the left button was pressed.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => onClick.Invoke();

        internal override string Describe() => "button";
    }

    public class Toggle : MonoBehaviour, IPointerClickHandler
    {
        private bool on;

        public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool>();

        /// <summary>
        /// A change raises onValueChanged.
        /// </summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (value != on)
                {
                    on = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        /// <summary>
        /// Flips with no interactable check in this stub, unlike Unity.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => isOn = !isOn;

        internal override string Describe() => $"toggle {(on ? "on" : "off")}";
    }
}
