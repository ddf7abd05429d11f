// Stands in for DOTween (DG.Tweening): a tween takes its target's value when it starts and moves
// it to the end value over its duration with its ease, one step a frame, run by the hidden
// "[DOTween]" object's Update as DOTween's own runner does. Only the shortcuts the scripts call.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    // DOTween's runner object.
    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent runner;
        static readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        void Update()
        {
            foreach (Tween t in tweens.ToArray())
                if (!t.Step(Time.deltaTime)) tweens.Remove(t);
        }
    }
}

namespace DG.Tweening.Core.Surrogates
{
    // The namespace is only named in a using.
    class Surrogates { }
}

namespace DG.Tweening
{
    public enum Ease { Unset, Linear, InQuad, OutQuad, InOutQuad }

    /// <summary>
    /// Tweens here cannot be killed, paused, delayed, looped or given callbacks, unlike DOTween's;
    /// each one simply runs to its end or until its target is destroyed.
    /// </summary>
    public abstract class Tween
    {
        internal Ease ease = Ease.OutQuad;
        internal float duration, elapsed;
        internal UnityEngine.Object target;
        bool started;

        // One frame: false once the tween is complete or its target is gone (DOTween's safe mode).
        internal bool Step(float dt)
        {
            if (!ReferenceEquals(target, null) && target == null) return false;
            if (!started) { started = true; Begin(); }
            elapsed = Math.Min(elapsed + dt, duration);
            float k = duration <= 0 ? 1 : elapsed / duration;
            Apply(Eased(k));
            return elapsed < duration;
        }

        float Eased(float k)
        {
            switch (ease)
            {
                case Ease.Linear: return k;
                case Ease.InQuad: return k * k;
                case Ease.InOutQuad: return k < 0.5f ? 2 * k * k : -1 + (4 - 2 * k) * k;
                // Only four eases are computed; any other value, Unset included, falls back to
                // OutQuad.
                default: return k * (2 - k);
            }
        }

        internal abstract void Begin();
        internal abstract void Apply(float k);
    }

    public abstract class Tweener : Tween { }

    class Tweener<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        readonly T end;
        readonly Func<T, T, float, T> lerp;
        T start;

        internal Tweener(DOGetter<T> getter, DOSetter<T> setter, T end, float duration, Func<T, T, float, T> lerp, UnityEngine.Object target)
        {
            this.getter = getter; this.setter = setter; this.end = end; this.duration = duration; this.lerp = lerp; this.target = target;
            DOTweenComponent.Add(this);
        }

        internal override void Begin() { start = getter(); }
        internal override void Apply(float k) { setter(lerp(start, end, k)); }
    }

    public static class DOTween
    {
        /// <summary>
        /// Only the Vector2 overload exists in this stub, while DOTween has one for each value
        /// type.
        /// </summary>
        public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
        {
            return new Tweener<Vector2>(getter, setter, endValue, duration, (a, b, k) => a + (b - a) * k, null);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener Move(Transform t, DOGetter<Vector3> get, DOSetter<Vector3> set, Vector3 end, float duration)
        {
            return new Tweener<Vector3>(get, set, end, duration, Vector3.LerpUnclamped, t);
        }
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, () => t.position, v => t.position = v, endValue, duration);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, () => t.localPosition, v => t.localPosition = v, endValue, duration);
        }
        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration)
        {
            return new Tweener<float>(() => t.localPosition.z, z => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, z), endValue, duration, Mathf.LerpUnclamped, t);
        }
        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Move(t, () => t.localScale, v => t.localScale = v, endValue, duration);
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration)
        {
            return new Tweener<Quaternion>(() => t.localRotation, q => t.localRotation = q, Quaternion.Euler(endValue), duration, Quaternion.Slerp, t);
        }
    }
}
