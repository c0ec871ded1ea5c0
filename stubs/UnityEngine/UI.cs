// Plain stand-in for the engine's UI and TextMeshPro (UnityEngine.UI, UnityEngine.Events, TMPro),
// not those libraries: images, buttons and labels that hold their values; a button's onClick runs
// its listeners.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action listener) { listeners.Add(listener); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool raycastTarget = true;
        public RectTransform rectTransform => GetComponent<RectTransform>() ?? gameObject.AddComponent<RectTransform>();
        internal override string Shown => GetComponent<RectTransform>() is RectTransform r ? $"image {color} at {r.anchoredPosition}, size {r.sizeDelta}" : $"image {color}";
    }

    public class Button : Behaviour
    {
        public readonly UnityEvent onClick = new UnityEvent();
    }

    public class Text : Component
    {
        public string text;
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
        internal override string Shown => $"\"{text}\"";
    }
}
