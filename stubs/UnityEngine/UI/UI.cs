// Stand-in for UnityEngine.UI: the UI components hold their values; a Button's onClick runs when
// it is clicked and interactable, a Slider or Toggle fires onValueChanged when its value changes.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }
    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        float fill = 1f;
        public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
    }
    public class RawImage : MaskableGraphic { }
    public class Text : MaskableGraphic
    {
        public string text = "";
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        /// <summary>
        /// Does nothing here, where Unity brings every canvas's layout and graphics up to date at
        /// once.
        /// </summary>
        public static void ForceUpdateCanvases() { }
    }
    public class CanvasGroup : Component { public float alpha = 1f; public bool interactable = true, blocksRaycasts = true, ignoreParentGroups; }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; t != null; t = t.parent)
            {
                var g = t.GetComponent<CanvasGroup>();
                if (g != null && !g.interactable) return false;
                if (g != null && g.ignoreParentGroups) break;
            }
            return true;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        /// <summary>
        /// Ignores which pointer button clicked, where Unity's Button reacts to the left button
        /// only.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) { Press(); }
        // A click runs onClick only while the button is active and interactable.
        public bool Press()
        {
            if (!IsActive() || !IsInteractable()) return false;
            onClick.Invoke();
            return true;
        }
    }
    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        bool on;
        public bool isOn { get { return on; } set { if (on == value) return; on = value; onValueChanged.Invoke(value); } }
        public void OnPointerClick(PointerEventData eventData) { Press(); }
        public bool Press() { if (!IsActive() || !IsInteractable()) return false; isOn = !isOn; return true; }
    }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public float minValue = 0f, maxValue = 1f;
        public bool wholeNumbers;
        float v;
        public float value
        {
            get { return v; }
            set
            {
                var n = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) n = Mathf.Round(n);
                if (n == v) return;
                v = n;
                onValueChanged.Invoke(n);
            }
        }
        /// <summary>
        /// Clamps the value but does not round it when wholeNumbers is set, unlike Unity.
        /// </summary>
        public void SetValueWithoutNotify(float n) { v = Mathf.Clamp(n, minValue, maxValue); }
    }

    public class ScrollRect : UIBehaviour
    {
        [Serializable] public class ScrollRectEvent : UnityEvent<Vector2> { }
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        Vector2 pos;
        /// <summary>
        /// Stores the value and fires onValueChanged but moves no content, where Unity scrolls the
        /// content to match.
        /// </summary>
        public Vector2 normalizedPosition { get { return pos; } set { pos = value; onValueChanged.Invoke(value); } }
    }
}

namespace UnityEngine
{
}
