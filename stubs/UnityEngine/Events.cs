// Stand-in for Unity's UnityEngine.Events: UnityEvent with listeners, UnityAction delegates.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> listeners = new List<Delegate>();
        /// <summary>
        /// This clears every listener, including calls added through AddPersistent. Unity's
        /// RemoveAllListeners removes only runtime listeners and leaves persistent ones in place.
        /// </summary>
        public void RemoveAllListeners() { listeners.Clear(); }
        /// <summary>
        /// This always returns 0 in this stub, even after AddPersistent has added prefab calls.
        /// Unity returns the number of persistent listeners set on the event.
        /// </summary>
        public int GetPersistentEventCount() { return 0; }
        internal void Add(Delegate d) { if (d != null) listeners.Add(d); }
        internal void Remove(Delegate d) { int i = listeners.LastIndexOf(d); if (i >= 0) listeners.RemoveAt(i); }
        protected void Raise(params object[] args)
        {
            foreach (Delegate d in listeners.ToArray())
            {
                try { d.DynamicInvoke(args); }
                catch (System.Reflection.TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
        }
        // Instantiate copies the listeners; one bound to an object inside the copy, or a lambda that captured one, is bound to that object's copy.
        internal UnityEventBase CloneFor(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            foreach (Delegate d in listeners)
            {
                Object target = d.Target as Object, mapped;
                if (!ReferenceEquals(target, null) && map.TryGetValue(target, out mapped)) copy.listeners.Add(Delegate.CreateDelegate(d.GetType(), mapped, d.Method));
                else if (d.Target != null && d.Target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false))
                {
                    object closure = RuntimeHelpers.GetUninitializedObject(d.Target.GetType());
                    foreach (FieldInfo f in closure.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) f.SetValue(closure, f.GetValue(d.Target) is Object o && map.TryGetValue(o, out mapped) ? mapped : f.GetValue(d.Target));
                    copy.listeners.Add(Delegate.CreateDelegate(d.GetType(), closure, d.Method));
                }
                else copy.listeners.Add(d);
            }
            return copy;
        }
        // A call set in a prefab: the public method of that name on a component of target.
        internal void AddPersistent(GameObject target, string method)
        {
            Type type = GetType().GetMethod("AddListener").GetParameters()[0].ParameterType;
            int args = type.GetMethod("Invoke").GetParameters().Length;
            foreach (Component c in target.GetComponents<Component>())
            {
                var m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == args);
                if (m != null) { listeners.Add(Delegate.CreateDelegate(type, c, m)); return; }
            }
            throw new InvalidOperationException("No method " + method + " on " + target.name);
        }
        /// Listener count, for the host's `show`.
        internal int Count { get { return listeners.Count; } }
    }

    [Serializable] public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { Add(call); }
        public void RemoveListener(UnityAction call) { Remove(call); }
        public void Invoke() { Raise(); }
    }
    [Serializable] public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { Add(call); }
        public void RemoveListener(UnityAction<T0> call) { Remove(call); }
        public void Invoke(T0 arg0) { Raise(arg0); }
    }
    [Serializable] public class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { Raise(arg0, arg1); }
    }
    [Serializable] public class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { Add(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { Remove(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { Raise(arg0, arg1, arg2); }
    }
}
