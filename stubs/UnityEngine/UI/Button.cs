// Stand-in for Unity's UI Button (see README): its onClick event; the host invokes it for a click.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Button : Selectable
    {
        private ButtonClickedEvent _onClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => _onClick;
            set => _onClick = value;
        }

        public class ButtonClickedEvent : UnityEvent
        {
        }
    }
}
