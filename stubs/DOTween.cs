// Stand-in for the DOTween asset (DG.Tweening): a small working replacement with only the shortcuts
// the scripts call. Each tween moves its value in a straight line from where it was to the target
// over its duration in scaled time, one step a frame (Host calls Tick); a 0 s tween completes on
// the next frame. A tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Tweens add themselves to one shared list when created, and Tick walks a copy of that list
    /// each frame, so a callback can start a new tween without breaking the loop. Each step applies
    /// the blend, then the update callback, and on the last step the complete callback.
    /// </summary>
    public delegate void TweenCallback();

    public class Tween
    {
        internal static readonly List<Tween> all = new List<Tween>();
        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Action<float> apply;
        float elapsed;
        bool complete;
        TweenCallback onUpdate, onComplete;

        internal Tween(UnityEngine.Object target, float duration, Action<float> apply)
        {
            this.target = target;
            this.duration = duration;
            this.apply = apply;
            all.Add(this);
        }

        public Tween OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        public Tween OnUpdate(TweenCallback action)
        {
            onUpdate = action;
            return this;
        }

        public YieldInstruction WaitForCompletion() => new YieldInstruction { keepWaiting = () => !complete };

        internal static void Tick(float deltaTime)
        {
            foreach (var tween in all.ToList())
            {
                if (!tween.target)
                {
                    all.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                var done = tween.elapsed + 1e-5f >= tween.duration ? 1 : tween.elapsed / tween.duration;
                tween.apply(done);
                tween.onUpdate?.Invoke();
                if (done < 1)
                    continue;
                all.Remove(tween);
                tween.complete = true;
                tween.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The blend is linear in elapsed time, with no easing, whereas DOTween's shortcuts default
        /// to the OutQuad ease; values in between differ from DOTween's, but the start and end
        /// values match.
        /// </summary>
        static Tween To(UnityEngine.Object target, Vector3 from, Vector3 to, float duration, Action<Vector3> set) =>
            new Tween(target, duration, done => set(from + (to - from) * done));

        static Tween To(UnityEngine.Object target, float from, float to, float duration, Action<float> set) =>
            new Tween(target, duration, done => set(from + (to - from) * done));

        public static Tween DOMove(this Transform transform, Vector3 to, float duration) =>
            To(transform, transform.position, to, duration, v => transform.position = v);

        public static Tween DOScale(this Transform transform, Vector3 to, float duration) =>
            To(transform, transform.localScale, to, duration, v => transform.localScale = v);

        public static Tween DOScale(this Transform transform, float to, float duration) =>
            transform.DOScale(new Vector3(to, to, to), duration);

        public static Tween DOLocalMoveY(this Transform transform, float to, float duration) =>
            To(transform, transform.localPosition.y, to, duration,
                y => transform.localPosition = new Vector3(transform.localPosition.x, y, transform.localPosition.z));

        /// <summary>Turns the shortest way to the Euler angles given.</summary>
        public static Tween DORotate(this Transform transform, Vector3 to, float duration)
        {
            var from = transform.rotation;
            return new Tween(transform, duration, done => transform.rotation = Quaternion.Slerp(from, Quaternion.Euler(to), done));
        }

        public static Tween DOFillAmount(this Image image, float to, float duration) =>
            To(image, image.fillAmount, to, duration, v => image.fillAmount = v);
    }
}
