// Stand-in for DOTween (DG.Tweening): tweens that change the value they name each frame on the engine's clock.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal readonly object target;
        internal readonly float duration;
        internal float delay, elapsed;
        internal Action start;
        internal TweenCallback onComplete;
        internal Action<float> apply;
        internal bool started, finished;

        internal Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenRunner.Add(this);
        }

        /// <summary>Advances by dt with DOTween's default ease (out-quad); true once complete, or killed with its target.</summary>
        internal bool Step(float dt)
        {
            if (target is UnityEngine.Object o && o == null) return finished = true;
            elapsed += dt;
            if (elapsed < delay) return false;
            if (!started) { started = true; start?.Invoke(); }
            float t = duration <= 0 ? 1 : Mathf.Clamp01((elapsed - delay) / duration);
            apply?.Invoke(1 - (1 - t) * (1 - t));
            if (t < 1) return false;
            finished = true;
            onComplete?.Invoke();
            return true;
        }
    }

    public sealed class Tweener : Tween
    {
        internal Action swap;
        internal Tweener(object target, float duration) : base(target, duration) { }

        /// <summary>Runs from the value the target has when the tween starts to end.</summary>
        internal static Tweener To<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
        {
            var tween = new Tweener(target, duration);
            T from = default, to = end;
            tween.start = () => from = get();
            tween.swap = () => { to = get(); set(end); tween.start = () => from = end; };
            tween.apply = k => set(lerp(from, to, k));
            return tween;
        }
    }

    /// <summary>Hidden object whose Update advances every running tween.</summary>
    sealed class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        readonly List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            instance.tweens.Add(tween);
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
        }
    }

    sealed class TweenCompletion : CustomYieldInstruction
    {
        readonly Tween tween;
        internal TweenCompletion(Tween tween) { this.tween = tween; }
        public override bool keepWaiting => !tween.finished;
    }

    public static class TweenExtensions
    {
        public static CustomYieldInstruction WaitForCompletion(this Tween t) => new TweenCompletion(t);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>The target jumps to the tween's end value now and runs back to the value it had.</summary>
        public static Tweener From(this Tweener t)
        {
            t.swap();
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        static Vector3 Lerp(Vector3 a, Vector3 b, float k) => a + (b - a) * k;

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => Tweener.To(target, () => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration, Lerp);

        /// <summary>
        /// snapping is ignored here, whereas in DOTween true rounds each tweened value to whole
        /// numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => Tweener.To(target, () => target.position, v => target.position = v, endValue, duration, Lerp);
    }

    public static class ShortcutExtensionsTMPText
    {
        public static Tweener DOFade(this TMP_Text target, float endValue, float duration)
            => Tweener.To(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration, (x, y, k) => x + (y - x) * k);
    }
}
