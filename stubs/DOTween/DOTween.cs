// Replacement for DOTween: the few tweens the CSGUI scripts start, moved linearly by DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal static readonly List<Tween> s_Live = new List<Tween>();

        internal Action<float> m_Apply;
        internal float m_Duration;
        internal float m_Elapsed;
        internal TweenCallback m_OnComplete;

        /// <summary>
        /// With complete true this stub only applies the end value, unlike DOTween, whose
        /// Kill(true) also completes the tween and calls OnComplete.
        /// </summary>
        public void Kill(bool complete)
        {
            if (complete)
                m_Apply(1);
            s_Live.Remove(this);
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(float duration, Action<float> apply)
        {
            m_Duration = duration;
            m_Apply = apply;
            s_Live.Add(this);
        }
    }

    public static class DOTween
    {
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (var tween in Tween.s_Live.ToArray())
            {
                if (!Tween.s_Live.Contains(tween))
                    continue;
                tween.m_Elapsed += deltaTime;
                // Progress is linear here, while DOTween eases by default.
                var progress = tween.m_Duration <= 0 ? 1 : Math.Min(1, tween.m_Elapsed / tween.m_Duration);
                tween.m_Apply(progress);
                if (progress >= 1)
                {
                    Tween.s_Live.Remove(tween);
                    tween.m_OnComplete?.Invoke();
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            var from = target.color;
            return new Tweener(duration, t => target.color = Color.Lerp(from, endValue, t));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            var from = target.anchoredPosition;
            return new Tweener(duration, t => target.anchoredPosition = from + (endValue - from) * t);
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.m_OnComplete = action;
            return tween;
        }
    }
}
