// Stand-in for the engine's UI controls (UnityEngine.UI): Selectable, ColorBlock, Button, Toggle, ToggleGroup, Slider,
// Scrollbar, InputField, Dropdown. They keep their state, raise their events, and take clicks delivered through
// ExecuteEvents when active and interactable (parent CanvasGroups included).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor;
        public Color highlightedColor;
        public Color pressedColor;
        public Color disabledColor;

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    normalColor = Color.white,
                    highlightedColor = new Color(0.96f, 0.96f, 0.96f),
                    pressedColor = new Color(0.78f, 0.78f, 0.78f),
                    disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f)
                };
            }
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, ISelectHandler, IDeselectHandler
    {
        protected enum SelectionState { Normal, Highlighted, Pressed, Selected, Disabled }

        [SerializeField] bool m_Interactable = true;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] Graphic m_TargetGraphic;
        bool isPointerDown, hasSelection;

        public bool interactable
        {
            get { return m_Interactable; }
            set { if (m_Interactable == value) return; m_Interactable = value; OnSetProperty(); }
        }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        // Interactable, and no enabled CanvasGroup above (up to one that ignores its parents) forbids it.
        public virtual bool IsInteractable()
        {
            if (!m_Interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.enabled) continue;
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        protected SelectionState currentSelectionState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (isPointerDown) return SelectionState.Pressed;
                if (hasSelection) return SelectionState.Selected;
                // Never Highlighted here, since pointer enter and exit are not handled; Unity
                // reports Highlighted while the pointer is over the control and it is not pressed
                // or selected.
                return SelectionState.Normal;
            }
        }

        // Nothing is drawn, so a transition shows nothing; subclasses hook it to follow the state.
        protected virtual void DoStateTransition(SelectionState state, bool instant) { }

        void OnSetProperty() { if (isActiveAndEnabled) DoStateTransition(currentSelectionState, false); }

        protected override void OnEnable() { base.OnEnable(); DoStateTransition(currentSelectionState, true); }
        protected override void OnDisable() { isPointerDown = hasSelection = false; base.OnDisable(); }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es != null) es.SetSelectedGameObject(gameObject);
        }

        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            // Unity's Selectable also makes the control the selected object on a left press when
            // it is interactable and navigable; this stub only records the press.
            isPointerDown = true;
            DoStateTransition(currentSelectionState, false);
        }
        public virtual void OnPointerUp(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            isPointerDown = false;
            DoStateTransition(currentSelectionState, false);
        }
        public virtual void OnSelect(BaseEventData eventData) { hasSelection = true; DoStateTransition(currentSelectionState, false); }
        public virtual void OnDeselect(BaseEventData eventData) { hasSelection = false; DoStateTransition(currentSelectionState, false); }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return UnityEventBase.Of(ref m_OnClick, this); } set { m_OnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        [SerializeField] bool m_IsOn;
        [SerializeField] ToggleGroup m_Group;
        public Graphic graphic;
        [SerializeField] ToggleEvent m_OnValueChanged = new ToggleEvent();

        public bool isOn { get { return m_IsOn; } set { Set(value); } }
        public ToggleEvent onValueChanged { get { return UnityEventBase.Of(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }

        public ToggleGroup group
        {
            get { return m_Group; }
            set
            {
                if (m_Group != null) m_Group.UnregisterToggle(this);
                m_Group = value;
                if (m_Group != null && IsActive()) m_Group.RegisterToggle(this);
                if (value != null && isOn && IsActive()) value.NotifyToggleOn(this);
            }
        }

        // In an active group, turning on turns the others off; the last one on stays on unless the group allows none.
        void Set(bool value)
        {
            if (m_IsOn == value) return;
            var group = m_Group != null && m_Group.isActiveAndEnabled && IsActive() ? m_Group : null;
            // When the last toggle on in a group that allows none off is turned off, this returns
            // with no event; Unity's Toggle puts it back on and still raises onValueChanged with
            // true.
            if (group != null && !value && !group.allowSwitchOff && !group.AnyOtherOn(this)) return;
            m_IsOn = value;
            if (group != null && value) group.NotifyToggleOn(this);
            // Unity's Toggle fades the graphic's alpha instead of enabling or disabling it.
            if (graphic != null) graphic.enabled = m_IsOn;
            onValueChanged.Invoke(m_IsOn);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left) return;
            if (!IsActive() || !IsInteractable()) return;
            isOn = !isOn;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // Unity also notifies the group when this toggle is already on, turning the others
            // off; this stub only registers it.
            if (m_Group != null) m_Group.RegisterToggle(this);
        }

        protected override void OnDisable()
        {
            if (m_Group != null) m_Group.UnregisterToggle(this);
            base.OnDisable();
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;
        readonly List<Toggle> toggles = new List<Toggle>();

        public void RegisterToggle(Toggle toggle) { if (!toggles.Contains(toggle)) toggles.Add(toggle); }
        public void UnregisterToggle(Toggle toggle) { toggles.Remove(toggle); }

        public void NotifyToggleOn(Toggle toggle)
        {
            // No check that the toggle belongs to this group; Unity throws an ArgumentException
            // for one that does not.
            foreach (var t in toggles.ToArray()) if (t != toggle) t.isOn = false;
        }

        internal bool allowSwitchOff { get { return m_AllowSwitchOff; } }
        internal bool AnyOtherOn(Toggle toggle) { return toggles.Any(t => t != toggle && t.isOn); }

        // A group that allows none off starts with one toggle on.
        protected override void Start()
        {
            base.Start();
            // Unity also turns off all but the first toggle that is on when several are on; this
            // stub only switches the first on when none is.
            if (!m_AllowSwitchOff && toggles.Count > 0 && !AnyOtherOn(null)) toggles[0].isOn = true;
        }
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        [SerializeField] RectTransform m_FillRect;
        [SerializeField] RectTransform m_HandleRect;
        [SerializeField] float m_MinValue;
        [SerializeField] float m_MaxValue = 1f;
        [SerializeField] bool m_WholeNumbers;
        [SerializeField] protected float m_Value;
        [SerializeField] SliderEvent m_OnValueChanged = new SliderEvent();

        public RectTransform fillRect { get { return m_FillRect; } set { m_FillRect = value; } }
        public RectTransform handleRect { get { return m_HandleRect; } set { m_HandleRect = value; } }
        public float minValue { get { return m_MinValue; } set { m_MinValue = value; Set(m_Value, true); } }
        public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; Set(m_Value, true); } }
        public bool wholeNumbers { get { return m_WholeNumbers; } set { m_WholeNumbers = value; Set(m_Value, true); } }
        public SliderEvent onValueChanged { get { return UnityEventBase.Of(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }

        public virtual float value { get { return m_WholeNumbers ? Mathf.Round(m_Value) : m_Value; } set { Set(value, true); } }
        public float normalizedValue
        {
            get { return Mathf.Approximately(m_MinValue, m_MaxValue) ? 0f : Mathf.InverseLerp(m_MinValue, m_MaxValue, value); }
            set { this.value = Mathf.Lerp(m_MinValue, m_MaxValue, value); }
        }

        protected virtual void Set(float input, bool sendCallback)
        {
            var v = Mathf.Clamp(input, Mathf.Min(m_MinValue, m_MaxValue), Mathf.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers) v = Mathf.Round(v);
            if (m_Value == v) return;
            // Unity's Slider also moves the fill and handle rects to match the new value; this
            // stub leaves them as they are.
            m_Value = v;
            if (sendCallback) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class InputField : Selectable
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }
        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] protected Graphic m_Placeholder;
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] SubmitEvent m_OnEndEdit = new SubmitEvent();
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public Graphic placeholder { get { return m_Placeholder; } set { m_Placeholder = value; } }
        public SubmitEvent onEndEdit { get { return UnityEventBase.Of(ref m_OnEndEdit, this); } set { m_OnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return UnityEventBase.Of(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }
        // Asked for each typed character (the player's `type` command types them).
        public OnValidateInput onValidateInput { get; set; }

        // Stand-in only: the user selects the field's text and types `typed`, as the engine's input does: each character
        // passes onValidateInput ('\0' drops it), the text changes per character (onValueChanged), then editing ends (onEndEdit).
        internal void Type(string typed)
        {
            text = "";
            foreach (var ch in typed)
            {
                var c = onValidateInput != null ? onValidateInput(m_Text, m_Text.Length, ch) : ch;
                if (c != '\0') text = m_Text + c;
            }
            onEndEdit.Invoke(m_Text);
        }

        // The placeholder shows while the text is empty.
        public string text
        {
            get { return m_Text; }
            set
            {
                value = value ?? string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                if (m_Placeholder != null) m_Placeholder.enabled = value.Length == 0;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            [SerializeField] string m_Text;
            [SerializeField] Sprite m_Image;

            public OptionData() { }
            public OptionData(string text) { m_Text = text; }
            public OptionData(string text, Sprite image) { m_Text = text; m_Image = image; }

            public string text { get { return m_Text; } set { m_Text = value; } }
            public Sprite image { get { return m_Image; } set { m_Image = value; } }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        [SerializeField] int m_Value;
        [SerializeField] List<OptionData> m_Options = new List<OptionData>();
        [SerializeField] DropdownEvent m_OnValueChanged = new DropdownEvent();

        public List<OptionData> options { get { return m_Options; } set { m_Options = value; } }
        public DropdownEvent onValueChanged { get { return UnityEventBase.Of(ref m_OnValueChanged, this); } set { m_OnValueChanged = value; } }

        public int value
        {
            get { return m_Value; }
            set
            {
                var v = Mathf.Clamp(value, 0, Math.Max(0, m_Options.Count - 1));
                if (m_Value == v) return;
                m_Value = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetValueWithoutNotify(int input) { m_Value = Mathf.Clamp(input, 0, Math.Max(0, m_Options.Count - 1)); }

        /// <summary>
        /// Empty here: Unity's Dropdown writes the chosen option's text and image into its caption
        /// graphics.
        /// </summary>
        public void RefreshShownValue() { }

        public void AddOptions(List<string> options) { m_Options.AddRange(options.Select(o => new OptionData(o))); }
    }
}
