// A plain stand-in for the Unity engine (which these machines lack), written for this project's
// scripts: the UI components (Image, Text, Button) and UnityEvent/UnityAction.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) => listeners.Add(call);
        public void RemoveAllListeners() => listeners.Clear();
        /// <summary>Calls a snapshot of the listeners, in the order they were added.</summary>
        public void Invoke()
        {
            foreach (var call in listeners.ToArray()) call();
        }
    }
}

namespace UnityEngine.UI
{
    public sealed class Image : Behaviour
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            base.CopyFrom(src, remap);
            sprite = ((Image)src).sprite;
            color = ((Image)src).color;
        }
    }

    public sealed class Text : Behaviour
    {
        public string text { get; set; }

        internal override void CopyFrom(Component src, Func<Object, Object> remap)
        {
            base.CopyFrom(src, remap);
            text = ((Text)src).text;
        }
    }

    /// <summary>A clone gets a fresh onClick: runtime listeners are not copied.</summary>
    public sealed class Button : Behaviour
    {
        public sealed class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }
}
