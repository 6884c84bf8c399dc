// Stand-in for DOTween (DG.Tweening): DOScale tweens a transform's localScale over scaled time on the player loop
// (default ease OutQuad), with loops (-1 = endless; Restart or Yoyo) and OnComplete; a destroyed target ends its tween.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tweener
    {
        readonly Transform target;
        readonly Vector3 end;
        readonly float duration;
        Vector3 start;
        bool started;
        float elapsed;
        int loops = 1;
        LoopType loopType;
        TweenCallback onComplete;

        internal Tweener(Transform target, Vector3 end, float duration)
        {
            this.target = target;
            this.end = end;
            this.duration = duration;
        }

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        // Moves the tween on by dt; false once it has ended (finished or its target destroyed).
        internal bool Advance(float dt)
        {
            if (target == null)
            {
                return false;
            }
            if (!started)
            {
                start = target.localScale;
                started = true;
            }
            elapsed += dt;
            int loop = duration > 0 ? (int)(elapsed / duration) : loops;
            bool done = loops > 0 && loop >= loops;
            if (done)
            {
                loop = loops - 1;
            }
            float t = done || duration <= 0 ? 1 : elapsed / duration - loop;
            if (loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }
            float e = 1 - (1 - t) * (1 - t);
            target.localScale = start + (end - start) * e;
            if (done && onComplete != null)
            {
                onComplete();
            }
            return !done;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Tweener tween = new Tweener(target, endValue, duration);
            TweenRunner.Add(tween);
            return tween;
        }
    }

    // The hidden runner: one kept object whose Update advances every tween by Time.deltaTime.
    class TweenRunner : MonoBehaviour
    {
        static TweenRunner runner;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static void Add(Tweener tween)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<TweenRunner>();
            }
            runner.tweens.Add(tween);
        }

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
            {
                if (!tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                }
            }
        }
    }
}
