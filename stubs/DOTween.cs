// Stand-in for DOTween, the tween engine, which can't be had here: a local move after a delay, linear,
// driven each frame by a hidden behaviour of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Linear }

    public class Tweener
    {
        internal Transform target;
        internal Vector3 from, to;
        internal float duration, delay, elapsed;
        bool started;

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        public Tweener SetEase(Ease ease) => this;

        // Returns true once the move is over.
        internal bool Step()
        {
            elapsed += Time.deltaTime;
            if (elapsed < delay) return false;
            if (!started)
            {
                from = target.localPosition;
                started = true;
            }
            float t = Math.Min(1f, (elapsed - delay) / duration);
            target.localPosition = Vector3.Lerp(from, to, t);
            return t >= 1f;
        }
    }

    public static class ShortcutExtensions
    {
        static DOTweenComponent driver;

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            if (driver == null || !Player.Objects.Contains(driver.gameObject))
                driver = new GameObject("[DOTween]").AddComponent<DOTweenComponent>();
            Tweener tween = new Tweener { target = target, to = endValue, duration = duration };
            driver.tweens.Add(tween);
            return tween;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update() => tweens.RemoveAll(tween => tween.Step());
    }
}
