// Stand-in for DG.Tweening (DOTween): a small working tween library. Tweens advance with each
// frame of the stand-in engine (unscaled with SetUpdate(true)), ease, wait their delay, loop, and
// call their callbacks, OnComplete last. A tween whose target is destroyed is killed.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InBack, OutBack, InOutBack, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public abstract class Tween
    {
        internal object target;
        internal float duration, delay, elapsed, delayElapsed;
        internal int loops = 1, loopsDone;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal AnimationCurve curve;
        internal bool unscaled, started, playing = true, active = true, completed;
        internal TweenCallback onComplete, onStart, onUpdate, onKill, onStepComplete;
        public float timeScale = 1f;
        public object id;

        internal abstract void Begin();
        internal abstract void Apply(float t);

        internal void Step(float dt)
        {
            if (!active || !playing) return;
            if (target is UnityEngine.Object o && !o) { DoKill(false); return; }
            dt *= timeScale;
            if (delayElapsed < delay) { delayElapsed += dt; if (delayElapsed < delay) return; dt = delayElapsed - delay; }
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            elapsed += dt;
            while (true)
            {
                float p = duration <= 0 ? 1f : Mathf.Clamp01(elapsed / duration);
                bool back = loopType == LoopType.Yoyo && loopsDone % 2 == 1;
                Apply(Eval(back ? 1 - p : p));
                onUpdate?.Invoke();
                if (p < 1f) return;
                loopsDone++;
                onStepComplete?.Invoke();
                if (loops >= 0 && loopsDone >= loops) { Finish(); return; }
                elapsed -= duration;
                if (loopType == LoopType.Incremental) Begin();
                if (duration <= 0) return;
            }
        }

        void Finish()
        {
            completed = true; playing = false; active = false;
            onComplete?.Invoke();
            onKill?.Invoke();
        }

        internal float Eval(float t)
        {
            if (curve != null) return curve.Evaluate(t);
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
                case Ease.OutSine: return Mathf.Sin(t * Mathf.PI / 2);
                case Ease.InOutSine: return -(Mathf.Cos(Mathf.PI * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - Mathf.Pow(-2 * t + 2, 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - Mathf.Pow(1 - t, 3);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2;
                case Ease.InBack: return 2.70158f * t * t * t - 1.70158f * t * t;
                case Ease.OutBack: return 1 + 2.70158f * Mathf.Pow(t - 1, 3) + 1.70158f * Mathf.Pow(t - 1, 2);
                case Ease.InOutBack: return t < 0.5f ? Mathf.Pow(2 * t, 2) * (3.5949f * 2 * t - 2.5949f) / 2 : (Mathf.Pow(2 * t - 2, 2) * (3.5949f * (t * 2 - 2) + 2.5949f) + 2) / 2;
                case Ease.OutBounce:
                    if (t < 1 / 2.75f) return 7.5625f * t * t;
                    if (t < 2 / 2.75f) { t -= 1.5f / 2.75f; return 7.5625f * t * t + 0.75f; }
                    if (t < 2.5 / 2.75) { t -= 2.25f / 2.75f; return 7.5625f * t * t + 0.9375f; }
                    t -= 2.625f / 2.75f; return 7.5625f * t * t + 0.984375f;
                default: return 1 - (1 - t) * (1 - t);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!active) return;
            if (complete) { DoComplete(); return; }
            active = false; playing = false;
            onKill?.Invoke();
        }
        internal void DoComplete()
        {
            if (!active) return;
            if (!started) { started = true; Begin(); onStart?.Invoke(); }
            Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f);
            Finish();
        }
    }

    // Like DOTween's own, these take a null or finished tween quietly.
    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false) { if (t != null) t.DoKill(complete); }
        public static void Complete(this Tween t) { if (t != null) t.DoComplete(); }
        public static bool IsActive(this Tween t) { return t != null && t.active; }
        public static bool IsPlaying(this Tween t) { return t != null && t.active && t.playing; }
        public static void Play(this Tween t) { if (t != null && t.active) t.playing = true; }
    }

    sealed class WaitForTween : YieldInstruction { public Tween t; }

    public class Tweener : Tween
    {
        readonly Action begin;
        readonly Action<float> apply;
        internal Tweener(object target, float duration, Action begin, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.begin = begin; this.apply = apply;
        }
        internal override void Begin() { begin?.Invoke(); }
        internal override void Apply(float t) { apply(t); }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        internal static T Add<T>(T t) where T : Tween { if (!tweens.Contains(t)) tweens.Add(t); return t; }
        internal static void Step()
        {
            foreach (var t in tweens.ToList())
            {
                if (!t.active) { tweens.Remove(t); continue; }
                t.Step(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            tweens.RemoveAll(t => !t.active);
        }
        public static int KillAll(bool complete = false) { var n = tweens.Count; foreach (var t in tweens.ToList()) t.DoKill(complete); tweens.Clear(); return n; }
        public static int Kill(object targetOrId, bool complete = false)
        {
            var list = tweens.Where(t => Equals(t.target, targetOrId) || Equals(t.id, targetOrId)).ToList();
            foreach (var t in list) t.DoKill(complete);
            return list.Count;
        }
        internal static Tweener Make(object target, float duration, Action begin, Action<float> apply) { return Add(new Tweener(target, duration, begin, apply)); }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var t = DOTween.Make(null, 0f, null, _ => { });
            t.delay = delay; t.unscaled = ignoreTimeScale;
            t.OnComplete(callback);
            return t;
        }
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return DOTween.Make(null, duration, null, t => onVirtualUpdate(Mathf.LerpUnclamped(from, to, t)));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetEase<T>(this T t, AnimationCurve curve) where T : Tween { t.curve = curve; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static float Snap(float v, bool snap) { return snap ? Mathf.Round(v) : v; }
        static Vector3 Snap(Vector3 v, bool snap) { return snap ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v; }

        public static Tweener DOMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.position, p => t.position = Snap(Vector3.LerpUnclamped(from, end, p), snapping));
        }
        static Tweener Axis(Transform t, int axis, float end, float duration, bool snapping, bool local)
        {
            float from = 0;
            return DOTween.Make(t, duration, () => from = (local ? t.localPosition : t.position)[axis], p =>
            {
                var v = local ? t.localPosition : t.position;
                v[axis] = Snap(Mathf.LerpUnclamped(from, end, p), snapping);
                if (local) t.localPosition = v; else t.position = v;
            });
        }
        public static Tweener DOMoveX(this Transform t, float end, float duration, bool snapping = false) { return Axis(t, 0, end, duration, snapping, false); }
        public static Tweener DOMoveY(this Transform t, float end, float duration, bool snapping = false) { return Axis(t, 1, end, duration, snapping, false); }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration, bool snapping = false) { return Axis(t, 1, end, duration, snapping, true); }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration, bool snapping = false)
        {
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.localPosition, p => t.localPosition = Snap(Vector3.LerpUnclamped(from, end, p), snapping));
        }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            var from = Vector3.zero;
            return DOTween.Make(t, duration, () => from = t.localScale, p => t.localScale = Vector3.LerpUnclamped(from, end, p));
        }
        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(Vector3.one * end, duration); }
        public static Tweener DORotate(this Transform t, Vector3 end, float duration, RotateMode mode = RotateMode.Fast)
        {
            var from = Vector3.zero; var q0 = Quaternion.identity; var q1 = Quaternion.Euler(end);
            return DOTween.Make(t, duration, () => { from = t.eulerAngles; q0 = t.rotation; }, p =>
            {
                // In this stub, every mode other than Fast moves the Euler angles toward end as an
                // absolute target. In DOTween, WorldAxisAdd and LocalAxisAdd instead add end to
                // the current rotation.
                if (mode == RotateMode.Fast) t.rotation = Quaternion.SlerpUnclamped(q0, q1, p);
                else t.eulerAngles = Vector3.LerpUnclamped(from, end, p);
            });
        }
        public static Tweener DOLookAt(this Transform t, Vector3 towards, float duration)
        {
            var q0 = Quaternion.identity; var q1 = Quaternion.identity;
            return DOTween.Make(t, duration, () => { q0 = t.rotation; q1 = Quaternion.LookRotation(towards - t.position); }, p => t.rotation = Quaternion.SlerpUnclamped(q0, q1, p));
        }
        /// <summary>
        /// Here a single Tweener with its ease forced to Linear traces numJumps parabolas, where
        /// DOTween returns a Sequence. For example, numJumps 2 at p 0.25 gives f 0.5, which puts
        /// the arc at its peak, with jumpPower added to the height.
        /// </summary>
        public static Tweener DOJump(this Transform t, Vector3 end, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            var from = Vector3.zero;
            var tw = DOTween.Make(t, duration, () => from = t.position, p =>
            {
                var v = Vector3.LerpUnclamped(from, end, p);
                float f = (p * numJumps) % 1f;
                v.y += jumpPower * 4f * f * (1 - f);
                t.position = Snap(v, snapping);
            });
            tw.ease = Ease.Linear;
            return tw;
        }
        public static Tweener DOAnchorPosX(this RectTransform t, float end, float duration, bool snapping = false)
        {
            float from = 0;
            return DOTween.Make(t, duration, () => from = t.anchoredPosition.x, p => t.anchoredPosition = new Vector2(Snap(Mathf.LerpUnclamped(from, end, p), snapping), t.anchoredPosition.y));
        }
        public static Tweener DOAnchorPosY(this RectTransform t, float end, float duration, bool snapping = false)
        {
            float from = 0;
            return DOTween.Make(t, duration, () => from = t.anchoredPosition.y, p => t.anchoredPosition = new Vector2(t.anchoredPosition.x, Snap(Mathf.LerpUnclamped(from, end, p), snapping)));
        }
        public static Tweener DOFade(this Graphic g, float end, float duration)
        {
            float from = 0;
            return DOTween.Make(g, duration, () => from = g.color.a, p => { var c = g.color; c.a = Mathf.LerpUnclamped(from, end, p); g.color = c; });
        }
    }

    // Stands in for the DOTween Pro component that plays a tween set up in the editor: here a
    // scale or move to its end value over its duration.
    public class DOTweenAnimation : MonoBehaviour
    {
        public enum AnimationType { Scale, Move, LocalMove }
        public AnimationType animationType;
        public Vector3 endValueV3 = Vector3.one;
        public float duration = 1f, delay;
        public Ease easeType = Ease.OutQuad;
        public int loops = 1;
        public LoopType loopType;
        public bool isIndependentUpdate;
        public Tween tween;
        public void DOPlay()
        {
            if (tween != null && tween.IsActive()) { tween.Play(); return; }
            tween = animationType == AnimationType.Scale ? transform.DOScale(endValueV3, duration)
                : animationType == AnimationType.Move ? transform.DOMove(endValueV3, duration) : transform.DOLocalMove(endValueV3, duration);
            tween.SetEase(easeType).SetDelay(delay).SetLoops(loops, loopType).SetUpdate(isIndependentUpdate);
        }
    }
}
