// Stand-in for Unity's UI (UnityEngine.UI: Button, Text, Image): the members the game's scripts call. Not the
// engine: a plain stand-in; the host's click reaches a button as Unity's event system does, only while it is
// active in the hierarchy, enabled and interactable.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public sealed class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke()
            {
                foreach (Action call in listeners.ToArray()) call();
            }
        }

        /// <summary>Listeners added at run time, so a copy of the button starts with none.</summary>
        [NonSerialized] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class Graphic : Behaviour
    {
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }
}
