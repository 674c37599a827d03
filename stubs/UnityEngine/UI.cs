// Stand-in for the Unity engine (UnityEngine.UI): graphics and controls, written from the scripts' calls.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    // Anything drawn on a canvas; holds its tint colour.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        private string m_Text = "";
        public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        private float m_FillAmount = 1f;
        public Sprite sprite { get; set; }
        // Share of the image shown, 0..1.
        public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
    }

    // A control the user can operate.
    public class Selectable : UIBehaviour
    {
    }

    // The host presses a button by invoking onClick.
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

        private bool m_IsOn;
        // Setting a different value invokes onValueChanged with it.
        public bool isOn
        {
            get => m_IsOn;
            set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
        }
    }

    // Value kept within minValue..maxValue (rounded when wholeNumbers); a change invokes onValueChanged.
    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        private float m_MinValue, m_MaxValue = 1f, m_Value;
        private bool m_WholeNumbers;

        // Changing a limit or the rounding re-clamps the current value, as Unity does.
        public float minValue { get => m_MinValue; set { m_MinValue = value; Set(m_Value); } }
        public float maxValue { get => m_MaxValue; set { m_MaxValue = value; Set(m_Value); } }
        public bool wholeNumbers { get => m_WholeNumbers; set { m_WholeNumbers = value; Set(m_Value); } }
        public float value { get => m_Value; set => Set(value); }

        // The value as a share of the range, 0..1.
        public float normalizedValue
        {
            get => Mathf.InverseLerp(m_MinValue, m_MaxValue, m_Value);
            set => Set(Mathf.Lerp(m_MinValue, m_MaxValue, value));
        }

        private void Set(float input)
        {
            float v = m_WholeNumbers ? MathF.Round(input) : input;
            v = Mathf.Clamp(v, m_MinValue, m_MaxValue);
            if (v == m_Value) return;
            m_Value = v;
            onValueChanged.Invoke(v);
        }
    }

    public class InputField : Selectable
    {
        private string m_Text = "";
        public string text { get => m_Text; set => m_Text = value ?? ""; }
    }
}
