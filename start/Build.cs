/*
 * Creates GameObjects and UI components from code so that scene setup can build menus without the
 * editor. Every UI helper starts from Rect, which gives a RectTransform, a parent and layer 5.
 * Canvas and Panel then stretch that rect to fill its parent, while Text, Image, Button and Slider
 * each add one component to it. Sprite and Clip make empty assets that carry only a name.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Start
{
    // Small helpers that lay out scene objects the way the editor would.
    public static class Build
    {
        public static GameObject Obj(string name, Transform parent = null)
        {
            var go = new GameObject(name);
            // With worldPositionStays false the child keeps its local values rather than being
            // moved to keep its world pose. A null parent leaves the object at the scene root.
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        public static T Add<T>(string name, Transform parent = null) where T : Component
        {
            return Obj(name, parent).AddComponent<T>();
        }

        public static RectTransform Rect(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.layer = 5;
            return (RectTransform)go.transform;
        }

        public static Canvas Canvas(string name, Transform parent = null, int order = 0)
        {
            var rt = Rect(name, parent);
            // Anchors at 0 and 1 with a zero sizeDelta make the rect cover its parent exactly.
            rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero;
            var c = rt.gameObject.AddComponent<Canvas>();
            c.sortingOrder = order;
            return c;
        }

        public static RectTransform Panel(string name, Transform parent, bool full = true)
        {
            var rt = Rect(name, parent);
            // With full false the default anchors and size stay, so the caller places the rect
            // itself.
            if (full) { rt.anchorMin = Vector2.zero; rt.anchorMax = Vector2.one; rt.sizeDelta = Vector2.zero; }
            return rt;
        }

        public static Text Text(string name, Transform parent, string text = "")
        {
            var t = Rect(name, parent).gameObject.AddComponent<Text>();
            t.text = text;
            // Labels don't take raycasts, so a click lands on the button under the label.
            t.raycastTarget = false;
            return t;
        }

        public static Image Image(string name, Transform parent)
        {
            return Rect(name, parent).gameObject.AddComponent<Image>();
        }

        public static T Button<T>(string name, Transform parent, string label = null) where T : Button
        {
            var rt = Rect(name, parent);
            var img = rt.gameObject.AddComponent<Image>();
            var b = rt.gameObject.AddComponent<T>();
            // The button tints this Image as its state changes.
            b.targetGraphic = img;
            // A null label adds no child, but an empty string still adds an empty Text named name
            // + "Text", which callers can later find with GetComponentInChildren.
            if (label != null) Text(name + "Text", rt, label);
            return b;
        }

        public static Button Button(string name, Transform parent, string label = null) { return Button<Button>(name, parent, label); }

        public static Button Button(string name, Transform parent, Action onClick, string label = null)
        {
            var b = Button(name, parent, label);
            b.onClick.AddListener(() => onClick());
            return b;
        }

        public static Slider Slider(string name, Transform parent, float value = 0f)
        {
            var s = Rect(name, parent).gameObject.AddComponent<Slider>();
            // SetValueWithoutNotify sets the starting value without firing onValueChanged
            // listeners.
            s.SetValueWithoutNotify(value);
            return s;
        }

        public static Sprite Sprite(string name) { return new Sprite { name = name }; }
        public static AudioClip Clip(string name) { return new AudioClip { name = name }; }
    }
}
