// Stand-in for Unity's UI (engine stand-in, not Unity's code): Canvas, CanvasGroup and the
// UnityEngine.UI components as plain state (text, colour, fill, value, toggles, input fields);
// nothing is laid out or drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// These components are plain fields. Toggle and ToggleGroup keep the group's toggles list in
    /// step through the group setter and AfterCopy. Turning one toggle on turns the others off
    /// through NotifyToggleOn, which sets their isOn in turn.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour
    {
        public float scaleFactor = 1f;
        public int sortingOrder;
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public RectTransform rectTransform => transform as RectTransform;
    }

    public class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        string textField = "";
        public bool supportRichText = true;

        public virtual string text { get => textField; set => textField = value ?? ""; }
    }

    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite;

        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }

    [RequireComponent(typeof(RectTransform))]
    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        /// <summary>
        /// Does nothing here; Unity makes the selectable the EventSystem's current selection.
        /// </summary>
        public virtual void Select() { }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool on = true;
        ToggleGroup groupField;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public ToggleGroup group
        {
            get => groupField;
            set
            {
                groupField?.toggles.Remove(this);
                groupField = value;
                if (value is null) return;
                if (!value.toggles.Contains(this)) value.toggles.Add(this);
                if (on && IsActive()) value.NotifyToggleOn(this);
            }
        }

        /// <summary>Setting a new value invokes onValueChanged; in an active group with
        /// allowSwitchOff false the last toggle on stays on, and turning one on turns the others off.</summary>
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                if (!(groupField is null) && IsActive())
                {
                    if (on || (!groupField.AnyTogglesOn() && !groupField.allowSwitchOff))
                    {
                        on = true;
                        groupField.NotifyToggleOn(this);
                    }
                }
                onValueChanged.Invoke(on);
            }
        }

        internal override void AfterCopy(Component source, Cloner.Map map)
        {
            if (!(groupField is null) && !groupField.toggles.Contains(this)) groupField.toggles.Add(this);
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;
        [NonSerialized] internal List<Toggle> toggles = new List<Toggle>();

        public void NotifyToggleOn(Toggle toggle)
        {
            foreach (var t in toggles.ToArray())
                if (!ReferenceEquals(t, toggle)) t.isOn = false;
        }

        public bool AnyTogglesOn() => toggles.Exists(t => t.isOn);
    }

    public class Slider : Selectable
    {
        float valueField;
        public float minValue;
        public float maxValue = 1f;

        public float value
        {
            get => valueField;
            // Only clamps; unlike Unity's Slider there is no onValueChanged to fire.
            set => valueField = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    /// <summary>Text typed through onValidateInput; onEndEdit fires when focus ends, which Return
    /// or KeypadEnter does from its Update while it is focused.</summary>
    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);
        public class SubmitEvent : UnityEvent<string> { }

        string textField = "";
        [NonSerialized] bool focused;
        public Text textComponent;
        public OnValidateInput onValidateInput;
        public SubmitEvent onEndEdit = new SubmitEvent();

        public string text
        {
            get => textField;
            set
            {
                value = value ?? "";
                if (textField == value) return;
                textField = value;
                if (!(textComponent is null)) textComponent.text = value;
            }
        }

        public override void Select() => ActivateInputField();

        public void ActivateInputField()
        {
            if (IsActive() && interactable) focused = true;
        }

        public void DeactivateInputField()
        {
            if (!focused) return;
            focused = false;
            onEndEdit.Invoke(textField);
        }

        /// <summary>Stand-in for typing: each character goes through onValidateInput ('\0' rejects it)
        /// and the accepted ones are appended.</summary>
        public void TypeText(string s)
        {
            string t = textField;
            foreach (char ch in s ?? "")
            {
                char c = onValidateInput != null ? onValidateInput(t, t.Length, ch) : ch;
                if (c != '\0') t += c;
            }
            text = t;
        }

        void Update()
        {
            if (focused && (Input.GetKeyDown(KeyCode.Return) || Input.GetKeyDown(KeyCode.KeypadEnter)))
                DeactivateInputField();
        }

        void OnDisable() { focused = false; }
    }
}
