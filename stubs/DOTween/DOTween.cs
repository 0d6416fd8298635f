// Stand-in for DOTween: the tween manager, driven by the engine's frame (EngineHost.TweenUpdate), and its by-target calls.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>Runs every live tween each frame; kills, completes and finds tweens by target.</summary>
    public static class DOTween
    {
        private static readonly List<Tweener> tweens = new List<Tweener>();

        static DOTween()
        {
            EngineHost.TweenUpdate += Update;
            EngineHost.OnReset += KillAll;
        }

        /// <summary>
        /// Kills the tweens of target (a component, usually) and returns how many; with complete
        /// they first jump to their end and call OnComplete (those looping forever do not).
        /// </summary>
        public static int Kill(object target, bool complete = false)
        {
            int count = 0;
            foreach (Tweener t in Of(target))
            {
                if (complete && !t.Infinite)
                {
                    t.Finish();
                }
                t.killed = true;
                count++;
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        /// <summary>Sends the tweens of target to their end (calling OnComplete); returns how many.</summary>
        public static int Complete(object target)
        {
            int count = 0;
            foreach (Tweener t in Of(target))
            {
                if (!t.Infinite)
                {
                    t.Finish();
                    count++;
                }
            }
            tweens.RemoveAll(t => t.killed);
            return count;
        }

        /// <summary>True while target has a live tween (waiting on its delay counts).</summary>
        public static bool IsTweening(object target)
        {
            return Of(target).Count > 0;
        }

        /// <summary>Takes a new tween into the running list.</summary>
        internal static Tweener Add(Tweener tween)
        {
            tweens.Add(tween);
            return tween;
        }

        private static List<Tweener> Of(object target)
        {
            return tweens.FindAll(t => !t.killed && t.TargetAlive && ReferenceEquals(t.target, target));
        }

        /// <summary>One frame: tweens made during it (e.g. in OnComplete) start with the next frame.</summary>
        private static void Update(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.killed)
                {
                    continue;
                }
                if (!t.TargetAlive)
                {
                    t.killed = true;
                    continue;
                }
                t.Advance(t.unscaled ? unscaledDeltaTime : deltaTime);
            }
            tweens.RemoveAll(t => t.killed);
        }

        private static void KillAll()
        {
            foreach (Tweener t in tweens)
            {
                t.killed = true;
            }
            tweens.Clear();
        }
    }
}
