// Stand-in for DOTween (DG.Tweening): tweens and sequences that move values over game time
// (Time.deltaTime, from the frame after they are made) and call their callbacks when their time comes.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Unset, Linear, InOutSine, OutQuad, Flash }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            FrameRunner.OnFrame += Update;
            FrameRunner.OnReset += tweens.Clear;
        }

        public static Sequence Sequence() => new Sequence();

        internal static void Add(Tween t) => tweens.Add(t);

        static void Update()
        {
            foreach (var t in tweens.ToArray()) t.Tick(Time.deltaTime);
            tweens.RemoveAll(t => t.killed);
        }
    }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal bool playing = true, killed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        readonly int madeInFrame = Time.frameCount;

        internal Tween() { DOTween.Add(this); }

        internal void Tick(float delta)
        {
            if (!playing || killed || madeInFrame == Time.frameCount) return;
            elapsed += delta;
            if (Advance() && elapsed >= duration - 1e-4f)
            {
                killed = true;
                onComplete?.Invoke();
            }
        }

        // Moves to the elapsed time; false while the tween must not complete yet.
        internal abstract bool Advance();

        internal float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
                case Ease.OutQuad: return t * (2 - t);
                // Flash moves linearly all the way here, while in DOTween it swings back and forth
                // between the start and end values.
                default: return t;   // Linear; Flash ends where linear does
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Action begin;
        readonly Action<float, float> apply;   // (eased progress, raw progress)
        bool begun;

        internal Tweener(UnityEngine.Object target, float duration, Action begin, Action<float, float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            this.apply = apply;
        }

        internal override bool Advance()
        {
            if (!target) { killed = true; return false; }
            if (!begun) { begun = true; begin(); }
            float t = duration <= 0 ? 1 : Math.Min(elapsed / duration, 1);
            apply(Eased(t), t);
            return true;
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, TweenCallback>> callbacks = new List<KeyValuePair<float, TweenCallback>>();
        int next;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence PrependInterval(float interval)
        {
            duration += interval;
            for (int i = 0; i < callbacks.Count; i++)
                callbacks[i] = new KeyValuePair<float, TweenCallback>(callbacks[i].Key + interval, callbacks[i].Value);
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            callbacks.Add(new KeyValuePair<float, TweenCallback>(duration, callback));
            return this;
        }

        internal override bool Advance()
        {
            while (next < callbacks.Count && callbacks[next].Key <= elapsed + 1e-4f)
            {
                callbacks[next++].Value?.Invoke();
                if (!playing || killed) return false;
            }
            return next == callbacks.Count;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class TweenExtensions
    {
        public static T Pause<T>(this T t) where T : Tween
        {
            t.playing = false;
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            t.playing = true;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// snapping is ignored here, while in DOTween true rounds the moved values to whole
        /// numbers.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOLocalMove(target, endValue, duration, () => target.localPosition.x,
                v => target.localPosition = new Vector3(v, target.localPosition.y, target.localPosition.z));

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false) =>
            DOLocalMove(target, endValue, duration, () => target.localPosition.y,
                v => target.localPosition = new Vector3(target.localPosition.x, v, target.localPosition.z));

        static Tweener DOLocalMove(Transform target, float endValue, float duration, DOGetter<float> get, DOSetter<float> set)
        {
            float from = 0;
            return new Tweener(target, duration, () => from = get(), (k, t) => set(from + (endValue - from) * k));
        }

        // Random offsets within strength around the start position, fading out; back at the start at the end.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10,
            float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            // vibrato, randomness and snapping are ignored here, while DOTween uses vibrato as the
            // number of shakes and randomness to vary their direction.
            Vector3 start = Vector3.zero;
            return new Tweener(target, duration, () => start = target.localPosition, (k, t) =>
            {
                float f = t >= 1 ? 0 : fadeOut ? 1 - t : 1;
                target.localPosition = start + new Vector3(strength.x * UnityEngine.Random.Range(-1f, 1f),
                    strength.y * UnityEngine.Random.Range(-1f, 1f), strength.z * UnityEngine.Random.Range(-1f, 1f)) * f;
            });
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}
