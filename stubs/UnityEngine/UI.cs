// Stand-in for UnityEngine.UI: Graphic, Text, Image, Selectable, Button, Toggle, Slider, InputField (Unity UI can't be had here).
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public abstract class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment = TextAnchor.UpperLeft;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;

        // The node's size becomes the sprite's.
        public void SetNativeSize()
        {
            if (sprite != null) GetComponent<RectTransform>().sizeDelta = sprite.size;
        }
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        // A copy has none of the listeners added at run time.
        internal override Component CloneTo(GameObject go)
        {
            Button b = (Button)base.CloneTo(go);
            b.onClick = new ButtonClickedEvent();
            return b;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;

        // Setting a new value invokes onValueChanged with it.
        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }

        internal override Component CloneTo(GameObject go)
        {
            Toggle t = (Toggle)base.CloneTo(go);
            t.onValueChanged = new ToggleEvent();
            return t;
        }
    }

    public class Slider : Selectable
    {
        public float value;
    }

    public class InputField : Selectable
    {
        public string text = "";
    }
}
