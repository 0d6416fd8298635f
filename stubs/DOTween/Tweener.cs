// Stand-in for DOTween: the tween object, its settings (ease, loops, delay, update mode, callback) and the enums the scripts name.
using System;
using DG.Tweening.Plugins;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>A callback without arguments, as given to OnComplete.</summary>
    public delegate void TweenCallback();

    /// <summary>The easing curves the scripts name; OutQuad is the default of a new tween.</summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutSine,
        InCirc,
        OutCirc,
        InExpo,
        OutBack
    }

    /// <summary>How a looping tween starts its next loop.</summary>
    public enum LoopType
    {
        /// <summary>Jumps back to the start value.</summary>
        Restart,
        /// <summary>Plays backwards every other loop.</summary>
        Yoyo
    }

    /// <summary>How DORotate/DOLocalRotate read their angle.</summary>
    public enum RotateMode
    {
        /// <summary>The angle is absolute, reached the short way round.</summary>
        Fast,
        /// <summary>The angle is added to the current one.</summary>
        LocalAxisAdd
    }

    /// <summary>
    /// One tween: moves a value of its target from a start, read when the tween starts (after its
    /// delay), to an end, over its duration, eased, looped as set.
    /// </summary>
    public class Tweener
    {
        /// <summary>Slack for summed frame times, so a 0.5 s tween ends on the 30th 1/60 s frame.</summary>
        private const float Epsilon = 1e-5f;

        internal readonly object target;
        internal bool killed;
        internal bool unscaled;

        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> setter;
        private Ease ease = Ease.OutQuad;
        private int loops = 1;
        private LoopType loopType = LoopType.Restart;
        private float delayLeft;
        private TweenCallback onComplete;
        private float elapsed;
        private int loopsDone;

        /// <summary>
        /// Makes a tween on target; begin reads the start value and returns the setter for an
        /// eased position (0 = start, 1 = end). A zero duration applies the end value at once.
        /// </summary>
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            if (duration <= 0f)
            {
                Begin();
                setter(1f);
            }
        }

        /// <summary>Sets the easing curve.</summary>
        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        /// <summary>Plays the tween loops times (-1 forever), restarting or going back and forth.</summary>
        public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        /// <summary>Waits this many seconds before starting.</summary>
        public Tweener SetDelay(float delay)
        {
            delayLeft = delay;
            return this;
        }

        /// <summary>True: runs on unscaled time, so it plays while Time.timeScale is 0.</summary>
        public Tweener SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        /// <summary>Sets the callback called once when the tween ends.</summary>
        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>False when the target is a destroyed engine object.</summary>
        internal bool TargetAlive
        {
            get
            {
                UnityEngine.Object obj = target as UnityEngine.Object;
                return (object)obj == null || obj != null;
            }
        }

        /// <summary>True when it loops forever (Complete leaves such tweens alone).</summary>
        internal bool Infinite
        {
            get { return loops < 0 && duration > 0f; }
        }

        /// <summary>Moves the tween on by dt seconds: first its delay, then its loops.</summary>
        internal void Advance(float dt)
        {
            if (delayLeft > 0f)
            {
                delayLeft -= dt;
                if (delayLeft > Epsilon)
                {
                    return;
                }
                dt = Math.Max(0f, -delayLeft);
                delayLeft = 0f;
            }
            Begin();
            if (duration <= 0f)
            {
                Finish();
                return;
            }
            elapsed += dt;
            while (elapsed >= duration - Epsilon)
            {
                if (loops >= 0 && loopsDone + 1 >= loops)
                {
                    Finish();
                    return;
                }
                elapsed = Math.Max(0f, elapsed - duration);
                loopsDone++;
            }
            Apply(elapsed / duration);
        }

        /// <summary>Jumps to the end of the last loop, ends the tween and calls OnComplete.</summary>
        internal void Finish()
        {
            if (killed)
            {
                return;
            }
            Begin();
            loopsDone = Math.Max(loops, 1) - 1;
            Apply(1f);
            killed = true;
            if (onComplete == null)
            {
                return;
            }
            try
            {
                onComplete();
            }
            catch (Exception e)
            {
                Debug.LogError(e.GetType().Name + ": " + e.Message + " (" + onComplete.Method.DeclaringType?.Name + "." + onComplete.Method.Name + ")");
            }
        }

        private void Begin()
        {
            if (setter == null)
            {
                setter = begin();
            }
        }

        private void Apply(float fraction)
        {
            if (loopType == LoopType.Yoyo && loopsDone % 2 == 1)
            {
                fraction = 1f - fraction;
            }
            setter(EaseCurves.Evaluate(ease, fraction));
        }
    }
}
