// Unity engine stand-in (engine code that cannot be had here): UnityEvent with runtime listeners and the
// persistent (Inspector-wired) listeners that prefabs carry, called by method name through reflection.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unity's enum also has EditorAndRuntime, with the value 1; this stub has only Off and
    /// RuntimeOnly, and InvokePersistent skips a call only when it is Off.
    /// </summary>
    public enum UnityEventCallState { Off, RuntimeOnly = 2 }

    /// <summary>One Inspector-wired listener: the method (private too) named `method` on `target`, called with
    /// `arg`, or with the event's own arguments when `arg` is null and the method takes them.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string method;
        public object arg;
        public UnityEventCallState callState = UnityEventCallState.RuntimeOnly;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] readonly List<Delegate> m_Calls = new List<Delegate>();

        public void AddPersistentListener(Object target, string methodName, object arg = null)
        {
            persistentCalls.Add(new PersistentCall { target = target, method = methodName, arg = arg });
        }

        protected void AddCall(Delegate d) { if (d != null) m_Calls.Add(d); }

        // Persistent calls first, then the runtime ones, from a snapshot taken when Invoke starts.
        protected Delegate[] PrepareInvoke(object[] args)
        {
            var runtime = m_Calls.ToArray();
            foreach (var call in persistentCalls.ToArray()) InvokePersistent(call, args);
            return runtime;
        }

        static void InvokePersistent(PersistentCall call, object[] args)
        {
            if (call.callState == UnityEventCallState.Off || call.target == null || string.IsNullOrEmpty(call.method)) return;
            var candidates = new List<MethodInfo>();
            for (var t = call.target.GetType(); t != null; t = t.BaseType)
            {
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == call.method && !m.IsGenericMethodDefinition) candidates.Add(m);
                }
            }
            MethodInfo chosen = null;
            object[] callArgs = null;
            if (call.arg != null)
            {
                foreach (var m in candidates)
                {
                    var ps = m.GetParameters();
                    if (ps.Length == 1 && TryConvert(call.arg, ps[0].ParameterType, out var v)) { chosen = m; callArgs = new[] { v }; break; }
                }
            }
            else
            {
                if (args.Length > 0)
                {
                    foreach (var m in candidates)
                    {
                        var ps = m.GetParameters();
                        if (ps.Length != args.Length) continue;
                        bool ok = true;
                        for (int i = 0; i < ps.Length && ok; i++)
                            ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                        if (ok) { chosen = m; callArgs = args; break; }
                    }
                }
                if (chosen == null) chosen = candidates.Find(m => m.GetParameters().Length == 0);
                if (chosen == null)
                {
                    chosen = candidates.Find(m => m.GetParameters().Length == 1);
                    if (chosen != null)
                    {
                        var pt = chosen.GetParameters()[0].ParameterType;
                        callArgs = new[] { pt.IsValueType ? Activator.CreateInstance(pt) : null };
                    }
                }
            }
            if (chosen == null)
            {
                Debug.LogError("UnityEvent: no method " + call.method + " on " + call.target.GetType().Name + " (" + call.target.name + ")");
                return;
            }
            try { chosen.Invoke(chosen.IsStatic ? null : call.target, callArgs); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        static bool TryConvert(object value, Type type, out object result)
        {
            result = null;
            if (type.IsInstanceOfType(value)) { result = value; return true; }
            try
            {
                if (type.IsEnum)
                {
                    result = value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture));
                    return true;
                }
                if (value is GameObject go && typeof(Component).IsAssignableFrom(type)) { result = go.GetComponent(type); return result != null; }
                if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
                {
                    result = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                    return true;
                }
            }
            catch (Exception) { }
            return false;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void Invoke() { foreach (var d in PrepareInvoke(new object[0])) ((UnityAction)d)(); }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void Invoke(T0 arg0) { foreach (var d in PrepareInvoke(new object[] { arg0 })) ((UnityAction<T0>)d)(arg0); }
    }
}
