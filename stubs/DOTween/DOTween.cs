// Stand-in for DG.Tweening (DOTween): tweens really move, scale, recolour, fade or retype their
// target over scaled time (or unscaled time with SetUpdate(true)), sequences run their tweens and
// callbacks in order, and a tween whose target was destroyed stops quietly. A hidden kept object
// drives them every frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public enum ScrambleMode { None, Numerals }

    public class Tween
    {
        internal Object target;
        internal float duration;
        internal bool unscaled, begun, killed, inSequence;
        internal float position;
        internal Action onBegin;
        internal Action<float> onApply;

        internal virtual bool TargetGone => !(target is null) && target == null;

        internal virtual void Goto(float seconds)
        {
            if (!begun) { begun = true; onBegin?.Invoke(); }
            onApply?.Invoke(duration <= 0 ? 1f : Mathf.Clamp01(seconds / duration));
        }

        public void Kill() => killed = true;
    }

    public class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        sealed class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
        readonly List<Item> items = new List<Item>();

        internal override bool TargetGone => items.Exists(i => i.tween != null && !i.done && i.tween.TargetGone);

        Sequence Add(Item item, float length)
        {
            items.Add(item);
            duration = Math.Max(duration, item.at + length);
            return this;
        }

        public Sequence Append(Tween t)
        {
            t.inSequence = true;
            DOTween.active.Remove(t);
            return Add(new Item { at = duration, tween = t }, t.duration);
        }
        public Sequence AppendCallback(TweenCallback callback) => Add(new Item { at = duration, callback = callback }, 0);
        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence PrependInterval(float interval)
        {
            foreach (var i in items) i.at += interval;
            duration += interval;
            return this;
        }

        internal override void Goto(float seconds)
        {
            foreach (var i in items.ToArray())
            {
                if (i.done || seconds < i.at || killed) continue;
                if (i.callback != null)
                {
                    i.done = true;
                    try { i.callback(); }
                    catch (Exception e) { Debug.LogWarning("DOTween callback: " + e.Message); }
                }
                else
                {
                    i.tween.Goto(seconds - i.at);
                    i.done = seconds - i.at >= i.tween.duration;
                }
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static GameObject driver;

        internal static T Play<T>(T t) where T : Tween
        {
            if (driver == null)
            {
                driver = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(driver);
                driver.AddComponent<DOTweenComponent>();
            }
            active.Add(t);
            return t;
        }

        public static Sequence Sequence() => Play(new Sequence());

        internal static Tweener To(Object target, float duration, Action begin, Action<float> apply) =>
            Play(new Tweener { target = target, duration = duration, onBegin = begin, onApply = apply });

        internal static void Tick()
        {
            foreach (var t in active.ToArray())
            {
                if (t.killed || t.TargetGone) { active.Remove(t); continue; }
                t.position += t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
                t.Goto(t.position);
                if (t.position >= t.duration || t.killed) active.Remove(t);
            }
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        void Update() => DOTween.Tick();
    }

    public static class TweenSettingsExtensions
    {
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return DOTween.To(target, duration, () => start = target.position, p => target.position = Vector3.Lerp(start, endValue, p));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 start = default;
            return DOTween.To(target, duration, () => start = target.localPosition, p => target.localPosition = Vector3.Lerp(start, endValue, p));
        }

        /// <summary>Shakes the scale by punch, dying out, and ends on the starting scale.</summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            Vector3 start = default;
            return DOTween.To(target, duration, () => start = target.localScale,
                p => target.localScale = p >= 1 ? start : start + punch * (Mathf.Sin(p * Mathf.PI * Math.Max(1, vibrato)) * (1 - p)));
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            Color start = default;
            return DOTween.To(target, duration, () => start = target.color, p => target.color = Color.Lerp(start, endValue, p));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            float start = 0;
            return DOTween.To(target, duration, () => start = target.color.a, p =>
            {
                var c = target.color;
                c.a = Mathf.Lerp(start, endValue, p);
                target.color = c;
            });
        }

        /// <summary>Types endValue in, one more character as time goes on.</summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            return DOTween.To(target, duration, null, p => target.text = endValue.Substring(0, (int)Math.Ceiling(p * endValue.Length)));
        }
    }

    /// <summary>A path through its waypoints, made when asked for.</summary>
    public class DOTweenPath : MonoBehaviour
    {
        public List<Vector3> wps = new List<Vector3>();
        public float duration = 1f;

        public Tween GetTween()
        {
            var t = transform;
            var points = new List<Vector3>();
            return DOTween.To(t, duration, () => { points.Clear(); points.Add(t.position); points.AddRange(wps); }, p =>
            {
                if (points.Count < 2) return;
                float f = p * (points.Count - 1);
                int i = Math.Min((int)f, points.Count - 2);
                t.position = Vector3.Lerp(points[i], points[i + 1], f - i);
            });
        }
    }

    /// <summary>An inspector-made move of the anchored position to endValueV3.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        public float duration = 1f;
        public Vector3 endValueV3;
        Vector2 startValue;
        Tween tween;

        void Awake() { startValue = ((RectTransform)transform).anchoredPosition; }

        public void DORestart(bool fromHere = false)
        {
            var rt = (RectTransform)transform;
            tween?.Kill();
            var from = fromHere ? rt.anchoredPosition : startValue;
            tween = DOTween.To(rt, duration, () => rt.anchoredPosition = from, p => rt.anchoredPosition = Vector2.Lerp(from, endValueV3, p));
        }
    }
}
