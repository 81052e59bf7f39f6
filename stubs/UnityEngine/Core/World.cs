// Unity engine stand-in (engine code that cannot be had here): the scene's objects and the frame loop that
// runs the components' lifecycle, coroutines, Invoke, tweens, end-of-frame destruction and scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class World
    {
        internal class InvokeEntry { public string method; public float due; public float repeat; }

        static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_pendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly Dictionary<string, MethodInfo> s_methods = new Dictionary<string, MethodInfo>();
        internal static string s_pendingScene;
        internal static AsyncOperation s_pendingOp;

        internal static void AddRoot(GameObject go) { if (!s_roots.Contains(go)) s_roots.Add(go); }

        internal static void RemoveRoot(GameObject go) { s_roots.Remove(go); }

        internal static IEnumerable<GameObject> Roots() { return s_roots.Where(g => !g.m_destroyed).ToArray(); }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            return Roots().SelectMany(r => r.SelfAndDescendants(true)).ToArray();
        }

        static IEnumerable<MonoBehaviour> LiveBehaviours()
        {
            return AllSceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.LiveComponents()).OfType<MonoBehaviour>().ToArray();
        }

        // Ends the last world as a scene unload would (OnDisable/OnDestroy run, so what the game registered in
        // statics, e.g. a page's Messenger listener, goes with its objects), then drops everything: a fresh world.
        internal static void Reset()
        {
            foreach (var root in Roots()) DestroyNow(root);
            s_roots.Clear();
            s_pendingDestroy.Clear();
            s_startQueue.Clear();
            s_pendingScene = null;
            s_pendingOp = null;
        }

        // ---- creation and lifecycle ----

        internal static Component CreateComponent(Type type) { return (Component)CreateComponentLike(type); }

        internal static object CreateComponentLike(Type type)
        {
            if (type.IsAbstract) throw new ArgumentException("Can't add an abstract class: " + type.Name);
            return Activator.CreateInstance(type, true);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.activeInHierarchy) Activate(c);
        }

        static void Activate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null || c.m_destroyed) return;
            if (!mb.m_awoken)
            {
                mb.m_awoken = true;
                CallMessage(mb, "Awake", null);
            }
            if (mb.enabled && !mb.m_onEnabled && !mb.m_destroyed && mb.gameObject.activeInHierarchy)
            {
                mb.m_onEnabled = true;
                CallMessage(mb, "OnEnable", null);
                QueueStart(mb);
            }
        }

        static void Deactivate(Component c)
        {
            var mb = c as MonoBehaviour;
            if (mb == null) return;
            if (mb.m_onEnabled)
            {
                mb.m_onEnabled = false;
                CallMessage(mb, "OnDisable", null);
            }
        }

        static void QueueStart(MonoBehaviour mb)
        {
            if (!mb.m_started && !mb.m_startQueued) { mb.m_startQueued = true; s_startQueue.Add(mb); }
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            foreach (var g in go.SelfAndDescendants(true).ToArray())
            {
                if (active && !g.activeInHierarchy) continue;
                foreach (var c in g.LiveComponents().ToArray())
                {
                    if (active) Activate(c);
                    else
                    {
                        Deactivate(c);
                        if (c is MonoBehaviour mb) mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || !b.gameObject.activeInHierarchy) return;
            if (b.enabled) Activate(b); else Deactivate(b);
        }

        // ---- messages ----

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            string key = type.FullName + "." + name + "/" + argCount;
            if (s_methods.TryGetValue(key, out var found)) return found;
            MethodInfo best = null;
            for (var t = type; t != null && best == null; t = t.BaseType)
            {
                var ms = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                          .Where(m => m.Name == name && !m.IsGenericMethodDefinition).ToArray();
                best = ms.FirstOrDefault(m => m.GetParameters().Length == argCount)
                       ?? ms.FirstOrDefault(m => m.GetParameters().Length <= 1);
            }
            s_methods[key] = best;
            return best;
        }

        // Calls a message by name (private too); true when the object has such a method.
        internal static bool CallMessage(object target, string name, object arg)
        {
            var m = FindMethod(target.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            var ps = m.GetParameters();
            object[] args = ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            try
            {
                var result = m.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // ---- Invoke ----

        internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
        {
            mb.m_invokes.Add(new InvokeEntry { method = method, due = Time.time + Mathf.Max(0f, time), repeat = repeat });
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            s_pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        internal static void DestroyNow(Object obj)
        {
            // Destroying a Transform here destroys its whole GameObject and children, unlike
            // Unity, which refuses to destroy a Transform component and logs an error.
            if (obj.m_destroyed) return;
            if (obj is GameObject go)
            {
                var all = go.SelfAndDescendants(true).ToArray();
                foreach (var g in all.Reverse())
                {
                    foreach (var c in g.LiveComponents().ToArray()) DestroyComponent(c);
                    g.m_destroyed = true;
                }
                if (go.transform.m_parent != null) go.transform.m_parent.m_children.Remove(go.transform);
                RemoveRoot(go);
            }
            else if (obj is Transform t) DestroyNow(t.gameObject);
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.gameObject.m_components.Remove(c);
            }
            else obj.m_destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.m_onEnabled && c.gameObject.activeInHierarchy) Deactivate(mb);
                mb.StopAllCoroutines();
                mb.m_invokes.Clear();
                if (mb.m_awoken) CallMessage(mb, "OnDestroy", null);
            }
            c.m_destroyed = true;
        }

        // ---- the frame ----

        internal static void Frame(float dt)
        {
            // Unlike Unity, the stub's frame never calls FixedUpdate or steps physics; behaviours
            // only get Start, Update, LateUpdate, Invoke and coroutine steps.
            Time.Advance(dt);
            RunStarts();
            foreach (var mb in LiveBehaviours())
            {
                if (mb.isActiveAndEnabled && mb.m_started) CallMessage(mb, "Update", null);
            }
            RunInvokes();
            RunCoroutines(false);
            RunStarts();
            DG.Tweening.DOTween.EngineTick(dt);
            foreach (var mb in LiveBehaviours())
            {
                if (mb.isActiveAndEnabled && mb.m_started) CallMessage(mb, "LateUpdate", null);
            }
            RunCoroutines(true);
            RunDestroys();
            RunSceneLoad();
            Input.EndFrame();
        }

        static void RunStarts()
        {
            while (s_startQueue.Count > 0)
            {
                var batch = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (var mb in batch)
                {
                    mb.m_startQueued = false;
                    if (mb.m_started || mb.m_destroyed) continue;
                    if (!mb.isActiveAndEnabled) continue;
                    mb.m_started = true;
                    CallMessage(mb, "Start", null);
                }
            }
        }

        static void RunInvokes()
        {
            foreach (var mb in LiveBehaviours())
            {
                foreach (var e in mb.m_invokes.ToArray())
                {
                    if (mb.m_destroyed || !mb.m_invokes.Contains(e) || Time.time < e.due - 1e-5f) continue;
                    if (e.repeat > 0f) e.due += e.repeat; else mb.m_invokes.Remove(e);
                    if (!CallMessage(mb, e.method, null)) Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + e.method + " couldn't be called.");
                }
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var mb in LiveBehaviours())
            {
                foreach (var co in mb.m_coroutines.ToArray())
                {
                    if (co.m_finished || mb.m_destroyed || !mb.gameObject.activeInHierarchy) continue;
                    if (endOfFrame ? co.WaitsForEndOfFrame : co.Ready()) co.MoveNext();
                }
            }
        }

        static void RunDestroys()
        {
            var due = s_pendingDestroy.Where(p => p.Value <= Time.time + 1e-5f).ToArray();
            foreach (var p in due)
            {
                s_pendingDestroy.Remove(p);
                if (p.Key) DestroyNow(p.Key);
            }
        }

        static void RunSceneLoad()
        {
            if (s_pendingScene == null) return;
            string scene = s_pendingScene;
            var op = s_pendingOp;
            s_pendingScene = null;
            s_pendingOp = null;
            LoadSceneNow(scene);
            if (op != null) op.Complete();
        }

        internal static void LoadSceneNow(string scene)
        {
            foreach (var root in Roots())
            {
                if (!root.m_keepOnLoad) DestroyNow(root);
            }
            SceneManager.SetActive(scene);
            EngineHost.Report("scene: " + scene);
            if (EngineHost.Scenes.TryGetValue(scene, out var build)) build();
        }

        // ---- Instantiate ----

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? pos, Quaternion? rot)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                // An object without a GameObject, such as a ScriptableObject, is copied with
                // MemberwiseClone, so lists, arrays and nested objects stay shared with the
                // original, unlike Unity, which gives the copy its own copy of the serialized
                // data.
                var copy = (Object)typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(original, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var rootCopy = CopyTree(srcGo, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            }
            rootCopy.name = srcGo.name + "(Clone)";
            foreach (var g in rootCopy.SelfAndDescendants(true)) g.m_isAsset = false;
            AddRoot(rootCopy);
            var srcT = srcGo.transform;
            var t = rootCopy.transform;
            if (parent != null)
            {
                // Only position and rotation are carried over into world space here; the copy
                // keeps the source's local scale under the new parent, unlike Unity, whose
                // world-space Instantiate also keeps the world scale (a parent scaled by 2 doubles
                // the copy here).
                if (worldSpace && pos == null) { t.SetParent(parent, false); t.position = srcT.position; t.rotation = srcT.rotation; }
                else t.SetParent(parent, false);
            }
            if (pos != null) { t.position = pos.Value; t.rotation = rot.Value; }
            if (rootCopy.activeInHierarchy) ActivationChanged(rootCopy, true);
            return original is GameObject ? rootCopy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name, src.transform is RectTransform, true);
            copy.m_isAsset = true;
            copy.tag = src.tag;
            copy.layer = src.layer;
            copy.m_activeSelf = src.m_activeSelf;
            map[src] = copy;
            var st = src.transform;
            var ct = copy.transform;
            map[st] = ct;
            ct.localPosition = st.localPosition;
            ct.localRotation = st.localRotation;
            ct.localScale = st.localScale;
            if (st is RectTransform sr && ct is RectTransform cr)
            {
                cr.anchorMin = sr.anchorMin; cr.anchorMax = sr.anchorMax; cr.pivot = sr.pivot; cr.sizeDelta = sr.sizeDelta;
            }
            foreach (var c in src.LiveComponents())
            {
                if (c is Transform) continue;
                var cc = CreateComponent(c.GetType());
                cc.m_gameObject = copy;
                copy.m_components.Add(cc);
                map[c] = cc;
            }
            foreach (var child in st.m_children.ToArray())
            {
                if (child.m_destroyed) continue;
                var childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.m_parent = ct;
                ct.m_children.Add(childCopy.transform);
            }
            return copy;
        }

        static readonly Type[] s_engineBases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour) };

        static bool IsSerialized(FieldInfo f, bool engineType)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
            if (typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.Name.Contains("k__BackingField") && !engineType) return false;
            if (engineType) return true;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), true);
        }

        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && !s_engineBases.Contains(t); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(World).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsSerialized(f, engineType)) yield return f;
                }
            }
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            if (src is Behaviour sb) ((Behaviour)dst).SetEnabledSilently(sb.enabled);
            foreach (var f in SerializedFields(src.GetType())) f.SetValue(dst, MapValue(f.GetValue(src), map));
        }

        internal static object MapValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType) return value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(MapValue(arr.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(MapValue(item, map));
                return list;
            }
            if (value is Events.UnityEventBase ev)
            {
                var copy = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var call in ev.persistentCalls)
                {
                    copy.persistentCalls.Add(new Events.PersistentCall { target = (Object)MapValue(call.target, map), method = call.method, arg = call.arg });
                }
                return copy;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
            {
                var copy = RuntimeHelpers.GetUninitializedObject(type);
                try { copy = Activator.CreateInstance(type, true); } catch (MissingMethodException) { }
                foreach (var f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (IsSerialized(f, false)) f.SetValue(copy, MapValue(f.GetValue(value), map));
                }
                return copy;
            }
            // Any other reference value, such as a Dictionary or a class without Serializable on a
            // public field, is handed over as the same object, so the clone shares it with the
            // source, unlike Unity, which does not serialize such fields and leaves the clone with
            // the field's initial value.
            return value;
        }
    }
}
