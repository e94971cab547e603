/*
 * Runs the game from typed commands. Boot restores static fields, resets the engine, prefs and
 * scene registry, registers the scenes, loads StartMenu and runs two frames. Run parses one line
 * and turns it into button presses, slider values, key presses, synthetic touches spread over
 * frames, push messages, or a printout of the visible UI. Find looks objects up by name in scene
 * order, searching only through active objects. Each of these actions runs at least one frame, so
 * its effects happen before the next command.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Start
{
    /// <summary>
    /// Does the engine's part: registers the scenes, loads the first, and turns each typed command
    /// into frames with input.
    /// </summary>
    public static class Host
    {
        // Each boot starts as a fresh program would: the game's static fields hold what they held
        // before the first boot.
        static List<(System.Reflection.FieldInfo field, object value)> statics;
        /// <summary>
        /// The first call records the value of every static field in the game's assembly. Every
        /// later call writes those values back. For reference types the recorded value is the same
        /// object, so changes made inside that object stay.
        /// </summary>
        static void ResetStatics()
        {
            if (statics == null)
            {
                statics = new List<(System.Reflection.FieldInfo, object)>();
                foreach (var type in typeof(Account).Assembly.GetTypes())
                {
                    // Static fields of open generic types can't be read without type arguments.
                    if (type.ContainsGenericParameters) continue;
                    // DeclaredOnly records each field once, under its own type. Constants have no
                    // storage to set, and readonly fields are left untouched.
                    foreach (var f in type.GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
                        if (!f.IsLiteral && !f.IsInitOnly) statics.Add((f, f.GetValue(null)));
                }
                // On the first boot the fields still hold their starting values, so there is
                // nothing to restore.
                return;
            }
            foreach (var (f, v) in statics) f.SetValue(null, v);
        }

        public static void Boot()
        {
            // Statics are restored before the engine, prefs and scene registry are reset and the
            // scenes are registered again.
            ResetStatics();
            Engine.Reset();
            PlayerPrefs.Reload();
            Application.quitting = false;
            SceneManager.ClearRegistry();
            Scenes.Register();
            SceneManager.LoadScene("StartMenu");
            Frames(2);
        }

        public static void Frames(int n)
        {
            // No frame runs once the application has quit.
            for (int i = 0; i < n && !Application.quitting; i++) Engine.Frame();
        }

        public static void Quit()
        {
            Application.Quit();
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way under any locale.
        /// </summary>
        static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        // Runs one command; false once the program should end.
        public static bool Run(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            // A blank line or a line starting with # does nothing and keeps the program running.
            if (parts.Length == 0 || parts[0].StartsWith("#")) return true;
            Engine.Log("> " + line.Trim());
            try
            {
                switch (parts[0])
                {
                    // The remaining words are joined with single spaces, so "click Close  Button"
                    // looks for "Close Button".
                    case "click": Click(string.Join(" ", parts.Skip(1))); break;
                    // Every word but the last forms the name, and the last is the value: "slide
                    // Music Volume 0.5" sets "Music Volume" to 0.5.
                    case "slide": Slide(string.Join(" ", parts.Skip(1).Take(parts.Length - 2)), F(parts[parts.Length - 1])); break;
                    // Coordinates are x and z on the world plane where y is 0.
                    case "tap": Tap(new Vector3(F(parts[1]), 0, F(parts[2]))); break;
                    case "drag": Drag(new Vector3(F(parts[1]), 0, F(parts[2])), new Vector3(F(parts[3]), 0, F(parts[4]))); break;
                    case "pinch": Pinch(F(parts[1])); break;
                    // The key name is matched without regard to case.
                    case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), parts[1], true)); Frames(2); break;
                    // Seconds convert at 30 frames each, with at least one frame: "wait 0.5" runs
                    // 15 frames, and "wait 0" runs 1.
                    case "wait": Frames(Math.Max(1, (int)Math.Round(F(parts[1]) * 30))); break;
                    case "push": Push(parts.Skip(1)); break;
                    case "show": Show(); break;
                    // quit ends the loop without calling Application.Quit.
                    case "quit": return false;
                    default: Engine.Log("Unknown command: " + parts[0]); break;
                }
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
            {
                // A missing argument, an unreadable number or an unknown key name is logged and
                // the loop continues. Any other exception propagates.
                Engine.Log("Bad command: " + line.Trim());
            }
            // This turns false once something in the game has quit the application.
            return !Application.quitting;
        }

        static IEnumerable<GameObject> Ordered()
        {
            // Roots are walked in Engine.Roots order, depth first, with each parent before its
            // children.
            foreach (var root in Engine.Roots())
                foreach (var go in Walk(root.transform)) yield return go;
        }

        static IEnumerable<GameObject> Walk(Transform t)
        {
            // An object that isn't active itself hides its whole subtree.
            if (!t.gameObject.activeSelf) yield break;
            yield return t.gameObject;
            foreach (Transform c in t)
                foreach (var g in Walk(c)) yield return g;
        }

        public static GameObject Find(string name)
        {
            // The last object in scene order that has the name and a Button, Toggle or Slider
            // wins. Only when none exists does the last object with that name win.
            return Ordered().LastOrDefault(g => g.name == name && (g.GetComponent<Button>() != null || g.GetComponent<Toggle>() != null || g.GetComponent<Slider>() != null))
                ?? Ordered().LastOrDefault(g => g.name == name);
        }

        static void Click(string name)
        {
            var go = Find(name);
            var button = go == null ? null : go.GetComponent<Button>();
            var toggle = go == null ? null : go.GetComponent<Toggle>();
            if (button == null && toggle == null) { Engine.Log("No button named " + name); return; }
            // A Button takes precedence when an object has both components.
            var selectable = (Selectable)button ?? toggle;
            if (!selectable.IsActive() || !selectable.IsInteractable()) { Engine.Log(name + " is not interactable"); return; }
            // A finger can't reach a button slid off the screen.
            if (!((RectTransform)go.transform).ScreenRect().Overlaps(new Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height))) { Engine.Log(name + " is off the screen"); return; }
            // Presses, slider changes and push deliveries all run inside Engine.Guard.
            Engine.Guard(() => { if (button != null) button.Press(); else toggle.Press(); });
            Frames(1);
        }

        static void Slide(string name, float value)
        {
            var go = Find(name);
            var slider = go == null ? null : go.GetComponent<Slider>();
            if (slider == null) { Engine.Log("No slider named " + name); return; }
            if (!slider.IsActive() || !slider.IsInteractable()) { Engine.Log(name + " is not interactable"); return; }
            // Setting value directly fires onValueChanged, unlike Build.Slider's starting value.
            Engine.Guard(() => slider.value = value);
            Frames(1);
        }

        static Vector2 Screen(Vector3 world)
        {
            var cam = Camera.main;
            // With no main camera, every world point maps to the screen centre.
            if (cam == null) return new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            var p = cam.WorldToScreenPoint(world);
            return new Vector2(p.x, p.y);
        }

        static Touch Finger(int id, Vector2 p, Vector2 delta, TouchPhase phase)
        {
            // Every synthetic touch has tapCount 1 and lasts one engine frame.
            return new Touch { fingerId = id, position = p, rawPosition = p, deltaPosition = delta, phase = phase, tapCount = 1, deltaTime = Engine.FrameTime };
        }

        static void Tap(Vector3 world)
        {
            var p = Screen(world);
            // A tap takes four frames: Began, Stationary, Ended, and then a frame with no touches.
            Input.SetTouches(Finger(0, p, Vector2.zero, TouchPhase.Began)); Frames(1);
            Input.SetTouches(Finger(0, p, Vector2.zero, TouchPhase.Stationary)); Frames(1);
            Input.SetTouches(Finger(0, p, Vector2.zero, TouchPhase.Ended)); Frames(1);
            Input.SetTouches(); Frames(1);
        }

        static void Drag(Vector3 from, Vector3 to)
        {
            // The finger stays over the world point it drags, wherever the camera goes meanwhile.
            Vector2 a = Screen(from);
            // Each step recomputes the screen point, so camera movement during the drag is
            // followed.
            const int steps = 24;
            Input.SetTouches(Finger(0, a, Vector2.zero, TouchPhase.Began)); Frames(1);
            var last = a;
            for (int i = 1; i <= steps; i++)
            {
                // The factor 1.25 brings the finger to the destination at step 20, since 20 × 1.25
                // / 24 is over 1. Steps 20 to 24 then hold it there for five frames.
                var p = Screen(Vector3.Lerp(from, to, Mathf.Min(1f, i * 1.25f / steps)));
                // Each delta is measured from the previous screen position, not from the start.
                Input.SetTouches(Finger(0, p, p - last, TouchPhase.Moved)); Frames(1);
                last = p;
            }
            Input.SetTouches(Finger(0, Screen(to), Vector2.zero, TouchPhase.Ended)); Frames(1);
            Input.SetTouches(); Frames(1);
        }

        static void Pinch(float factor)
        {
            // Two fingers start 200 pixels apart, level with each other and centred on the screen.
            var c = new Vector2(UnityEngine.Screen.width / 2f, UnityEngine.Screen.height / 2f);
            const float start = 200f;
            const int steps = 10;
            Input.SetTouches(Finger(0, c - Vector2.right * start / 2, Vector2.zero, TouchPhase.Began), Finger(1, c + Vector2.right * start / 2, Vector2.zero, TouchPhase.Began));
            Frames(1);
            float last = start;
            for (int i = 1; i <= steps; i++)
            {
                // For factor 2 the gap grows from 200 to 400 in ten steps of 20, and each finger
                // moves 10 per step. A factor below 1 brings the fingers closer together.
                float d = Mathf.Lerp(start, start * factor, (float)i / steps);
                var delta = Vector2.right * (d - last) / 2;
                Input.SetTouches(Finger(0, c - Vector2.right * d / 2, -delta, TouchPhase.Moved), Finger(1, c + Vector2.right * d / 2, delta, TouchPhase.Moved));
                Frames(1);
                last = d;
            }
            // Both fingers lift at the final gap, and then a frame runs with no touches.
            Input.SetTouches(Finger(0, c - Vector2.right * last / 2, Vector2.zero, TouchPhase.Ended), Finger(1, c + Vector2.right * last / 2, Vector2.zero, TouchPhase.Ended));
            Frames(1);
            Input.SetTouches(); Frames(1);
        }

        static void Push(IEnumerable<string> pairs)
        {
            var data = new Dictionary<string, string>();
            foreach (var p in pairs)
            {
                var i = p.IndexOf('=');
                // Pairs split at the first '='. A word with no '=' or starting with '=' is
                // skipped, a value may itself contain '=', and a repeated key keeps its last
                // value.
                if (i > 0) data[p.Substring(0, i)] = p.Substring(i + 1);
            }
            Engine.Guard(() => Firebase.Messaging.FirebaseMessaging.Deliver(data));
            Frames(1);
        }

        // Prints every active Text and Button, in scene order.
        public static void Show()
        {
            foreach (var go in Ordered())
            {
                if (!go.activeInHierarchy) continue;
                var text = go.GetComponent<Text>();
                if (text != null && text.enabled) Engine.Log("  text " + go.name + ": " + text.text);
                var button = go.GetComponent<Button>();
                // A Button that is enabled but not interactable is marked "(off)".
                if (button != null && button.enabled) Engine.Log("  button " + go.name + (button.IsInteractable() ? "" : " (off)"));
            }
        }
    }
}
