// Stand-in for the Unity engine: the animator, with parameters and placeholder clips that send animation events.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Animation parameters (bool, int, float) and placeholder clips given by the host (AddClip).
    /// A clip starts when its parameter is set to its value after having another value, or, with
    /// no parameter, when the animator starts (its first frame while enabled and active). It is
    /// not restarted while it plays, plays once for its length of scaled time while the animator
    /// is enabled, and sends its events by SendMessage on the animator's object.
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, object> values = new Dictionary<string, object>();
        private List<string> order = new List<string>();
        private List<AnimationClip> clips = new List<AnimationClip>();
        private bool running;

        /// <summary>Every parameter set so far with its value, in the order they were first set (for the host's show).</summary>
        public IEnumerable<KeyValuePair<string, object>> Parameters
        {
            get
            {
                foreach (string name in order)
                {
                    yield return new KeyValuePair<string, object>(name, values[name]);
                }
            }
        }

        /// <summary>Adds a placeholder clip (stand-in member); see the class summary for when it plays.</summary>
        public AnimationClip AddClip(string name, float length, string parameter = null, object value = null)
        {
            AnimationClip clip = new AnimationClip(name, length, parameter, value);
            clips.Add(clip);
            return clip;
        }

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }
        public void SetFloat(string name, float value) { Set(name, value); }

        public bool GetBool(string name) { return System.Convert.ToBoolean(Get(name)); }
        public int GetInteger(string name) { return System.Convert.ToInt32(Get(name)); }
        public float GetFloat(string name) { return System.Convert.ToSingle(Get(name)); }

        private object Get(string name)
        {
            object value;
            return values.TryGetValue(name, out value) ? value : 0;
        }

        private void Set(string name, object value)
        {
            object old = Get(name);
            if (!values.ContainsKey(name))
            {
                order.Add(name);
            }
            values[name] = value;
            if (Same(old, value))
            {
                return;
            }
            foreach (AnimationClip clip in clips)
            {
                if (clip.parameter == name && !clip.playing && Same(clip.value, value))
                {
                    clip.Begin();
                }
            }
        }

        private static bool Same(object a, object b)
        {
            return a != null && b != null && System.Convert.ToDouble(a) == System.Convert.ToDouble(b);
        }

        /// <summary>Moves the playing clips on by dt and sends the events reached (the frame loop calls it).</summary>
        internal void Advance(float dt)
        {
            if (destroyed || !enabled)
            {
                return;
            }
            if (!running)
            {
                running = true;
                foreach (AnimationClip clip in clips)
                {
                    if (clip.parameter == null && !clip.playing)
                    {
                        clip.Begin();
                    }
                }
            }
            foreach (AnimationClip clip in clips.ToArray())
            {
                if (!clip.playing)
                {
                    continue;
                }
                clip.elapsed += dt;
                while (clip.playing && clip.next < clip.events.Count && clip.events[clip.next].time <= clip.elapsed + 1e-4f)
                {
                    AnimationClip.Event e = clip.events[clip.next++];
                    if (e.hasArgument)
                    {
                        gameObject.SendMessage(e.function, e.argument);
                    }
                    else
                    {
                        gameObject.SendMessage(e.function);
                    }
                    if (destroyed || !enabled || !gameObject.activeInHierarchy)
                    {
                        return;
                    }
                }
                if (clip.elapsed >= clip.length - 1e-4f)
                {
                    clip.playing = false;
                }
            }
        }

        internal override void AfterClone(Component original)
        {
            values = new Dictionary<string, object>(values);
            order = new List<string>(order);
            running = false;
            List<AnimationClip> copies = new List<AnimationClip>();
            foreach (AnimationClip clip in clips)
            {
                copies.Add(clip.Copy());
            }
            clips = copies;
        }
    }

    /// <summary>A placeholder animation clip: a name, a length and timed events.</summary>
    public class AnimationClip : Object
    {
        internal readonly string parameter;
        internal readonly object value;
        internal List<Event> events = new List<Event>();
        internal bool playing;
        internal float elapsed;
        internal int next;

        internal AnimationClip(string name, float length, string parameter, object value)
        {
            this.name = name;
            this.length = length;
            this.parameter = parameter;
            this.value = value;
        }

        /// <summary>Seconds of scaled time it plays.</summary>
        public float length { get; private set; }

        /// <summary>Adds an event: at time seconds, SendMessage(function[, argument]) on the animator's object. Returns this clip.</summary>
        public AnimationClip AddEvent(float time, string function, object argument = null)
        {
            Event e = new Event();
            e.time = time;
            e.function = function;
            e.argument = argument;
            e.hasArgument = argument != null;
            int index = events.FindLastIndex(other => other.time <= time) + 1;
            events.Insert(index, e);
            return this;
        }

        internal void Begin()
        {
            playing = true;
            elapsed = 0f;
            next = 0;
        }

        internal AnimationClip Copy()
        {
            AnimationClip copy = new AnimationClip(name, length, parameter, value);
            copy.events = new List<Event>(events);
            return copy;
        }

        internal struct Event
        {
            public float time;
            public string function;
            public object argument;
            public bool hasArgument;
        }
    }
}
