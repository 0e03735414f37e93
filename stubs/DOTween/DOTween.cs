// Stand-in for DOTween (DG.Tweening): transform tweens advanced once a frame by the engine's tick,
// with easing, delay, loops (Yoyo, Restart; -1 for ever), relative and speed-based values and
// OnUpdate/OnComplete callbacks. DOKill stops the tweens of one target; a tween whose target is
// destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only six of the library's eases exist here. DOTween's Ease has many more, such as InSine,
    /// InQuad and OutBounce.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutQuad,
        OutSine,
        InBack,
        OutBack
    }

    /// <summary>
    /// DOTween's LoopType also has Incremental, which this stub lacks.
    /// </summary>
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    /// <summary>
    /// DOTween's RotateMode also has FastBeyond360 and LocalAxisAdd; only these two modes exist
    /// here.
    /// </summary>
    public enum RotateMode
    {
        Fast,
        WorldAxisAdd
    }

    public class Tween
    {
        private static readonly List<Tween> running = new List<Tween>();

        internal readonly Transform target;
        private readonly Func<Vector3> getter;
        private readonly Action<Vector3> setter;
        private readonly Vector3 endParam;
        private readonly bool rotation;
        private readonly bool addRotation;
        private readonly bool snapping;
        private Vector3 start;
        private Vector3 end;
        private float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool relative;
        internal bool speedBased;
        internal TweenCallback onComplete;
        internal TweenCallback onUpdate;
        private float waited;
        private float elapsed;
        private int loopsDone;
        private bool started;
        private bool killed;

        static Tween()
        {
            Player.Tick += UpdateAll;
        }

        internal Tween(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration,
            bool snapping, bool rotation, bool addRotation)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            endParam = endValue;
            this.duration = duration;
            this.snapping = snapping;
            this.rotation = rotation;
            this.addRotation = addRotation;
            running.Add(this);
        }

        private static void UpdateAll()
        {
            foreach (Tween t in running.ToArray())
            {
                if (!t.killed && UnityEngine.Object.IsNull(t.target))
                {
                    t.killed = true;
                }
                if (!t.killed)
                {
                    t.Step(Time.deltaTime);
                }
            }
            running.RemoveAll(t => t.killed);
        }

        internal static int Kill(Transform target, bool complete)
        {
            int count = 0;
            foreach (Tween t in running.ToArray())
            {
                if (!t.killed && ReferenceEquals(t.target, target))
                {
                    if (complete)
                    {
                        t.Complete();
                    }
                    t.killed = true;
                    count++;
                }
            }
            return count;
        }

        private void Startup()
        {
            started = true;
            start = getter();
            end = relative || addRotation ? start + endParam : endParam;
            if (rotation && !addRotation && !relative)
            {
                // The shortest way round on each axis.
                end = new Vector3(Shortest(start.x, end.x), Shortest(start.y, end.y), Shortest(start.z, end.z));
            }
            if (speedBased)
            {
                duration = duration > 0f ? (end - start).magnitude / duration : 0f;
            }
        }

        private static float Shortest(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f)
            {
                d -= 360f;
            }
            else if (d < -180f)
            {
                d += 360f;
            }
            return from + d;
        }

        private void Step(float dt)
        {
            if (waited < delay)
            {
                waited += dt;
                if (waited < delay)
                {
                    return;
                }
                dt = waited - delay;
            }
            if (!started)
            {
                Startup();
            }
            elapsed += dt;
            while (!killed && elapsed >= duration)
            {
                loopsDone++;
                if (loops >= 0 && loopsDone >= Math.Max(loops, 1))
                {
                    Complete();
                    killed = true;
                    return;
                }
                elapsed = duration > 0f ? elapsed - duration : 0f;
                if (duration <= 0f)
                {
                    break;
                }
            }
            Apply(Position(elapsed / duration, loopsDone));
            if (onUpdate != null)
            {
                onUpdate();
            }
        }

        private void Complete()
        {
            if (!started)
            {
                Startup();
            }
            int last = Math.Max(loops, 1) - 1;
            Apply(Position(1f, last));
            if (onUpdate != null)
            {
                onUpdate();
            }
            if (onComplete != null)
            {
                onComplete();
            }
        }

        /// <summary>
        /// The eased share of the way from start to end at time t (0..1) of a loop; odd Yoyo loops
        /// run back.
        /// </summary>
        private float Position(float t, int loop)
        {
            bool back = loopType == LoopType.Yoyo && loop % 2 == 1;
            return Eased(back ? 1f - t : t);
        }

        private float Eased(float t)
        {
            const float s = 1.70158f;
            switch (ease)
            {
                case Ease.Linear:
                    return t;
                case Ease.InOutQuad:
                    return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.OutSine:
                    return (float)Math.Sin(t * Math.PI / 2.0);
                case Ease.InBack:
                    return t * t * ((s + 1f) * t - s);
                case Ease.OutBack:
                    t -= 1f;
                    return t * t * ((s + 1f) * t + s) + 1f;
                default:
                    return -t * (t - 2f);
            }
        }

        private void Apply(float p)
        {
            Vector3 v = start + (end - start) * p;
            if (snapping)
            {
                v = new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
            }
            setter(v);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(Transform target, Func<Vector3> getter, Action<Vector3> setter, Vector3 endValue, float duration,
            bool snapping, bool rotation, bool addRotation)
            : base(target, getter, setter, endValue, duration, snapping, rotation, addRotation)
        {
        }
    }

    /// <summary>
    /// Only a few of DOTween's transform shortcuts exist here. There is no DOMoveX, DOScaleY or
    /// DOLocalMove, for example, and there are no shortcuts for materials, UI or audio.
    /// </summary>
    public static class ShortcutExtensions
    {
        private static Tweener Make(Transform t, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping)
        {
            return new Tweener(t, get, set, end, duration, snapping, false, false);
        }

        // One axis of a vector: only that axis moves, the others keep their current values.
        private static Tweener Axis(Transform t, Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snapping)
        {
            Func<Vector3> pick = delegate()
            {
                Vector3 v = get();
                return new Vector3(axis == 0 ? v.x : 0f, axis == 1 ? v.y : 0f, axis == 2 ? v.z : 0f);
            };
            Action<Vector3> put = delegate(Vector3 value)
            {
                Vector3 v = get();
                if (axis == 0)
                {
                    v.x = value.x;
                }
                else if (axis == 1)
                {
                    v.y = value.y;
                }
                else
                {
                    v.z = value.z;
                }
                set(v);
            };
            Vector3 e = new Vector3(axis == 0 ? end : 0f, axis == 1 ? end : 0f, axis == 2 ? end : 0f);
            return Make(t, pick, put, e, duration, snapping);
        }

        public static int DOKill(this Transform target, bool complete = false)
        {
            return Tween.Kill(target, complete);
        }

        public static Tweener DOLocalMoveX(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, () => t.localPosition, v => t.localPosition = v, 0, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, () => t.localPosition, v => t.localPosition = v, 1, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, () => t.localPosition, v => t.localPosition = v, 2, endValue, duration, snapping);
        }

        public static Tweener DOMoveY(this Transform t, float endValue, float duration, bool snapping = false)
        {
            return Axis(t, () => t.position, v => t.position = v, 1, endValue, duration, snapping);
        }

        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration, bool snapping = false)
        {
            return Make(t, () => t.position, v => t.position = v, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration)
        {
            return Make(t, () => t.localScale, v => t.localScale = v, endValue, duration, false);
        }

        public static Tweener DOScaleX(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localScale, v => t.localScale = v, 0, endValue, duration, false);
        }

        public static Tweener DOScaleZ(this Transform t, float endValue, float duration)
        {
            return Axis(t, () => t.localScale, v => t.localScale = v, 2, endValue, duration, false);
        }

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, () => t.eulerAngles, v => t.eulerAngles = v, endValue, duration, false, true, mode == RotateMode.WorldAxisAdd);
        }

        public static Tweener DOLocalRotate(this Transform t, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return new Tweener(t, () => t.localEulerAngles, v => t.localEulerAngles = v, endValue, duration, false, true, mode == RotateMode.WorldAxisAdd);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t) where T : Tween
        {
            t.relative = true;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative) where T : Tween
        {
            t.relative = isRelative;
            return t;
        }

        public static T SetSpeedBased<T>(this T t) where T : Tween
        {
            t.speedBased = true;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onUpdate = action;
            return t;
        }
    }
}
