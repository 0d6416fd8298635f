// Stand-in for the Unity engine: components, behaviours and scripts (MonoBehaviour messages and invokes).
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        /// <summary>The object this component is on.</summary>
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
            set { gameObject.tag = value; }
        }

        /// <summary>The object's name.</summary>
        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }
        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
        public void SendMessage(string methodName, SendMessageOptions options) { gameObject.SendMessage(methodName, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObject.SendMessage(methodName, value, options); }

        /// <summary>Brings a script's Awake/OnEnable/OnDisable state in line with its object (scripts only).</summary>
        internal virtual void Refresh()
        {
        }

        /// <summary>
        /// This component's copy for a cloned object: a shallow copy with its own copies of the
        /// arrays it holds, then AfterClone.
        /// </summary>
        internal virtual Component CloneFor(GameObject owner)
        {
            Component copy = (Component)CloneShallow();
            copy.gameObject = owner;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (System.Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(flags))
                {
                    if (field.GetValue(this) is System.Array array)
                    {
                        field.SetValue(copy, array.Clone());
                    }
                }
            }
            copy.AfterClone(this);
            return copy;
        }

        /// <summary>
        /// Called on the copy made by Instantiate, before any Awake: engine components replace
        /// here what must not be shared with the original (lists, dictionaries, play state).
        /// </summary>
        internal virtual void AfterClone(Component original)
        {
        }
    }

    /// <summary>A component that can be enabled or disabled.</summary>
    public class Behaviour : Component
    {
        internal bool isEnabled = true;

        /// <summary>Scripts get OnEnable/OnDisable when this changes on an active object.</summary>
        public bool enabled
        {
            get
            {
                return isEnabled;
            }
            set
            {
                if (isEnabled != value)
                {
                    isEnabled = value;
                    Refresh();
                }
            }
        }
    }

    /// <summary>
    /// A script. Its messages (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable,
    /// OnDestroy, and anything sent by SendMessage) are found by reflection, private ones too.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<(System.Type, string), MethodInfo[]> methods = new Dictionary<(System.Type, string), MethodInfo[]>();

        internal bool awoken;
        internal bool started;
        internal bool onEnabled;

        /// <summary>Running messages: enabled, on an active scene object, Awake done.</summary>
        internal bool Live
        {
            get { return onEnabled && !destroyed; }
        }

        internal override void Refresh()
        {
            if (EngineHost.Building)
            {
                EngineHost.Defer(this);
                return;
            }
            if (ShouldRun() && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            bool on = awoken && enabled && ShouldRun();
            if (on && !onEnabled)
            {
                onEnabled = true;
                Call("OnEnable");
            }
            else if (!on && onEnabled)
            {
                onEnabled = false;
                Call("OnDisable");
            }
        }

        private bool ShouldRun()
        {
            return !destroyed && !gameObject.destroyed && gameObject.activeInHierarchy && !gameObject.IsPrefab;
        }

        internal override Component CloneFor(GameObject owner)
        {
            MonoBehaviour copy = (MonoBehaviour)System.Activator.CreateInstance(GetType(), true);
            copy.gameObject = owner;
            copy.isEnabled = isEnabled;
            return copy;
        }

        /// <summary>Calls a message without argument; false when this script has no such method.</summary>
        internal bool Call(string method)
        {
            return Call(method, null, false);
        }

        /// <summary>
        /// Calls the method named so (0 or 1 parameter); an exception is printed as
        /// "[error] Type: message (Class.Method)" and swallowed. False when there is no such method.
        /// </summary>
        internal bool Call(string method, object arg, bool hasArg)
        {
            MethodInfo info = Find(GetType(), method, hasArg);
            if (info == null)
            {
                return false;
            }
            object[] args = info.GetParameters().Length == 1 ? new object[] { arg } : null;
            try
            {
                info.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.Report(e.InnerException ?? e, GetType().Name + "." + method);
            }
            catch (System.ArgumentException e)
            {
                EngineHost.Report(e, GetType().Name + "." + method);
            }
            return true;
        }

        private static MethodInfo Find(System.Type type, string name, bool hasArg)
        {
            MethodInfo[] found;
            if (!methods.TryGetValue((type, name), out found))
            {
                found = new MethodInfo[2];
                for (System.Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                    foreach (MethodInfo m in t.GetMethods(flags))
                    {
                        int count = m.GetParameters().Length;
                        if (m.Name == name && count <= 1 && found[count] == null && !m.IsGenericMethodDefinition)
                        {
                            found[count] = m;
                        }
                    }
                }
                methods[(type, name)] = found;
            }
            return hasArg ? (found[1] ?? found[0]) : (found[0] ?? found[1]);
        }

        /// <summary>Calls methodName after time scaled seconds.</summary>
        public void Invoke(string methodName, float time)
        {
            EngineHost.AddInvoke(this, methodName, time, -1f);
        }

        /// <summary>Calls methodName after time scaled seconds, then every repeatRate seconds.</summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            EngineHost.AddInvoke(this, methodName, time, repeatRate);
        }

        public void CancelInvoke()
        {
            EngineHost.CancelInvokes(this, null);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvokes(this, methodName);
        }

        public bool IsInvoking()
        {
            return EngineHost.IsInvoking(this, null);
        }

        public bool IsInvoking(string methodName)
        {
            return EngineHost.IsInvoking(this, methodName);
        }
    }
}
