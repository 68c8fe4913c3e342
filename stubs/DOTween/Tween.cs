// Stand-in for DOTween (DG.Tweening): DOTween, Tween, Tweener, the enums, and (DG.Tweening.Core) the tween loop on the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear = 1,
        OutQuad = 6,
        InCirc = 24
    }

    public enum LoopType
    {
        Restart,
        Yoyo,
        Incremental
    }

    public enum RotateMode
    {
        Fast,
        FastBeyond360
    }

    public enum ScrambleMode
    {
        None,
        All,
        Uppercase,
        Lowercase,
        Numerals,
        Custom
    }

    public class DOTween
    {
        // With safe mode a tween whose target was destroyed is killed silently.
        public static bool useSafeMode = true;
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        public TweenCallback onStepComplete;

        internal object target;
        internal float duration;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal bool unscaled;
        internal bool active = true;
        internal int createdFrame;

        private bool started;
        private double elapsed;
        private int completedLoops;

        // Reads the start values (on the first update, as DOTween does).
        internal abstract void Startup();

        // Writes the value for eased progress e; increments counts the finished Incremental loops.
        internal abstract void Apply(float e, int increments);

        internal bool TargetDestroyed()
        {
            var o = target as UnityEngine.Object;
            return target is UnityEngine.Object && o == null;
        }

        private void EnsureStarted()
        {
            if (started)
                return;
            started = true;
            Startup();
        }

        internal void Advance(float dt)
        {
            EnsureStarted();
            elapsed += dt;
            while (duration <= 0f || elapsed + 1e-6 >= duration)
            {
                ApplyAt(1f, completedLoops);
                completedLoops++;
                if (onStepComplete != null)
                    onStepComplete();
                if (!active)
                    return;
                if (loops >= 0 && completedLoops >= loops)
                {
                    Finish();
                    return;
                }
                if (duration <= 0f)
                    return;
                elapsed -= duration;
            }
            ApplyAt((float)(elapsed / duration), completedLoops);
        }

        private void ApplyAt(float t, int loop)
        {
            bool backwards = loopType == LoopType.Yoyo && loop % 2 == 1;
            float e = Evaluate(backwards ? 1f - t : t);
            Apply(e, loopType == LoopType.Incremental ? loop : 0);
        }

        private float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InCirc:
                    return 1f - Mathf.Sqrt(Mathf.Max(0f, 1f - t * t));
                // Only Linear and InCirc get their own curve here; every other value falls back to
                // OutQuad, whereas DOTween has many more Ease members, each with its own curve.
                default: // OutQuad, DOTween's default
                    return t * (2f - t);
            }
        }

        private void Finish()
        {
            active = false;
            if (onComplete != null)
                onComplete();
        }

        // Jumps to the end, fires onComplete and kills the tween. No effect on infinite loops.
        internal void CompleteNow()
        {
            if (!active || loops < 0)
                return;
            if (DOTween.useSafeMode && TargetDestroyed())
            {
                active = false;
                return;
            }
            EnsureStarted();
            ApplyAt(1f, Math.Max(loops, 1) - 1);
            Finish();
        }

        internal void KillNow(bool complete)
        {
            if (!active)
                return;
            if (complete && loops >= 0)
                CompleteNow();
            active = false;
        }
    }

    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float, int> apply;

        internal Tweener(object target, float duration, Action startup, Action<float, int> apply)
        {
            this.target = target;
            this.duration = duration;
            this.startup = startup;
            this.apply = apply;
            TweenManager.Add(this);
        }

        internal override void Startup()
        {
            if (startup != null)
                startup();
        }

        internal override void Apply(float e, int increments)
        {
            apply(e, increments);
        }
    }

    public static class TweenExtensions
    {
        public static void Complete(this Tween t)
        {
            if (t != null)
                t.CompleteNow();
        }

        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t != null)
                t.CompleteNow();
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null)
                t.KillNow(complete);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        // 0 counts as 1; -1 loops forever.
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loopType = loopType;
            return SetLoops(t, loops);
        }

        // true: the tween runs on unscaled time (it moves while timeScale is 0).
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
        {
            t.unscaled = isIndependentUpdate;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnStepComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onStepComplete = action;
            return t;
        }
    }
}

namespace DG.Tweening.Core
{
    internal static class TweenManager
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                Engine.OnUpdate += Update;
                // When Engine.OnReset fires, every tween is deactivated and dropped without
                // callbacks; DOTween itself has no such reset.
                Engine.OnReset += () =>
                {
                    foreach (var tw in tweens)
                        tw.active = false;
                    tweens.Clear();
                };
            }
            t.createdFrame = Engine.FrameCount;
            tweens.Add(t);
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
            {
                if (t.active && ReferenceEquals(t.target, target))
                {
                    t.KillNow(complete);
                    n++;
                }
            }
            return n;
        }

        // A tween made during frame N first moves on frame N+1.
        private static void Update()
        {
            int n = tweens.Count;
            for (int i = 0; i < n && i < tweens.Count; i++)
            {
                var t = tweens[i];
                if (!t.active || t.createdFrame >= Engine.FrameCount)
                    continue;
                if (DOTween.useSafeMode && t.TargetDestroyed())
                {
                    t.active = false;
                    continue;
                }
                try
                {
                    t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    t.active = false;
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
