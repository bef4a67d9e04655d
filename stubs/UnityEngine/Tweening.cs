// Stand-in for DOTween (DG.Tweening): tweens run over game time by the player loop (DOTween can't be had here).
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);

    public enum RotateMode { Fast, FastBeyond360, WorldAxisAdd, LocalAxisAdd }

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration;
        internal Func<Action<float>> setup;
        internal TweenCallback onComplete;
        internal bool done;
        Action<float> apply;
        double elapsed;

        // Takes its start value on its first step, then moves towards the end; at the end it calls OnComplete once.
        internal void Step(float dt)
        {
            if ((object)target != null && target == null)
            {
                done = true;
                return;
            }
            if (apply == null) apply = setup();
            elapsed += dt;
            // Progress is linear; DOTween's default ease is OutQuad.
            float p = elapsed >= duration - 1e-6 ? 1f : (float)(elapsed / duration);
            apply(p);
            if (p < 1f) return;
            done = true;
            if (onComplete != null) onComplete();
        }
    }

    public class Tweener : Tween
    {
        internal static Tweener Start(UnityEngine.Object target, float duration, Func<Action<float>> setup)
        {
            Tweener t = new Tweener { target = target, duration = duration, setup = setup };
            PlayerLoop.tweens.Add(t);
            return t;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) => DOLocalMove(target, 0, endValue, duration);

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) => DOLocalMove(target, 1, endValue, duration);

        // Moves along x (axis 0) or y (axis 1) to the end value.
        static Tweener DOLocalMove(Transform target, int axis, float endValue, float duration)
        {
            return Tweener.Start(target, duration, () =>
            {
                float from = axis == 0 ? target.localPosition.x : target.localPosition.y;
                return p =>
                {
                    Vector3 v = target.localPosition;
                    float value = p >= 1f ? endValue : Mathf.Lerp(from, endValue, p);
                    if (axis == 0) v.x = value; else v.y = value;
                    target.localPosition = v;
                };
            });
        }

        // Turns each angle straight from where it is to the end value.
        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            // The mode is ignored and each wrapped angle goes straight to its end value, so 350 to
            // 10 turns back through 180; DOTween's Fast mode takes the shorter way.
            return Tweener.Start(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                return p => target.localEulerAngles = p >= 1f ? endValue : from + (endValue - from) * p;
            });
        }

        // Swings about the start, fading out, and ends exactly there.
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            // Elasticity and snapping are ignored; the swing is a sine along punch, fading
            // linearly.
            return Tweener.Start(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return p => target.localPosition = p >= 1f ? from : from + punch * (float)(Math.Sin(p * Math.PI * Math.Max(1, vibrato)) * (1f - p));
            });
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            // Randomness is ignored: x and y grow and shrink together along a sine, where DOTween
            // shakes in random directions.
            return Tweener.Start(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p =>
                {
                    float s = strength * (float)Math.Sin(p * Math.PI * 2 * Math.Max(1, vibrato)) * (fadeOut ? 1f - p : 1f);
                    target.localScale = p >= 1f ? from : from + new Vector3(s, s, 0f);
                };
            });
        }
    }

    public static class DOTween
    {
        // Fades the colour's alpha to endValue through the setter.
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            return Tweener.Start(null, duration, () =>
            {
                float from = getter().a;
                return p =>
                {
                    Color c = getter();
                    c.a = p >= 1f ? endValue : Mathf.Lerp(from, endValue, p);
                    setter(c);
                };
            });
        }
    }
}
