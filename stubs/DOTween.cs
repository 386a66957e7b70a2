// Replacement for the DOTween tween library: real tweens run by the engine stand-in's loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

// Nothing of this namespace is used; a type has to be in it for the game's using line to find it.
namespace DG.Tweening.Plugins.Options
{
    internal static class OptionsNamespace
    {
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InBack, OutBack, OutSine, InOutSine, OutQuart }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, FastBeyond360 }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool isRelative;
        internal bool active = true;
        internal bool isComplete;
        internal bool started;
        float elapsed;

        internal Tween(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenManager.tweens.Add(this);
        }

        // Time the tween runs after its delay: every loop, or infinity.
        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal virtual bool TargetGone()
        {
            return !ReferenceEquals(target, null) && target == null;
        }

        internal abstract void Startup();

        internal abstract void Apply(float time, int loop);

        // Puts the tween at a time after its delay, across loops.
        internal void Goto(float time)
        {
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float local = time - loop * duration;
            if (loops >= 0 && loop >= loops)
            {
                loop = loops - 1;
                local = duration;
            }
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                local = duration - local;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            Apply(local, loop);
        }

        internal void Tick(float deltaTime)
        {
            if (TargetGone())
            {
                active = false;
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            float time = elapsed - delay;
            if (time < FullDuration)
            {
                Goto(time);
                return;
            }
            Goto(FullDuration);
            Finish();
        }

        internal void Finish()
        {
            isComplete = true;
            active = false;
            if (onComplete != null)
            {
                onComplete();
            }
        }
    }

    public sealed class Tweener : Tween
    {
        readonly Func<Tweener, Action<float>> setup;
        Action<float> apply;

        // setup reads the start values when the tween starts and returns what applies an eased progress.
        internal Tweener(UnityEngine.Object target, float duration, Func<Tweener, Action<float>> setup)
            : base(target, duration)
        {
            this.setup = setup;
        }

        internal override void Startup()
        {
            apply = setup(this);
        }

        internal override void Apply(float time, int loop)
        {
            apply(EaseCurve.Evaluate(ease, duration > 0 ? time / duration : 1));
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<float> starts = new List<float>();
        readonly List<Tween> children = new List<Tween>();
        readonly List<bool> done = new List<bool>();
        int currentLoop = -1;

        internal Sequence() : base(null, 0)
        {
            ease = Ease.Linear;
        }

        internal void Add(Tween tween)
        {
            if (tween != null)
            {
                TweenManager.tweens.Remove(tween);
                starts.Add(duration);
                children.Add(tween);
                done.Add(false);
                duration += tween.delay + tween.FullDuration;
            }
        }

        internal override bool TargetGone()
        {
            foreach (Tween child in children)
            {
                if (child.TargetGone())
                {
                    return true;
                }
            }
            return base.TargetGone();
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float time, int loop)
        {
            if (currentLoop >= 0 && loop != currentLoop)
            {
                Advance(duration);
                for (int i = children.Count - 1; i >= 0; i--)
                {
                    if (children[i].started)
                    {
                        children[i].Goto(0);
                    }
                    done[i] = false;
                }
            }
            currentLoop = loop;
            Advance(time);
        }

        void Advance(float time)
        {
            for (int i = 0; i < children.Count; i++)
            {
                float local = time - starts[i] - children[i].delay;
                if (local < 0 || done[i])
                {
                    continue;
                }
                Tween child = children[i];
                if (local < child.FullDuration)
                {
                    child.Goto(local);
                    continue;
                }
                done[i] = true;
                child.Goto(child.FullDuration);
                if (child.onComplete != null)
                {
                    child.onComplete();
                }
            }
        }
    }

    internal sealed class TweenWaiter : CustomYieldInstruction
    {
        readonly Tween tween;

        internal TweenWaiter(Tween tween)
        {
            this.tween = tween;
        }

        public override bool keepWaiting
        {
            get { return tween.active && !tween.isComplete; }
        }
    }

    internal static class TweenManager
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Engine.LateTick += Update;
            Engine.Resetting += tweens.Clear;
        }

        static void Update(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.active)
                {
                    tween.Tick(deltaTime);
                }
            }
            tweens.RemoveAll(t => !t.active);
        }
    }

    internal static class EaseCurve
    {
        const float Back = 1.70158f;

        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InBack: return t * t * ((Back + 1) * t - Back);
                case Ease.OutBack: t -= 1; return t * t * ((Back + 1) * t + Back) + 1;
                case Ease.OutSine: return (float)Math.Sin(t * Math.PI / 2);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Math.PI * t) - 1);
                case Ease.OutQuart: t -= 1; return 1 - t * t * t * t;
                default: return -t * (t - 2);
            }
        }
    }

    public static class DOTween
    {
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            return Shortcuts.ColorTo(null, () => getter(), c => setter(c), endValue, duration);
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.ease = ease;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            t.delay = delay;
            return t;
        }

        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops;
            t.loopType = loopType;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            s.Add(t);
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.duration += interval;
            return s;
        }
    }

    public static class TweenExtensions
    {
        // Tweens play on their own; Play only hands the tween back.
        public static T Play<T>(this T t) where T : Tween
        {
            return t;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active)
            {
                return;
            }
            t.active = false;
            if (complete && t.loops >= 0)
            {
                t.Goto(t.FullDuration);
                t.Finish();
            }
        }

        public static CustomYieldInstruction WaitForCompletion(this Tween t)
        {
            return new TweenWaiter(t);
        }
    }

    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target)
        {
            int count = 0;
            foreach (Tween tween in TweenManager.tweens.ToArray())
            {
                if (tween.active && ReferenceEquals(tween.target, target))
                {
                    tween.Kill();
                    count++;
                }
            }
            return count;
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcuts.Vector3To(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        /// <summary>
        /// The snapping argument is ignored here, so positions are never rounded; in DOTween,
        /// snapping set to true rounds the tweened values to whole numbers.
        /// </summary>
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Shortcuts.Vector3To(target, () => target.position, v => target.position = v, endValue, duration);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return Shortcuts.FloatTo(target, () => target.position.x,
                x => target.position = new Vector3(x, target.position.y, target.position.z), endValue, duration);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Shortcuts.Vector3To(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
        }

        /// <summary>
        /// snapping is ignored here as well, so the x value is not rounded to whole numbers as
        /// DOTween does when it is true.
        /// </summary>
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Shortcuts.FloatTo(target, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z), endValue, duration);
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Shortcuts.RotateTo(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Shortcuts.RotateTo(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
        }

        // Moves to endValue while rising jumpPower above the straight path numJumps times.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration)
        {
            // DOTween's DOJump returns a Sequence and takes a snapping argument; this one is a
            // single Tweener where each jump is a parabola over the eased progress p. With
            // numJumps 2 and p 0.25, hop is 0.5 and the lift is jumpPower * 4 * 0.5 * 0.5 =
            // jumpPower, the top of the first jump; at p 0.5, hop is 0, so the point sits on the
            // straight path.
            return new Tweener(target, duration, tw =>
            {
                Vector3 from = target.position;
                Vector3 to = tw.isRelative ? from + endValue : endValue;
                return p =>
                {
                    float hop = p * numJumps - (float)Math.Floor(p * numJumps);
                    Vector3 v = Shortcuts.Lerp(from, to, p);
                    target.position = new Vector3(v.x, v.y + jumpPower * 4 * hop * (1 - hop), v.z);
                };
            });
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return Shortcuts.Vector2To(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return Shortcuts.FloatTo(target, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y), endValue, duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return Shortcuts.FloatTo(target, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y), endValue, duration);
        }

        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            return Shortcuts.FloatTo(target, () => target.color.a,
                a => target.color = new Color(target.color.r, target.color.g, target.color.b, a), endValue, duration);
        }

        public static Tweener DOColor(this Image target, Color endValue, float duration)
        {
            return Shortcuts.ColorTo(target, () => target.color, c => target.color = c, endValue, duration);
        }

        // Writes endValue in letter by letter over what the text held.
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
        {
            // richTextEnabled is ignored, so tags inside endValue are revealed letter by letter
            // like plain text, whereas DOTween with rich text on interprets them. For example,
            // endValue "abcd" over old text "wxyz" at p 0.5 gives n 2 and the text "abyz".
            return new Tweener(target, duration, tw =>
            {
                string from = target.text ?? "";
                return p =>
                {
                    int n = Math.Max(0, Math.Min(endValue.Length, (int)Math.Round(endValue.Length * p)));
                    target.text = endValue.Substring(0, n) + (from.Length > n ? from.Substring(n) : "");
                };
            });
        }
    }

    internal static class Shortcuts
    {
        // Reads the start when the tween starts (end is added to it when relative) and sets the value between.
        static Tweener To<T>(UnityEngine.Object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, T> add, Func<T, T, float, T> lerp)
        {
            return new Tweener(target, duration, tw =>
            {
                T from = get();
                T to = tw.isRelative ? add(from, end) : end;
                return p => set(lerp(from, to, p));
            });
        }

        internal static Tweener FloatTo(UnityEngine.Object target, Func<float> get, Action<float> set, float end, float duration)
        {
            return To(target, get, set, end, duration, (a, b) => a + b, (a, b, p) => a + (b - a) * p);
        }

        internal static Tweener Vector2To(UnityEngine.Object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float duration)
        {
            return To(target, get, set, end, duration, (a, b) => a + b, Vector2.LerpUnclamped);
        }

        internal static Tweener Vector3To(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            return To(target, get, set, end, duration, (a, b) => a + b, Lerp);
        }

        // Fast turns the short way round unless relative; FastBeyond360 goes to the angles as given.
        internal static Tweener RotateTo(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, RotateMode mode)
        {
            return new Tweener(target, duration, tw =>
            {
                Vector3 from = get();
                Vector3 to = tw.isRelative ? from + end : end;
                if (mode == RotateMode.Fast && !tw.isRelative)
                {
                    to = new Vector3(from.x + Shortest(to.x - from.x), from.y + Shortest(to.y - from.y), from.z + Shortest(to.z - from.z));
                }
                return p => set(Lerp(from, to, p));
            });
        }

        internal static Tweener ColorTo(UnityEngine.Object target, Func<Color> get, Action<Color> set, Color end, float duration)
        {
            return To(target, get, set, end, duration, (a, b) => a + b,
                (a, b, p) => new Color(a.r + (b.r - a.r) * p, a.g + (b.g - a.g) * p, a.b + (b.b - a.b) * p, a.a + (b.a - a.a) * p));
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return a + (b - a) * p;
        }

        static float Shortest(float delta)
        {
            delta %= 360;
            if (delta > 180)
            {
                delta -= 360;
            }
            else if (delta < -180)
            {
                delta += 360;
            }
            return delta;
        }
    }
}
