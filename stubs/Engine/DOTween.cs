// Stand-in for the DOTween animation library (DG.Tweening): the tween shortcuts the scripts call on
// Transform, Graphic and SpriteRenderer, the Tweener settings, DOTween.Kill and the enums. Tweens run
// on the engine's frames (Host.Step calls TweenEngine.Step); ease is accepted, motion is linear.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public enum Ease { Linear, InSine, InOutSine, OutBack, InOutBack }
    public enum LoopType { Yoyo }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D }

    public delegate void TweenCallback();

    /// <summary>One running tween: waits its delay, then moves a value over its duration (and loops).</summary>
    public sealed class Tweener
    {
        internal object id;                    // what DOTween.Kill finds it by (null: not by DOTween)
        internal Object owner;                 // the tween stops silently once this is destroyed
        internal float duration, delay, elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool relative, started, done;
        internal Func<bool, Action<float>> begin;   // takes the start value; gives the setter of progress 0..1
        Action<float> apply;
        TweenCallback onUpdate, onComplete;

        public Tweener SetEase(Ease ease) { return this; }
        public Tweener SetEase(Ease ease, float overshoot) { return this; }
        public Tweener SetDelay(float delay) { this.delay = delay; return this; }
        public Tweener SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tweener SetRelative() { relative = true; return this; }
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tweener OnUpdate(TweenCallback action) { onUpdate = action; return this; }

        /// <summary>Sets the value for e seconds after the delay; true when the tween has ended.</summary>
        internal bool Advance(float e)
        {
            Start();
            bool finished = loops > 0 && e >= duration * loops - 1e-5f;
            apply(finished ? End : Progress(e));
            TweenEngine.Call(onUpdate);
            return finished;
        }

        void Start()
        {
            if (started) return;
            started = true;
            apply = begin(relative);
        }

        float End { get { return loopType == LoopType.Yoyo && loops % 2 == 0 ? 0f : 1f; } }

        float Progress(float e)
        {
            if (duration <= 0f) return 1f;
            int loop = (int)(e / duration);
            float f = e / duration - loop;
            return loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - f : f;
        }

        /// <summary>Jumps a finite tween to its end and runs OnComplete (a kill with complete).</summary>
        internal void Complete()
        {
            if (loops <= 0 || owner == null) return;
            Start();
            apply(End);
            TweenEngine.Call(onComplete);
        }

        internal void Finish() { TweenEngine.Call(onComplete); }
    }

    public static class DOTween
    {
        /// <summary>Removes the tweens of target (a GameObject also covers its components' tweens);
        /// complete jumps them to their end first, running OnComplete.</summary>
        public static void Kill(object target, bool complete = false)
        {
            foreach (var t in TweenEngine.tweens.ToArray())
            {
                if (t.done || t.id == null) continue;
                bool match = ReferenceEquals(t.id, target)
                    || (target is GameObject go && t.id is Component c && ReferenceEquals(c.gameObject, go));
                if (!match) continue;
                TweenEngine.Remove(t);
                if (complete) t.Complete();
            }
        }
    }

    /// <summary>The list of running tweens, stepped once per frame by Host.</summary>
    internal static class TweenEngine
    {
        internal static readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Reset() { tweens.Clear(); }

        internal static void Step(float dt)
        {
            // A snapshot: callbacks may start, kill or destroy while the frame runs.
            foreach (var t in tweens.ToArray())
            {
                if (t.done) continue;
                if (t.owner == null) { Remove(t); continue; }
                t.elapsed += dt;
                if (t.elapsed < t.delay - 1e-5f) continue;
                if (t.Advance(Math.Max(0f, t.elapsed - t.delay))) { Remove(t); t.Finish(); }
            }
        }

        internal static void Remove(Tweener t) { t.done = true; tweens.Remove(t); }

        internal static void Call(TweenCallback callback)
        {
            if (callback == null) return;
            try { callback(); }
            catch (Exception ex) { Host.LogException(ex); }
        }

        internal static Tweener Add(object id, Object owner, float duration, Func<bool, Action<float>> begin)
        {
            var t = new Tweener { id = id, owner = owner, duration = duration, begin = begin };
            tweens.Add(t);
            return t;
        }

        internal static Tweener Vec(object id, Object owner, Func<Vector3> get, Action<Vector3> set, Vector3 value, float duration)
        {
            return Add(id, owner, duration, relative =>
            {
                Vector3 from = get(), to = relative ? from + value : value;
                return p => set(p >= 1f ? to : from + (to - from) * p);
            });
        }

        internal static Tweener Num(object id, Object owner, Func<float> get, Action<float> set, float value, float duration)
        {
            return Add(id, owner, duration, relative =>
            {
                float from = get(), to = relative ? from + value : value;
                return p => set(p >= 1f ? to : from + (to - from) * p);
            });
        }

        /// <summary>Punch/shake: a fading swing of the given size around the start value, ending on it.</summary>
        internal static Tweener Wave(object id, Object owner, Func<Vector3> get, Action<Vector3> set, Vector3 amount, float duration, int vibrato)
        {
            return Add(id, owner, duration, relative =>
            {
                Vector3 from = get();
                return p => set(from + amount * ((float)Math.Sin(p * Math.Max(1, vibrato) * Math.PI) * (1f - p)));
            });
        }
    }

    public static class TweenShortcuts
    {
        public static Tweener DOMove(this Transform t, Vector3 end, float duration)
        {
            return TweenEngine.Vec(t, t, () => t.position, v => t.position = v, end, duration);
        }
        public static Tweener DOMoveX(this Transform t, float end, float duration)
        {
            return TweenEngine.Num(t, t, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), end, duration);
        }
        public static Tweener DOMoveY(this Transform t, float end, float duration)
        {
            return TweenEngine.Num(t, t, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), end, duration);
        }
        public static Tweener DOLocalMove(this Transform t, Vector3 end, float duration)
        {
            return TweenEngine.Vec(t, t, () => t.localPosition, v => t.localPosition = v, end, duration);
        }
        public static Tweener DOLocalMoveY(this Transform t, float end, float duration)
        {
            return TweenEngine.Num(t, t, () => t.localPosition.y, v => t.localPosition.y = v, end, duration);
        }
        public static Tweener DOScale(this Transform t, Vector3 end, float duration)
        {
            return TweenEngine.Vec(t, t, () => t.localScale, v => t.localScale = v, end, duration);
        }
        public static Tweener DOScale(this Transform t, float end, float duration) { return t.DOScale(Vector3.one * end, duration); }
        public static Tweener DOScaleY(this Transform t, float end, float duration)
        {
            return TweenEngine.Num(t, t, () => t.localScale.y, v => t.localScale.y = v, end, duration);
        }
        public static Tweener DOPunchScale(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            // The elasticity argument is ignored here, unlike DOTween; the swing is a fading sine
            // shaped only by vibrato.
            return TweenEngine.Wave(t, t, () => t.localScale, v => t.localScale = v, punch, duration, vibrato);
        }
        public static Tweener DOPunchRotation(this Transform t, Vector3 punch, float duration, int vibrato, float elasticity)
        {
            return TweenEngine.Wave(t, t, () => t.localEulerAngles, v => t.localEulerAngles = v, punch, duration, vibrato);
        }
        public static Tweener DOShakeRotation(this Transform t, float duration, Vector3 strength, int vibrato)
        {
            // Unlike DOTween, whose shake is random, this shake is a fixed fading sine along
            // strength, the same on every run.
            return TweenEngine.Wave(t, t, () => t.localEulerAngles, v => t.localEulerAngles = v, strength, duration, vibrato);
        }

        /// <summary>Moves through the points (straight segments, speed even by length), ending at the last.</summary>
        public static Tweener DOPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10)
        {
            // pathType, pathMode and resolution are ignored, so a CatmullRom path still runs as
            // straight segments rather than DOTween's curve.
            return TweenEngine.Add(t, t, duration, relative =>
            {
                var points = new List<Vector3> { t.position };
                points.AddRange(path);
                var at = new float[points.Count];
                for (int i = 1; i < points.Count; i++) at[i] = at[i - 1] + Vector3.Distance(points[i - 1], points[i]);
                return p =>
                {
                    float s = p * at[at.Length - 1];
                    int i = 1;
                    while (i < at.Length - 1 && at[i] < s) i++;
                    float length = at[i] - at[i - 1];
                    t.position = length <= 0f ? points[i] : Vector3.Lerp(points[i - 1], points[i], (s - at[i - 1]) / length);
                };
            });
        }

        public static Tweener DOFade(this Graphic g, float alpha, float duration)
        {
            return TweenEngine.Num(g, g, () => g.color.a, a => g.color.a = a, alpha, duration);
        }
        public static Tweener DOFade(this SpriteRenderer s, float alpha, float duration)
        {
            return TweenEngine.Num(s, s, () => s.color.a, a => s.color.a = a, alpha, duration);
        }
        public static Tweener DOColor(this Graphic g, Color end, float duration) { return ColorTo(g, () => g.color, c => g.color = c, end, duration); }
        public static Tweener DOColor(this SpriteRenderer s, Color end, float duration) { return ColorTo(s, () => s.color, c => s.color = c, end, duration); }

        static Tweener ColorTo(Component target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return TweenEngine.Add(target, target, duration, relative =>
            {
                Color from = get();
                return p => set(p >= 1f ? end : new Color(from.r + (end.r - from.r) * p, from.g + (end.g - from.g) * p,
                    from.b + (end.b - from.b) * p, from.a + (end.a - from.a) * p));
            });
        }

        public static void DOKill(this Component target) { DOTween.Kill(target); }
    }
}
