// Stand-in for uGUI's Button (UnityEngine.UI), used by the app's Test script: a click calls the
// listeners of onClick. The player's "tap" reaches it through the OnClick message it sends.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>A uGUI button: its onClick listeners run when it is clicked.</summary>
    public class Button : MonoBehaviour
    {
        /// <summary>The event type of a button's click.</summary>
        public class ButtonClickedEvent : UnityEvent
        {
        }

        ButtonClickedEvent clicked = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get { return clicked; }
            set { clicked = value; }
        }

        /// <summary>A tap on the button (the player's "tap" sends OnClick): a click when enabled.</summary>
        void OnClick()
        {
            if (isActiveAndEnabled)
            {
                clicked.Invoke();
            }
        }
    }
}
