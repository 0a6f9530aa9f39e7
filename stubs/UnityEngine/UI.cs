// Stand-in for the Unity engine's UI (UnityEngine.UI): the components the game's views use, as
// plain state. Button clicks, input and toggles are driven by the host (stubs/Player).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        private Color mColor = Color.white;

        public virtual Color color { get { return mColor; } set { mColor = value; } }
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        /// <summary>
        /// This does nothing here, whereas Unity fades the rendered alpha over the duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
        public void SetAllDirty() { }
    }

    public class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public enum HorizontalWrapMode { Wrap, Overflow }

    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        private string mText = string.Empty;

        public virtual string text { get { return mText; } set { mText = value ?? string.Empty; } }
        public int fontSize = 24;
        public Font font;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public float lineSpacing = 1f;
        public HorizontalWrapMode horizontalOverflow;
        public VerticalWrapMode verticalOverflow;
        public bool resizeTextForBestFit;

        private static int Width(string line)
        {
            int w = 0;
            foreach (char c in line) w += c < 128 ? 1 : 2;
            return w;
        }

        /// <summary>Half the font size for each narrow character of the longest line.</summary>
        public float preferredWidth
        {
            // Unity measures the text with the font's glyphs. Here a character below 128 counts as
            // one and any other as two, so "ab你" at size 24 gives 4 × 12 = 48.
            get
            {
                int max = 0;
                foreach (string l in text.Split('\n')) max = Math.Max(max, Width(l));
                return max * fontSize / 2f;
            }
        }

        /// <summary>Lines (wrapped at the element's width when it has one) times the line height.</summary>
        public float preferredHeight
        {
            get
            {
                float width = rectTransform != null ? rectTransform.sizeDelta.x : 0f;
                int lines = 0;
                foreach (string l in text.Split('\n'))
                {
                    float w = Width(l) * fontSize / 2f;
                    lines += width > 0f ? Math.Max(1, (int)Math.Ceiling(w / width)) : 1;
                }
                return lines * fontSize * 1.2f * lineSpacing;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        public Sprite sprite;
        public Sprite overrideSprite;
        public Type type;
        public FillMethod fillMethod;
        public float fillAmount = 1f;
        public bool preserveAspect;

        /// <summary>
        /// This does nothing here, whereas Unity resizes the element to its sprite's native pixel
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }

        private bool mInteractable = true;
        private Graphic mTargetGraphic;

        public bool interactable { get { return mInteractable; } set { mInteractable = value; } }

        /// <summary>The graphic the button tints; as in Unity's editor, the Graphic on its own element unless set.</summary>
        public Graphic targetGraphic
        {
            get { return mTargetGraphic != null ? mTargetGraphic : GetComponent<Graphic>(); }
            set { mTargetGraphic = value; }
        }
        public Transition transition = Transition.ColorTint;

        public Image image
        {
            get { return targetGraphic as Image ?? GetComponent<Image>(); }
            set { targetGraphic = value; }
        }

        /// <summary>Whether a player's click reaches it: active, enabled, interactable, not blocked by a CanvasGroup.</summary>
        public bool IsInteractable()
        {
            // Unity's IsInteractable checks only the interactable flags of the element and its
            // CanvasGroups. This stub also requires the element to be active and enabled, and
            // treats a group that does not block raycasts as blocking the click.
            if (!mInteractable || !isActiveAndEnabled) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup g = t.GetComponent<CanvasGroup>();
                if (g != null && g.enabled && (!g.interactable || !g.blocksRaycasts)) return false;
            }
            return true;
        }

        /// <summary>
        /// This does nothing here, whereas Unity makes this the EventSystem's selected object.
        /// </summary>
        public void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        private ButtonClickedEvent mOnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick { get { return mOnClick; } set { mOnClick = value; } }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsInteractable()) mOnClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }

        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }

        private string mText = string.Empty;
        private SubmitEvent mOnEndEdit = new SubmitEvent();
        private OnChangeEvent mOnValueChanged = new OnChangeEvent();
        private bool mFocused;

        public Text textComponent;
        public Graphic placeholder;
        public int characterLimit;
        public ContentType contentType;
        public InputType inputType;
        public LineType lineType;
        public bool readOnly;

        public string text
        {
            get { return mText; }
            set
            {
                string v = value ?? string.Empty;
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == mText) return;
                mText = v;
                mOnValueChanged.Invoke(v);
            }
        }

        public bool isFocused { get { return mFocused; } }
        public SubmitEvent onEndEdit { get { return mOnEndEdit; } set { mOnEndEdit = value; } }
        public OnChangeEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }

        public void ActivateInputField() { mFocused = true; }

        public void DeactivateInputField() { mFocused = false; }

        /// <summary>What a player's typing does: focus, set the text, end the edit.</summary>
        public void Type(string value)
        {
            mFocused = true;
            text = value;
            mFocused = false;
            mOnEndEdit.Invoke(mText);
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        private bool mIsOn;
        private ToggleEvent mOnValueChanged = new ToggleEvent();
        public ToggleGroup group;

        public ToggleEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }

        public bool isOn
        {
            get { return mIsOn; }
            set
            {
                if (mIsOn == value) return;
                mIsOn = value;
                if (value && group != null) group.NotifyToggleOn(this);
                mOnValueChanged.Invoke(value);
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (!IsInteractable()) return;
            if (group != null && isOn && !group.allowSwitchOff) return;
            isOn = !isOn;
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        internal void NotifyToggleOn(Toggle on)
        {
            // Only toggles under the group's own root are switched off here, inactive ones
            // included; Unity instead switches off the toggles registered with the group.
            foreach (Toggle t in transform.root.GetComponentsInChildren<Toggle>(true))
            {
                if (t != on && t.group == this) t.isOn = false;
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        private float mValue;
        private SliderEvent mOnValueChanged = new SliderEvent();
        public float minValue;
        public float maxValue = 1f;
        public bool wholeNumbers;

        public SliderEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }

        public float value
        {
            get { return mValue; }
            set
            {
                float v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == mValue) return;
                mValue = v;
                mOnValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get { return maxValue == minValue ? 0f : (mValue - minValue) / (maxValue - minValue); }
            set { this.value = minValue + value * (maxValue - minValue); }
        }
    }

    public class Scrollbar : Selectable
    {
        public float value;
        public float size;
    }

    public class ScrollRect : UIBehaviour
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }

        private ScrollRectEvent mOnValueChanged = new ScrollRectEvent();
        private Vector2 mNormalized = new Vector2(0f, 1f);

        public RectTransform content;
        public RectTransform viewport;
        public bool horizontal = true;
        public bool vertical = true;
        public Vector2 velocity;
        public Scrollbar verticalScrollbar;
        public Scrollbar horizontalScrollbar;

        public ScrollRectEvent onValueChanged { get { return mOnValueChanged; } set { mOnValueChanged = value; } }

        public Vector2 normalizedPosition
        {
            get { return mNormalized; }
            set
            {
                // This stores the value and raises the event on every set, even an unchanged one,
                // without moving any content. Unity moves the content and raises the event only
                // when the position actually changes.
                mNormalized = value;
                mOnValueChanged.Invoke(value);
            }
        }

        public float verticalNormalizedPosition
        {
            get { return mNormalized.y; }
            set { normalizedPosition = new Vector2(mNormalized.x, value); }
        }

        public float horizontalNormalizedPosition
        {
            get { return mNormalized.x; }
            set { normalizedPosition = new Vector2(value, mNormalized.y); }
        }

        public void StopMovement() { velocity = Vector2.zero; }
    }

    public class RectOffset
    {
        public int left;
        public int right;
        public int top;
        public int bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding = new RectOffset();
        public TextAnchor childAlignment;
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing;
        public bool childForceExpandWidth = true;
        public bool childForceExpandHeight = true;
        public bool childControlWidth;
        public bool childControlHeight;
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Vector2 cellSize = new Vector2(100, 100);
        public Vector2 spacing;
        public Constraint constraint;
        public int constraintCount = 2;
    }

    public class ContentSizeFitter : UIBehaviour
    {
        public enum FitMode { Unconstrained, MinSize, PreferredSize }

        public FitMode horizontalFit;
        public FitMode verticalFit;
    }

    public class LayoutElement : UIBehaviour
    {
        public float minWidth = -1;
        public float minHeight = -1;
        public float preferredWidth = -1;
        public float preferredHeight = -1;
        public bool ignoreLayout;
    }

    public static class LayoutRebuilder
    {
        /// <summary>
        /// Both methods are empty, so no layout group or fitter ever positions or sizes anything
        /// here, unlike Unity's immediate and deferred rebuilds.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);
    }

    public class Outline : Shadow { }

    public class Mask : UIBehaviour
    {
        public bool showMaskGraphic = true;
    }

    public class RectMask2D : UIBehaviour { }

    public class CanvasScaler : UIBehaviour { }

    public class GraphicRaycaster : UIBehaviour { }
}
