// Stand-in for Unity's UnityEngine.UI controls: Text, Slider and Button.
using System;

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }

    public class Slider : Behaviour
    {
        /// <summary>
        /// Not clamped here; Unity keeps a slider's value within its range.
        /// </summary>
        public float value;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            Action _listeners;

            public void AddListener(Action call) => _listeners += call;

            public void Invoke() => _listeners?.Invoke();
        }
    }
}
