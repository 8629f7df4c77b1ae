// Stand-in for DOTween (DG.Tweening): tweens, sequences and Transform shortcuts, advanced by the engine's frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens run by time: Update adds deltaTime to each active tween's elapsed time and calls
    /// Goto, which splits it into a loop index and a local time, renders the end of each loop
    /// skipped over, mirrors odd Yoyo loops and applies the eased fraction. A Tweener reads its
    /// start value on its first Goto and interpolates towards the end value. A Sequence takes the
    /// tweens inserted into it off the active list and drives them itself from its play head.
    /// Update removes a tween on completion unless autoKill is off, when its target is destroyed,
    /// or when it throws.
    /// </summary>
    public delegate void TweenCallback();

    /// <summary>
    /// Only Restart and Yoyo exist in this stub, while DOTween also has LoopType.Incremental.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    /// <summary>
    /// Only three eases exist in this stub, against DOTween's full set.
    /// </summary>
    public enum Ease { Linear, OutQuad, InOutSine }

    /// <summary>
    /// DOTween's LogBehaviour also has Default and Verbose, but only ErrorsOnly exists here.
    /// </summary>
    public enum LogBehaviour { ErrorsOnly }

    public abstract class Tween
    {
        internal float duration;
        internal float elapsed;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease;
        internal bool relative;
        internal bool autoKill = true;
        internal bool started;
        internal bool complete;
        internal int lastLoop;
        internal TweenCallback onComplete;

        // Length with all loops (infinite for -1 when includeLoops).
        public float Duration(bool includeLoops = true)
        {
            if (!includeLoops) return duration;
            return loops < 0 ? float.PositiveInfinity : duration * loops;
        }

        // Goes to time t counted from the start of the first loop.
        internal void Goto(float t)
        {
            if (!started)
            {
                started = true;
                Begin();
            }
            int loop;
            float local;
            if (loops >= 0 && t >= Duration())
            {
                loop = Math.Max(loops, 1) - 1;
                local = duration;
            }
            else
            {
                loop = (int)(t / duration);
                local = t - loop * duration;
            }
            if (loop < lastLoop) lastLoop = loop;
            while (lastLoop < loop)
            {
                // Finish the loop left behind, then start the next one.
                Render(lastLoop, duration);
                lastLoop++;
                Render(lastLoop, 0);
            }
            Render(loop, local);
        }

        void Render(int loop, float local)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) local = duration - local;
            Apply(duration > 0 ? Eased(ease, local / duration) : 1f);
        }

        static float Eased(Ease ease, float x)
        {
            switch (ease)
            {
                case Ease.OutQuad: return x * (2 - x);
                case Ease.InOutSine: return (1 - (float)Math.Cos(Math.PI * x)) / 2;
                default: return x;
            }
        }

        internal abstract void Begin();
        internal abstract void Apply(float e);
        internal abstract bool TargetGone();
    }

    public class Tweener : Tween
    {
        internal Action begin;
        internal Action<float> apply;
        internal UnityEngine.Object target;

        internal override void Begin() { begin(); }
        internal override void Apply(float e) { apply(e); }
        internal override bool TargetGone() { return (object)target != null && target == null; }
    }

    public class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastStart;
        float lastPosition;

        public Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) { return Insert(duration, t); }

        public Sequence Join(Tween t) { return Insert(lastStart, t); }

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.active.Remove(t);
            items.Add(new KeyValuePair<float, Tween>(atPosition, t));
            lastStart = atPosition;
            duration = Math.Max(duration, atPosition + t.Duration());
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float e)
        {
            float p = e * duration;
            float from = Math.Min(lastPosition, p), to = Math.Max(lastPosition, p);
            bool back = p < lastPosition;
            for (int i = 0; i < items.Count; i++)
            {
                var item = items[back ? items.Count - 1 - i : i];
                float end = item.Key + item.Value.Duration();
                // Only the tweens the play head passed over since the last update.
                if (to >= item.Key && from <= end) item.Value.Goto(Math.Min(Math.Max(p - item.Key, 0), end - item.Key));
            }
            lastPosition = p;
        }

        internal override bool TargetGone() { return items.Exists(i => i.Value.TargetGone()); }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        static bool hooked;

        /// <summary>
        /// All three arguments are ignored in this stub, unlike DOTween, which applies them as its
        /// recycling, safe mode and log settings; here a tween that throws is always logged and
        /// dropped.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
        {
            if (hooked) return;
            hooked = true;
            Engine.Updated += Update;
            Engine.WorldReset += active.Clear;
        }

        public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            var t = new Tweener();
            float from = 0, to = endValue;
            t.begin = () => { from = getter(); to = t.relative ? from + endValue : endValue; };
            t.apply = e => setter(from * (1 - e) + to * e);
            return Add(t, duration);
        }

        public static Tweener To(Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration)
        {
            var t = new Tweener();
            Vector3 from = Vector3.zero, to = endValue;
            t.begin = () => { from = getter(); to = t.relative ? from + endValue : endValue; };
            t.apply = e => setter(from * (1 - e) + to * e);
            return Add(t, duration);
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence(), 0);
        }

        static T Add<T>(T t, float duration) where T : Tween
        {
            Init();
            t.duration = duration;
            if (t is Tweener) t.ease = Ease.OutQuad;
            active.Add(t);
            return t;
        }

        // Advances every playing tween by the frame's delta time; safe mode drops a failing one.
        static void Update()
        {
            foreach (var t in active.ToArray())
            {
                if (t.complete) continue;
                try
                {
                    if (t.TargetGone())
                    {
                        active.Remove(t);
                        continue;
                    }
                    t.elapsed += Time.deltaTime;
                    t.Goto(t.elapsed);
                    if (t.elapsed < t.Duration()) continue;
                    t.complete = true;
                    if (t.autoKill) active.Remove(t);
                    if (t.onComplete != null) t.onComplete();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    active.Remove(t);
                }
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetRelative<T>(this T t) where T : Tween { t.relative = true; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T SetAutoKill<T>(this T t, bool autoKillOnCompletion = true) where T : Tween { t.autoKill = autoKillOnCompletion; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position, x => target.position = x, endValue, duration));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration));
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration));
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return On(target, DOTween.To(() => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration));
        }

        // Turns by the shortest way on each axis to the end angles.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = Vector3.zero, by = Vector3.zero;
            return On(target, DOTween.To(() =>
            {
                from = target.eulerAngles;
                by = new Vector3(Turn(endValue.x - from.x), Turn(endValue.y - from.y), Turn(endValue.z - from.z));
                return 0f;
            }, e => target.eulerAngles = from + by * e, 1f, duration));
        }

        static float Turn(float d) { return ((d % 360) + 540) % 360 - 180; }

        static Tweener On(Transform target, Tweener t) { t.target = target; return t; }
    }
}
