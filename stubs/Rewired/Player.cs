// Stand-in for Rewired: a Player's action values by name, fed by the host through SetAction (the device side).
using System.Collections.Generic;

namespace Rewired
{
    /// <summary>
    /// One input player. The device side sets action values (SetAction); at each frame start they
    /// become this frame's values and the old ones the previous frame's.
    /// </summary>
    public sealed class Player
    {
        private readonly Dictionary<string, float> device = new Dictionary<string, float>();
        private Dictionary<string, float> current = new Dictionary<string, float>();
        private Dictionary<string, float> previous = new Dictionary<string, float>();

        internal Player()
        {
        }

        /// <summary>Device side (not Rewired's API): the action's value from the next frame on, until set again.</summary>
        public void SetAction(string action, float value)
        {
            device[action] = value;
        }

        /// <summary>The action's value this frame (0 when never set).</summary>
        public float GetAxis(string actionName)
        {
            return Value(current, actionName);
        }

        /// <summary>True while the action's value is not 0.</summary>
        public bool GetButton(string actionName)
        {
            return Value(current, actionName) != 0f;
        }

        /// <summary>True on the frame the action's value leaves 0.</summary>
        public bool GetButtonDown(string actionName)
        {
            return Value(current, actionName) != 0f && Value(previous, actionName) == 0f;
        }

        /// <summary>True on the frame the action's value returns to 0.</summary>
        public bool GetButtonUp(string actionName)
        {
            return Value(current, actionName) == 0f && Value(previous, actionName) != 0f;
        }

        internal void NextFrame()
        {
            previous = current;
            current = new Dictionary<string, float>(device);
        }

        internal void Clear()
        {
            device.Clear();
            current.Clear();
            previous.Clear();
        }

        private static float Value(Dictionary<string, float> values, string action)
        {
            float value;
            return values.TryGetValue(action, out value) ? value : 0f;
        }
    }
}
